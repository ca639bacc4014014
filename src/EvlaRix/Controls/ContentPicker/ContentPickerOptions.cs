/*
 * Carries every setting for one content picker request, from site context and search text to
 * paging, sorting and article-specific filters. The result builders read it and also write back to
 * it. Each builder that runs a query replaces SortBy with a SQL column name, so the instance
 * leaves the call with a different sort key than it came in with.
 */
namespace EvlaRix.Controls.ContentPicker
{
    public class ContentPickerOptions
    {
        #region Properties

        public int SiteId { get; set; }

        #region Search Settings
        public string ContentType { get; set; }
        public string SearchText { get; set; }

        /// <summary>
        /// One-based: page 1 covers rows 1 to PageSize in the browse query, while search uses only
        /// PageSize, as a TOP limit.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public bool AscendingSortOrder { get; set; }

        public string SelectionType { get; set; }

        public bool DisplaySites { get; set; }
        public bool DisplayArticleTypes { get; set; }

        public int SelectedSiteId { get; set; }
        public int SelectedArticleTypeId { get; set; }

        /// <summary>
        /// Null adds no enabled filter; true or false adds an equality filter on article.enabled.
        /// </summary>
        public bool? Enabled { get; set; }
        #endregion

        #region Article Specific Search Properties
        /// <summary>
        /// For the template and published flags, null adds no filter. IsArticleCrossPosted matters
        /// only when it is true and the selected site differs from SiteId.
        /// </summary>
        public bool? IsArticleTemplate { get; set; }
        public bool? IsArticlePublished { get; set; }
        public bool? IsArticleCrossPosted { get; set; }

        public bool ShowArticleTypeColumn { get; set; }
        public bool ShowArticlePublishedColumn { get; set; }
        #endregion // Article Specific Search Properties

        #endregion
    }
}
