namespace EvlaRix.Platform.Task
{
    public partial class UpdateAllProductsWithVendorSettingsTemplateTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
