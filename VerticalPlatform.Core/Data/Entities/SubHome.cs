using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A sub-home of a site (table sub_home): a category's own home page, in the sites' sub-home order.
    /// </summary>
    [Serializable]
    public class SubHome
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int CategoryId { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int SubHomeOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
