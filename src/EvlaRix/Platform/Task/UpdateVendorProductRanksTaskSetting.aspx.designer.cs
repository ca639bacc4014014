namespace EvlaRix.Platform.Task
{
    public partial class UpdateVendorProductRanksTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox batchSizeText;
    }
}
