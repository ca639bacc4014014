namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SelectedProductsSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtHeader;
        protected global::System.Web.UI.WebControls.HiddenField hdnHeader;
        protected global::System.Web.UI.WebControls.TextBox promptText;
        protected global::System.Web.UI.WebControls.HiddenField promptHidden;
        protected global::System.Web.UI.WebControls.CheckBox enableClearAllButton;
        protected global::System.Web.UI.WebControls.HiddenField enableClearAllHidden;
    }
}
