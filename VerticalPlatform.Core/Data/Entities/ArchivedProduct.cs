using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product that the product archive task moved out of the product table (table archived_product): its name, catalog number, manufacturer, categories and quantity as they were; IsRestore marks one to bring back, RestoreHidden brings it back hidden.
    /// </summary>
    [Serializable]
    public class ArchivedProduct
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int SiteId { get; set; }

        public string ProductName { get; set; }

        public string CatalogNumber { get; set; }

        public int VendorId { get; set; }

        public string VendorName { get; set; }

        public string Quantity { get; set; }

        public DateTime Archived { get; set; }

        public bool IsRestore { get; set; }

        public bool RestoreHidden { get; set; }
    }
}
