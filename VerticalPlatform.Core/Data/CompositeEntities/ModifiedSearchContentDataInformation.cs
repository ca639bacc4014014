using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The message that searchable content changed: the content that changed and the type of content whose search data it affects.
    /// </summary>
    public class ModifiedSearchContentDataInformation
    {
        public ContentType AffectedContentType { get; set; }

        public ContentType ChangedContentType { get; set; }

        public int ChangedContentId { get; set; }
    }
}
