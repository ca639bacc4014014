using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A vendor's price of a product with the locations it is given in; CurrencyTemplateId: the vendor settings template's price group it came from (0: none).
    /// </summary>
    [Serializable]
    public class ProductVendorPriceInformation
    {
        public ProductVendorPrice Price { get; set; }

        public int CurrencyTemplateId { get; set; }

        public ContentLocationCollection UpdatedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();
    }
}
