namespace EvlaRix.Platform.Task
{
    public partial class ArchiveSolutionProductArchiveTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
