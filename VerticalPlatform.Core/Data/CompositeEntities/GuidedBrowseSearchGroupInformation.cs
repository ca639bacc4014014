using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A guided browse search group with its chosen options.
    /// </summary>
    public class GuidedBrowseSearchGroupInformation
    {
        public GuidedBrowseSearchGroup GuidedBrowseSearchGroup { get; set; }

        public GuidedBrowseSearchGroupSearchOptionCollection GuidedBrowseSearchGroupSearchOptions { get; set; } = new GuidedBrowseSearchGroupSearchOptionCollection();
    }
}
