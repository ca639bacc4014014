using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead type (action) that a vendor's office set-up offers, with its description (table vendor_office_setup).
    /// </summary>
    [Serializable]
    public class VendorOfficeSetup
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public int SiteId { get; set; }

        public int ActionId { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }
    }
}
