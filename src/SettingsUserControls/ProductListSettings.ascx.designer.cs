namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductListSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMode;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilteringMode;
        protected global::System.Web.UI.WebControls.HiddenField hdnFilteringMode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAutomaticFiltering;
        protected global::System.Web.UI.WebControls.CheckBoxList chklstAutomaticFilter;
        protected global::System.Web.UI.WebControls.HiddenField hdnAutomaticFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divManualFiltering;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayFeaturedProducts;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayFeaturedProducts;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFeaturedProducts;
        protected global::System.Web.UI.WebControls.TextBox txtFeaturedProducts;
        protected global::System.Web.UI.WebControls.Button btnAddFeaturedProducts;
        protected global::System.Web.UI.WebControls.ListBox lstFeaturedProducts;
        protected global::System.Web.UI.WebControls.HiddenField hdnFeaturedProducts;
        protected global::System.Web.UI.WebControls.Button btnFeaturedMoveUp;
        protected global::System.Web.UI.WebControls.Button btnFeaturedMoveDown;
        protected global::System.Web.UI.WebControls.Button btnFeaturedRemove;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFilterCategories;
        protected global::System.Web.UI.WebControls.TextBox txtCategory;
        protected global::System.Web.UI.WebControls.Button btnAddCategory;
        protected global::System.Web.UI.WebControls.ListBox lstCategories;
        protected global::System.Web.UI.WebControls.HiddenField hdnCategories;
        protected global::System.Web.UI.WebControls.Button btnRemoveCategory;
        protected global::System.Web.UI.WebControls.CheckBoxList chklstRank;
        protected global::System.Web.UI.WebControls.HiddenField hdnRank;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPaging;
        protected global::System.Web.UI.WebControls.CheckBox chkEnablePaging;
        protected global::System.Web.UI.WebControls.HiddenField hdnEnablePaging;
        protected global::System.Web.UI.WebControls.TextBox txtPageSize;
        protected global::System.Web.UI.WebControls.HiddenField hdnPagingSize;
        protected global::System.Web.UI.WebControls.CompareValidator cpvPagingSize;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSubhomes;
        protected global::System.Web.UI.WebControls.CheckBox chkSubHomeFilter;
        protected global::System.Web.UI.WebControls.HiddenField hdnSubHomeFilter;
        protected global::System.Web.UI.WebControls.CheckBox chkSubhomeTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnSubhomeTitle;
        protected global::System.Web.UI.WebControls.TextBox txtDefaultTitlePrefix;
        protected global::System.Web.UI.WebControls.HiddenField hdnDefaultTitlePrefix;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSettings;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductListSetting;
        protected global::System.Web.UI.WebControls.Button btnAddProductListSetting;
        protected global::System.Web.UI.WebControls.ListBox lstProductListDisplaySetting;
        protected global::System.Web.UI.WebControls.HiddenField hdnProductListDisplaySettings;
        protected global::System.Web.UI.WebControls.Button btnMoveUp;
        protected global::System.Web.UI.WebControls.Button btnMoveDown;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.RadioButton rdoProductDetails;
        protected global::System.Web.UI.WebControls.RadioButton rdoLeadForm;
        protected global::System.Web.UI.WebControls.HiddenField hdnRedirectionPageSettingId;
        protected global::System.Web.UI.WebControls.TextBox txtDescriptionLength;
        protected global::System.Web.UI.WebControls.HiddenField hdnDescriptionLength;
        protected global::System.Web.UI.WebControls.CompareValidator cpvDescriptionLength;
        protected global::System.Web.UI.WebControls.DropDownList ddlThumbnailSize;
        protected global::System.Web.UI.WebControls.HiddenField hdnThumbnailSize;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSorting;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductSorting;
        protected global::System.Web.UI.WebControls.HiddenField hdnSortParameter;
        protected global::System.Web.UI.WebControls.TextBox maxNumberOfProducts;
        protected global::System.Web.UI.WebControls.HiddenField hiddenFieldMaxProducts;
        protected global::System.Web.UI.WebControls.CompareValidator cpvMaxProducts;
    }
}
