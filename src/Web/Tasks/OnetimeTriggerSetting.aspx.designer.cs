namespace EvlaRix.Platform.Task
{
    public partial class OnetimeTriggerSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtDailyTriggerStartDateTime;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revDateTime;
    }
}
