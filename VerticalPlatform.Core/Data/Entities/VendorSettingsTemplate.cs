using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The settings template of a vendor for some of its categories (table vendor_settings_template): the locations, actions and price groups that a new product of the vendor in those categories starts with.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplate
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
