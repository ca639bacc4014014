namespace EvlaRix.Platform.Task
{
    public partial class CreateSegmentRecipientsReportTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtDownloadPath;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDownloadPath;

        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;

        protected global::System.Web.UI.WebControls.CompareValidator cvBatchSize;
    }
}
