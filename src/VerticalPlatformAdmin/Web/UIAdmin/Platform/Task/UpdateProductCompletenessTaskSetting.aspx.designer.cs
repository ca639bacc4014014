namespace EvlaRix.Platform.Task
{
    public partial class UpdateProductCompletenessTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
