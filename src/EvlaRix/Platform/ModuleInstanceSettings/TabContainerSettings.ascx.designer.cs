namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class TabContainerSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayTitle;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayFirstModuleTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayFirstModuleTitle;
        protected global::System.Web.UI.WebControls.CheckBox chkPersistItem;
        protected global::System.Web.UI.WebControls.HiddenField hdnPersistItem;
        protected global::System.Web.UI.WebControls.DropDownList schemaType;
        protected global::System.Web.UI.WebControls.HiddenField schemaTypeHidden;
        protected global::System.Web.UI.WebControls.CheckBox chkVerticalHeaders;
        protected global::System.Web.UI.WebControls.HiddenField hdnVerticalHeaders;
        protected global::System.Web.UI.WebControls.Label lblHeaderQuote;
        protected global::System.Web.UI.WebControls.TextBox txtHeaderQuote;
        protected global::System.Web.UI.WebControls.HiddenField hdnHeaderQuote;
    }
}
