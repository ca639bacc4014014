namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields and their controls; each value is a field_type_id of table field (a form field keeps its control, CheckBox...).
    /// All asks for fields of every kind.
    /// </summary>
    public enum FieldType
    {
        All = 0,
        User = 1,
        SelectableField = 2,
        CheckBox = 3
    }
}
