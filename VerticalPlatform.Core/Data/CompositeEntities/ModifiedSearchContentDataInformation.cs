using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A message to the search indexer: a content item changed, and the content that it affects must be indexed again.
    /// </summary>
    public class ModifiedSearchContentDataInformation
    {
        public ContentType AffectedContentType { get; set; }

        public ContentType ChangedContentType { get; set; }

        public int ChangedContentId { get; set; }
    }
}
