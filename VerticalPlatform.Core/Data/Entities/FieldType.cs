namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of fields and their controls; each value is a field_type_id of table field (a form field keeps its control, CheckBox...).
    /// All asks for fields of every kind. A form definition's field (VerticalPlatform.UI.Forms.Core.Field) shows as its kind says
    /// (Label to DatePicker).
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// All is 0, the default of an unset FieldType, so an uninitialised value asks for every
        /// kind.
        /// </summary>
        All = 0,
        User = 1,
        SelectableField = 2,
        Label = 20,
        Text = 21,
        Select = 22,
        Description = 23,
        TextArea = 24,
        CheckList = 25,
        RadioList = 26,
        HtmlElement = 27,
        Button = 28,
        BreakLine = 29,
        DatePicker = 30,
        CheckBox = 31,
        Optin = 32,
        CheckListBox = CheckList,

        // The pages' web services: FormService names the option controls SingleSelectList, MultipleSelectList and Radio;
        // the form designer's headings.
        SingleSelectList = Select,
        MultipleSelectList = CheckList,
        Radio = RadioList,
        Section = 40,
        Header = 41
    }
}
