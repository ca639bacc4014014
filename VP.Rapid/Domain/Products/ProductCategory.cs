using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A category of a staged product (the Category Id column of the sheet).
    /// </summary>
    [Serializable]
    public class ProductCategory
    {
        public int CategoryId { get; set; }
    }
}
