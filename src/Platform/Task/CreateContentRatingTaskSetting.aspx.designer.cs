namespace EvlaRix.Platform.Task
{
    public partial class CreateContentRatingTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;

        protected global::System.Web.UI.WebControls.RangeValidator rvBatchSize;
    }
}
