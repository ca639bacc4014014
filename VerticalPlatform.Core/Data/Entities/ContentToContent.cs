/*
 * Holds one association row between two content items as settable properties, marked serializable.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An association of one content item with another (table content_to_content).
    /// </summary>
    [Serializable]
    public class ContentToContent
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        /// <summary>
        /// Each side carries its own site id and content type, so an association can join items of
        /// different sites or types.
        /// </summary>
        public int AssociatedSiteId { get; set; }

        public ContentType AssociatedContentType { get; set; }

        public int AssociatedContentId { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
