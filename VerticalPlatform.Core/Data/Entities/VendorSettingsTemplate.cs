using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A settings template of a vendor (table vendor_settings_template): the categories, locations, price groups and actions that the vendor's products take from it.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplate
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public string Name { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
