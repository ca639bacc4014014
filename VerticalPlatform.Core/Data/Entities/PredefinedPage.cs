namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An application page that every site may have (table predefined_page).
    /// </summary>
    public class PredefinedPage
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
