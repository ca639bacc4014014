using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product of a site (table product).
    /// </summary>
    [Serializable]
    public class Product
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
