namespace EvlaRix.Platform.Task
{
    public partial class UpdateContentLocationTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
