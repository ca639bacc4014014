namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A form that FormService keeps (table form): its definition (a VerticalPlatform.UI.Forms.Core form as XML when SavedAsXml),
    /// for a site and one content (a review type's review form).
    /// </summary>
    public class Form
    {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public ContentType? ContentType { get; set; }

        public int? ContentId { get; set; }

        public string Name { get; set; }

        public bool SavedAsXml { get; set; }

        public string Definition { get; set; }

        public bool Enabled { get; set; }
    }
}
