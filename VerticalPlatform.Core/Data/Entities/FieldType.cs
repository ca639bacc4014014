namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields; each value is a field_type_id of table field.
    /// </summary>
    public enum FieldType
    {
        User = 1,
        SelectableField = 2
    }
}
