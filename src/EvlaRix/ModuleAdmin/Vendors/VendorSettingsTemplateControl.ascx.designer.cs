namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorSettingsTemplateControl
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Literal ltlSettingsTemplateName;

        protected global::System.Web.UI.WebControls.TextBox txtSettingsTemplateName;

        protected global::System.Web.UI.WebControls.Button btnApply;

        protected global::System.Web.UI.WebControls.Button btnRestFilter;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddSettingsTemplate;

        protected global::System.Web.UI.WebControls.GridView gvSetttingsTemplate;
    }
}
