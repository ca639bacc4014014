using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product (table product).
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
