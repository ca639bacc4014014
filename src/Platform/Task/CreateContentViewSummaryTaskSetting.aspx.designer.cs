namespace EvlaRix.Platform.Task
{
    public partial class CreateContentViewSummaryTaskSetting
    {
        protected global::System.Web.UI.WebControls.CheckBox chkWeeklySummary;

        protected global::System.Web.UI.WebControls.CheckBox chkMonthlySummary;

        protected global::System.Web.UI.WebControls.CheckBox chkAllTimeSummary;

        protected global::System.Web.UI.WebControls.CheckBox chkDeleteOldRecords;

        protected global::System.Web.UI.WebControls.TextBox txtUpdateBatchSize;

        protected global::System.Web.UI.WebControls.CompareValidator cvUpdateBatchSize;

        protected global::System.Web.UI.WebControls.TextBox txtDeleteBatchSize;

        protected global::System.Web.UI.WebControls.CompareValidator cvDeleteBatchSize;

        protected global::System.Web.UI.WebControls.CheckBox excludeInternalIPAddresses;

        protected global::System.Web.UI.WebControls.TextBox internalIpAddresses;
    }
}
