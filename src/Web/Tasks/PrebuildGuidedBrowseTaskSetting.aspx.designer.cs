namespace EvlaRix.Platform.Task
{
    public partial class PrebuildGuidedBrowseTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtFixedGuidedBrowseIds;

        protected global::System.Web.UI.WebControls.TextBox txtGuidedBrowseIds;

        protected global::System.Web.UI.WebControls.CheckBox buildNewAndChanged;
    }
}
