using System;
using VP.Rapid.Domain.Common;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A product row of an uploaded product sheet, staged until its task is saved (table rapid_product). RowStatus is a
    /// RowStatus value; ProductId is the product the row updates, or that its save made.
    /// </summary>
    [Serializable]
    public class Product
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public int SourceRowId { get; set; }

        public int RowStatus { get; set; }

        public string ItemType { get; set; }

        public int? ProductId { get; set; }

        public string ProductName { get; set; }

        public string CatalogNumber { get; set; }

        public int VendorId { get; set; }

        public int? ParentProductId { get; set; }

        public int? ParentRowId { get; set; }

        public string ParentProductName { get; set; }

        public bool Enabled { get; set; }

        public EntityCollection<Price> Prices { get; } = new EntityCollection<Price>();

        public EntityCollection<ProductUrl> ProductUrls { get; } = new EntityCollection<ProductUrl>();

        public EntityCollection<ProductCategory> Categories { get; } = new EntityCollection<ProductCategory>();

        public EntityCollection<ProductCompressionGroup> CompressionGroups { get; } = new EntityCollection<ProductCompressionGroup>();

        public EntityCollection<ExecutionException> ExecutionException { get; } = new EntityCollection<ExecutionException>();
    }
}
