namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ArticleRelatedProductsSettings
    {
        protected global::System.Web.UI.WebControls.RadioButton rdoProductDetails;
        protected global::System.Web.UI.WebControls.RadioButton rdoLeadForm;
        protected global::System.Web.UI.WebControls.HiddenField hdnRedirectionPageSettingId;
        protected global::System.Web.UI.WebControls.TextBox txtSummaryLength;
        protected global::System.Web.UI.WebControls.HiddenField hdnSummaryLength;
        protected global::System.Web.UI.WebControls.DropDownList ddlRelatedProductsDisplaySetting;
        protected global::System.Web.UI.WebControls.ListBox lstRelatedProductsDisplaySetting;
        protected global::System.Web.UI.WebControls.HiddenField hdnRelatedProductsDisplaySettingsValue;
    }
}
