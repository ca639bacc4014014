/*
 * Holds one category search group row as settable properties, with no logic of its own.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search group given to a search category (table category_search_group); DisplayOptions holds CategorySearchGroupDisplayOption flags.
    /// </summary>
    public class CategorySearchGroup
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public int SearchGroupId { get; set; }

        public bool Searchable { get; set; }

        public string MatrixPrefix { get; set; }

        public string MatrixSuffix { get; set; }

        public bool IncludeAllOptions { get; set; }

        public bool ExpandOnLoad { get; set; }

        public bool FilterSearchOptions { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// A double, so fractional widths are kept.
        /// </summary>
        public double CssWidth { get; set; }

        /// <summary>
        /// An int so that several CategorySearchGroupDisplayOption flags combine: 1 is matrix only,
        /// 2 is compare page only, and 3 (1 | 2) is both.
        /// </summary>
        public int DisplayOptions { get; set; }

        public int SearchSortOrder { get; set; }

        public bool SendToMatrix { get; set; }

        public bool Enabled { get; set; }
    }
}
