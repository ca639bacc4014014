namespace EvlaRix.Platform.Task
{
    public partial class UpdateUnsubscriptionsTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtDaysOfInterest;

        protected global::System.Web.UI.WebControls.CompareValidator cvDaysOfInterest;

        protected global::System.Web.UI.WebControls.TextBox depreciationWindow;

        protected global::System.Web.UI.WebControls.CompareValidator depreciationWindowValidator;

        protected global::System.Web.UI.WebControls.TextBox batchSize;

        protected global::System.Web.UI.WebControls.CompareValidator batchSizeValidator;
    }
}
