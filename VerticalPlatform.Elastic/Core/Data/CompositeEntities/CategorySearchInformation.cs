using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Elastic.Core.Data.CompositeEntities
{
    /// <summary>
    /// A search of a category's products: the text, options, aspect and vendors it is narrowed to, how the score is weighted, and the page of results (From, Size).
    /// </summary>
    public class CategorySearchInformation
    {
        public Category Category { get; set; }

        public double CompletenessMultiplier { get; set; }

        public double BusinessValueMultiplier { get; set; }

        public Country Country { get; set; }

        public int From { get; set; }

        public int Size { get; set; }

        public bool IncludeTotalProductData { get; set; }

        public string Index { get; set; }

        public bool RetrieveUniqueVendors { get; set; }

        public string SearchText { get; set; }

        public string SortBy { get; set; }

        public bool SortBySearchEnabledSpec { get; set; }

        public string SortOrder { get; set; }

        public int SortSpecTypeId { get; set; }

        public bool Debug { get; set; }

        public bool EnableShowInMatrixFilter { get; set; }

        public string FilterVendorIds { get; set; }

        public SearchOptionCollection SearchOptions { get; } = new SearchOptionCollection();

        public CategorySearchAspectContentCollection AspectContents { get; } = new CategorySearchAspectContentCollection();
    }
}
