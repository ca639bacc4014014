using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The count of a vendor's leads of a lead type (action).
    /// </summary>
    [Serializable]
    public class VendorLeadCounts
    {
        public int VendorId { get; set; }

        public int ActionId { get; set; }

        public string ActionTitle { get; set; }

        public int LeadCount { get; set; }
    }
}
