namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class HorizontalSearchCategoryPanelSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkDisableLocalization;

        protected global::System.Web.UI.WebControls.HiddenField hdnDisableLocalization;

        protected global::System.Web.UI.WebControls.CheckBox enableProgressive;

        protected global::System.Web.UI.WebControls.HiddenField enableProgressiveHidden;

        protected global::System.Web.UI.WebControls.DropDownList pageModuleList;

        protected global::System.Web.UI.WebControls.HiddenField hdnPageModuleList;

        protected global::System.Web.UI.WebControls.DropDownList providerConditionType;

        protected global::System.Web.UI.WebControls.HiddenField hdnProviderConditionType;
    }
}
