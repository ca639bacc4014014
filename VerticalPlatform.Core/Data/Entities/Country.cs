namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A country (table country).
    /// </summary>
    public class Country
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string CultureName { get; set; }
    }
}
