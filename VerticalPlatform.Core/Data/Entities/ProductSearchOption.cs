using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search option given to a product (table product_search_option); a locked one stays when the options are made again.
    /// </summary>
    [Serializable]
    public class ProductSearchOption
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int SearchOptionId { get; set; }

        public bool Locked { get; set; }

        public bool Enabled { get; set; }
    }
}
