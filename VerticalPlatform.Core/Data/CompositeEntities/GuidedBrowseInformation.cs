/*
 * Pairs a guided browse entity, null until set, with its search groups and content parameters,
 * both of which start empty so callers can add to them directly.
 */
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A guided browse with its search groups and parameters.
    /// </summary>
    public class GuidedBrowseInformation
    {
        public GuidedBrowse GuidedBrowse { get; set; }

        public GuidedBrowseSearchGroupInformationCollection GuidedBrowseSearchGroups { get; set; } = new GuidedBrowseSearchGroupInformationCollection();

        public ContentParameterCollection ContentParameters { get; set; } = new ContentParameterCollection();
    }
}
