namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor associated with a category (table category_vendor).
    /// </summary>
    public class CategoryVendor
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public int VendorId { get; set; }

        public bool Enabled { get; set; }
    }
}
