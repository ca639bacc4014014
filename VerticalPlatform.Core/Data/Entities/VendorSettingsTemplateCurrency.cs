using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A price group of a vendor settings template (table vendor_settings_template_currency): a currency for the locations of its content locations.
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
