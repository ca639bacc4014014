namespace EvlaRix.Platform.Task
{
    public partial class MinutelyTriggerSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtMinutelyTriggerTimeInterval;

        protected global::System.Web.UI.WebControls.CompareValidator startTimeMinutesValidator;
    }
}
