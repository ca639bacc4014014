namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A form field of a site (table field).
    /// </summary>
    public class Field
    {
        public int Id { get; set; }

        public string FieldText { get; set; }
    }
}
