/*
 * Holds one category's editing state as plain properties with no logic of its own. Entity
 * references, the two guided-browse lookups and the ids stay null or 0 until a caller sets them.
 * Every collection with an inline initialiser starts empty, so code can add to it without a null
 * check. Nothing here links the properties to each other, so the code that fills and saves the
 * object must keep them consistent.
 */
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// Everything that the tabs of CategoryInfo.aspx edit for one category, kept in the session until the category is saved.
    /// </summary>
    public class CategoryTabInformation
    {
        public Category Category { get; set; }

        public CategoryBranch CategoryBranch { get; set; }

        public FixedUrlInformation FixedUrlInformation { get; set; }

        public ContentMetadata Metadata { get; set; }

        /// <summary>
        /// The parent, trunk and grandparent ids are plain ints that default to 0, and nothing here
        /// checks them against Category.
        /// </summary>
        public int ParentCategoryId { get; set; }

        public int TrunkCategoryId { get; set; }

        public int GrandparentCategoryId { get; set; }

        public bool Cloned { get; set; }

        public bool SearchContentModified { get; set; }

        public Url CategoryUrl { get; set; }

        /// <summary>
        /// Unlike FixedGuidedBrowses below, neither this collection nor ProductDirectoryMapping
        /// gets an initial value, so both are null until assigned.
        /// </summary>
        public FixedGuidedBrowseCollection FixedGuidedBrowseCollection { get; set; }

        public Dictionary<int, List<FixedGuidedBrowseProductDirectorySetting>> ProductDirectoryMapping { get; set; }

        public ContentMetadataPageCollection ContentMetadataPageCollection { get; set; } = new ContentMetadataPageCollection();

        public CategoryParameterCollection Parameters { get; set; } = new CategoryParameterCollection();

        public CategorySearchGroupInformationCollection SearchGroups { get; set; } = new CategorySearchGroupInformationCollection();

        public SpecificationInformationCollection Specifications { get; set; } = new SpecificationInformationCollection();

        public ContentToContentCollection Associations { get; set; } = new ContentToContentCollection();

        /// <summary>
        /// Added and removed associations are kept in collections separate from Associations, and
        /// nothing in this class moves items between the three.
        /// </summary>
        public ContentToContentCollection NewAssociations { get; set; } = new ContentToContentCollection();

        public ContentToContentCollection DeletedAssociations { get; set; } = new ContentToContentCollection();

        public CategorySearchAspectInformationCollection SearchAspects { get; set; } = new CategorySearchAspectInformationCollection();

        public ProductCompletenessFactorCollection CompletenessFactors { get; set; } = new ProductCompletenessFactorCollection();

        public GuidedBrowseInformationCollection GuidedBrowses { get; set; } = new GuidedBrowseInformationCollection();

        public FixedGuidedBrowseInformationCollection FixedGuidedBrowses { get; set; } = new FixedGuidedBrowseInformationCollection();

        public CategorySearchOptionCollection CategorySearchOptions { get; set; } = new CategorySearchOptionCollection();
    }
}
