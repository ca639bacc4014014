namespace EvlaRix.Platform.Task
{
    public partial class HourlyTriggerSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtHourlyTriggerTimeInterval;

        protected global::System.Web.UI.WebControls.CompareValidator startTimeHourValidator;
    }
}
