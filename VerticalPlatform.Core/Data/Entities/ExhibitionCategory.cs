namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A category of an exhibition's vendors (table exhibition_category).
    /// </summary>
    public class ExhibitionCategory
    {
        public int Id { get; set; }

        public int ExhibitionId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public int SortOrder { get; set; }

        public string ImageName { get; set; }
    }
}
