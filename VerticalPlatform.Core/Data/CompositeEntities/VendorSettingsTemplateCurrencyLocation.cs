using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A price group of a vendor settings template with its locations, as edited before the vendor is saved.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCurrencyLocation
    {
        public VendorSettingsTemplateCurrency VendorSettingsTemplateCurrency { get; set; }

        public ContentLocationCollection UpdatedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();
    }
}
