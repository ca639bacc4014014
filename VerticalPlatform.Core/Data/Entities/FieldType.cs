namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields (table field).
    /// </summary>
    public enum FieldType
    {
        SelectableField
    }
}
