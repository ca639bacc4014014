namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class AccordionContainerSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayTitle;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayFirstModuleTitle;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayFirstModuleTitle;
        protected global::System.Web.UI.WebControls.CheckBox chkPersistItem;
        protected global::System.Web.UI.WebControls.HiddenField hdnPersistItem;
        protected global::System.Web.UI.WebControls.DropDownList schemaType;
        protected global::System.Web.UI.WebControls.HiddenField schemaTypeHidden;
    }
}
