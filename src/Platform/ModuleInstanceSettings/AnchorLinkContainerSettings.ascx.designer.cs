namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class AnchorLinkContainerSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox displayTitleCheck;
        protected global::System.Web.UI.WebControls.HiddenField displayTitleHidden;
        protected global::System.Web.UI.WebControls.CheckBox displayFirstModuleTitleCheck;
        protected global::System.Web.UI.WebControls.HiddenField displayFirstModuleTitleHidden;
        protected global::System.Web.UI.WebControls.DropDownList schemaTypeDropdown;
        protected global::System.Web.UI.WebControls.HiddenField schemaTypeHidden;
    }
}
