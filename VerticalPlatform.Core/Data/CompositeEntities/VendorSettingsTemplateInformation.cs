using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A vendor settings template with its categories, locations, price groups and actions, as edited before the vendor is saved;
    /// UpdateAllProducts asks for the vendor's products to take the template's settings.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateInformation
    {
        public VendorSettingsTemplate VendorSettingsTemplate { get; set; }

        public VendorSettingsTemplateCategoryCollection ModifiedCategories { get; set; } = new VendorSettingsTemplateCategoryCollection();

        public ContentLocationCollection ModifiedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();

        public VendorSettingsTemplateCurrencyLocationCollection ModifiedCurrencyLocations { get; set; } = new VendorSettingsTemplateCurrencyLocationCollection();

        public ActionContentInformationCollection ModifiedActionContentInformationList { get; set; } = new ActionContentInformationCollection();

        public ContentLeadActionLocationInformationCollection VendorSettingsTemplateActionLocationInformation { get; set; } = new ContentLeadActionLocationInformationCollection();

        public bool HasEnabledActions { get; set; }

        public bool UpdateAllProducts { get; set; }
    }
}
