using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product that the product archive task moved out of the product table (table archived_product).
    /// </summary>
    [Serializable]
    public class ArchivedProduct
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int SiteId { get; set; }

        public string ProductName { get; set; }
    }
}
