namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A field of a form: the field (table field) that Id names, with its text as the designer shows it and whether it must be
    /// filled in.
    /// </summary>
    public class Field : FormElement
    {
        public int Id { get; set; }

        public string FieldText { get; set; }

        public bool IsRequired { get; set; }
    }
}
