namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields; each value is a field_type_id of table field. All asks for fields of every kind.
    /// </summary>
    public enum FieldType
    {
        All = 0,
        User = 1,
        SelectableField = 2,
        CheckList = 10,
        CheckListBox = CheckList
    }
}
