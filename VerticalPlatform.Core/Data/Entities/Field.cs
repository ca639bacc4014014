using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A field of a form (table field): a user (registration) field or review form field of a site, or a lead form field of
    /// a lead type (ActionId), for the site or for one content (ContentType, ContentId).
    /// </summary>
    [Serializable]
    public class Field
    {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public string FieldText { get; set; }

        public string FieldTextAbbreviation { get; set; }

        public string FieldDescription { get; set; }

        public FieldType FieldType { get; set; }

        public ContentType? FieldContentType { get; set; }

        public ContentType? ContentType { get; set; }

        public int? ContentId { get; set; }

        public int? ActionId { get; set; }

        public int? PredefinedFieldId { get; set; }

        public bool Enabled { get; set; }
    }
}
