namespace EvlaRix.Platform.Task
{
    public partial class UpdateElasticSearchIndexTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;

        protected global::System.Web.UI.WebControls.TextBox txtNode;

        protected global::System.Web.UI.WebControls.TextBox txtRetryCount;

        protected global::System.Web.UI.WebControls.TextBox threadSize;
    }
}
