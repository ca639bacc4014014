namespace EvlaRix.Platform.Task
{
    public partial class ToggleVendorAssociatedProductEnabledStatusTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox batchSizeTextBox;

        protected global::System.Web.UI.WebControls.RangeValidator batchSizeRangeValidator;
    }
}
