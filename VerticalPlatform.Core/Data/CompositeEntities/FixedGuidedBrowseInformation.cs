/*
 * Bundles a fixed guided browse with its search groups, parameters, fixed URL and metadata, and
 * splits the groups by navigation level when asked. Each level property calls GetSearchGroups,
 * which filters GuidedBrowseSearchGroups again on every read. The views therefore always match the
 * current list, and they share no state with each other.
 */
using System.Linq;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A fixed guided browse with its search groups (by navigation level), parameters, fixed URL and metadata.
    /// </summary>
    public class FixedGuidedBrowseInformation
    {
        public FixedGuidedBrowse FixedGuidedBrowse { get; set; }

        public GuidedBrowseSearchGroupInformationCollection GuidedBrowseSearchGroups { get; set; } = new GuidedBrowseSearchGroupInformationCollection();

        public ContentParameterCollection ContentParameters { get; set; } = new ContentParameterCollection();

        public FixedUrl FixedUrl { get; set; }

        public ContentMetadata Metadata { get; set; }

        public GuidedBrowseSearchGroupInformationCollection PrimarySearchGroups
        {
            get { return this.GetSearchGroups(NavigationLevel.Primary); }
        }

        public GuidedBrowseSearchGroupInformationCollection SecondarySearchGroups
        {
            get { return this.GetSearchGroups(NavigationLevel.Secondary); }
        }

        public GuidedBrowseSearchGroupInformationCollection NoneSearchGroups
        {
            get { return this.GetSearchGroups(NavigationLevel.None); }
        }

        /// <summary>
        /// Keeps the groups whose NavigationLevel equals level and sorts them by SortOrder. OrderBy
        /// is stable, so groups with equal SortOrder keep their list order. If no group matches,
        /// the result is empty. The result is a new collection, so adding to it leaves
        /// GuidedBrowseSearchGroups unchanged.
        /// </summary>
        private GuidedBrowseSearchGroupInformationCollection GetSearchGroups(NavigationLevel level)
        {
            GuidedBrowseSearchGroupInformationCollection groups = new GuidedBrowseSearchGroupInformationCollection();
            groups.AddRange(this.GuidedBrowseSearchGroups
                .Where(g => g.GuidedBrowseSearchGroup.NavigationLevel == level)
                .OrderBy(g => g.GuidedBrowseSearchGroup.SortOrder));
            return groups;
        }
    }
}
