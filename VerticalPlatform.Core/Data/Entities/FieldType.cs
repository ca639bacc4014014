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
        // The pages' web services (J33): the controls whose options FormService writes, and the form designer's headings.
        SingleSelectList = 20,
        MultipleSelectList = 21,
        Radio = 22,
        Section = 23,
        Header = 24
    }
}
