namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ElasticSearchResultSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtModuleResults;
        protected global::System.Web.UI.WebControls.HiddenField hdnModuleResults;
        protected global::System.Web.UI.WebControls.TextBox txtModuleTotalResults;
        protected global::System.Web.UI.WebControls.HiddenField hdnModuleTotalResults;
        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;
        protected global::System.Web.UI.WebControls.HiddenField hdnContentType;
        protected global::System.Web.UI.WebControls.Literal ltlGroupByType;
        protected global::System.Web.UI.WebControls.CheckBox chkGroupByType;
        protected global::System.Web.UI.WebControls.HiddenField hdnGroupByType;
        protected global::System.Web.UI.WebControls.Literal ltlArticleType;
        protected global::System.Web.UI.WebControls.TextBox txtArticleTypeFilter;
        protected global::System.Web.UI.WebControls.Button btnAddArticleType;
        protected global::System.Web.UI.WebControls.ListBox lstArticleType;
        protected global::System.Web.UI.WebControls.Button btnRemoveArticleType;
        protected global::System.Web.UI.WebControls.Button btnMoveUp;
        protected global::System.Web.UI.WebControls.Button btnMoveDown;
        protected global::System.Web.UI.WebControls.HiddenField hdnArticleType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow sortByArticlePublishedDateRaw;
        protected global::System.Web.UI.WebControls.CheckBox chkSortByPublishedDate;
        protected global::System.Web.UI.WebControls.HiddenField hdnSortByPublishedDate;
        protected global::System.Web.UI.WebControls.TextBox searchHeaderLinkText;
        protected global::System.Web.UI.WebControls.HiddenField searchHeaderLinkTextHidden;
        protected global::System.Web.UI.WebControls.DropDownList imageSizeDropDown;
        protected global::System.Web.UI.WebControls.HiddenField imageSizeHidden;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplaySyposis;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplaySyposis;
        protected global::System.Web.UI.WebControls.TextBox txtSynopsisLength;
        protected global::System.Web.UI.WebControls.HiddenField hdnSynopsisLength;
        protected global::System.Web.UI.WebControls.CheckBox chkShowReadmoreLink;
        protected global::System.Web.UI.WebControls.HiddenField hdnShowReadmoreLink;
        protected global::System.Web.UI.WebControls.TextBox txtReadmoreText;
        protected global::System.Web.UI.WebControls.HiddenField hdnReadmoreText;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayItemContentType;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayItemContentType;
        protected global::System.Web.UI.WebControls.Literal ltlDisplayArticleTypeNames;
        protected global::System.Web.UI.WebControls.TextBox txtDisplayArticleTypeNames;
        protected global::System.Web.UI.WebControls.Button btnDisplayArticleTypeNames;
        protected global::System.Web.UI.WebControls.ListBox lstDisplayArticleTypeNames;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayArticleTypeNames;
        protected global::System.Web.UI.WebControls.CheckBox chkDefaultTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnDefaultTitle;
        protected global::System.Web.UI.WebControls.Literal ltlDisplayArticleSections;
        protected global::System.Web.UI.WebControls.TextBox txtDisplayArticleSections;
        protected global::System.Web.UI.WebControls.Button btnAddDisplayArticleSections;
        protected global::System.Web.UI.WebControls.ListBox lstDisplayArticleSections;
        protected global::System.Web.UI.WebControls.Button btnRemoveDisplayArticleSections;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayArticleSections;
        protected global::System.Web.UI.WebControls.CheckBox chkShowVendor;
        protected global::System.Web.UI.WebControls.HiddenField hdnShowVendor;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trReivew;
        protected global::System.Web.UI.WebControls.CheckBox chkShowReviewRatings;
        protected global::System.Web.UI.WebControls.HiddenField hdnShowReviewRatings;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRatingName;
        protected global::System.Web.UI.WebControls.TextBox txtRatingPropertyName;
        protected global::System.Web.UI.WebControls.HiddenField hdnRatingPropertyName;
    }
}
