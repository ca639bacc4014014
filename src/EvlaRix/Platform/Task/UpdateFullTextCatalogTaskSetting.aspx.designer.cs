namespace EvlaRix.Platform.Task
{
    public partial class UpdateFullTextCatalogTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
