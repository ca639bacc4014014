namespace EvlaRix.Platform.Task
{
    public partial class GenarateProductReportForRalnerenTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox batchSize;

        protected global::System.Web.UI.WebControls.TextBox csvSize;

        protected global::System.Web.UI.WebControls.TextBox s3BucketUrl;
    }
}
