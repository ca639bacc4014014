using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A URL of a product (table product_url), shown in the locations of its content locations.
    /// </summary>
    [Serializable]
    public class ProductUrl
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int UrlId { get; set; }

        public bool Enabled { get; set; }
    }
}
