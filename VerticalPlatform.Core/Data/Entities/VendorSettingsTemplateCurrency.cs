using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A price group of a vendor settings template: a named currency (table vendor_settings_template_currency); its locations are content locations of content type VendorCurrencyLocation.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCurrency
    {
        public int Id { get; set; }

        public int VendorSettingsTemplateId { get; set; }

        public int CurrencyId { get; set; }

        public string Name { get; set; }
    }
}
