namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PrebuiltGuidedBrowseIndexSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList pageModuleList;
        protected global::System.Web.UI.WebControls.HiddenField hdnPageModuleList;
        protected global::System.Web.UI.WebControls.DropDownList providerConditionType;
        protected global::System.Web.UI.WebControls.HiddenField hdnProviderConditionType;
    }
}
