namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductDetailSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkEnableLinks;
        protected global::System.Web.UI.WebControls.HiddenField hdnEnableLinks;
        protected global::System.Web.UI.WebControls.CheckBox chkSeparateWindow;
        protected global::System.Web.UI.WebControls.HiddenField hdnSeparateWindow;
    }
}
