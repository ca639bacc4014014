using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A price of a staged product (a "Price:" column of the sheet; table rapid_product_price).
    /// </summary>
    [Serializable]
    public class Price
    {
        public int CurrencyId { get; set; }

        public decimal ProductPrice { get; set; }
    }
}
