using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A click-through that a public site recorded (table page_click_through): a visitor leaving a content item of a vendor by one of its URLs.
    /// </summary>
    [Serializable]
    public class PageClickThrough
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int UrlId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int? VendorId { get; set; }

        public DateTime Created { get; set; }
    }
}
