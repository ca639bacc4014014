using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A view of a content item's detail page that a public site recorded (table content_page_view).
    /// </summary>
    [Serializable]
    public class ContentPageView
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int? VendorId { get; set; }

        public DateTime Created { get; set; }
    }
}
