using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A category of a vendor settings template (table vendor_settings_template_category).
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCategory
    {
        public int Id { get; set; }

        public int VendorSettingsTemplateId { get; set; }

        public int CategoryId { get; set; }

        public bool Enabled { get; set; }
    }
}
