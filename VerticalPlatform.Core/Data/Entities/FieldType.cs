namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields; the value is field.field_type_id. All asks for fields of every kind.
    /// </summary>
    public enum FieldType
    {
        All = 0
    }
}
