namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A field that the application defines for every site (table predefined_field); a site's field may stand on one.
    /// </summary>
    public class PredefinedField
    {
        public int Id { get; set; }

        public string FieldText { get; set; }
    }
}
