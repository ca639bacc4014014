namespace EvlaRix.Platform.Task
{
    public partial class CreateFixedGuidedBrowsePermutationTaskSetting
    {
        protected global::System.Web.UI.WebControls.CheckBox buildAll;
    }
}
