using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead that a public site recorded (table lead): the lead type (action) submitted for a content item of a vendor.
    /// </summary>
    [Serializable]
    public class Lead
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ActionId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int? VendorId { get; set; }

        public DateTime Created { get; set; }
    }
}
