namespace EvlaRix.Platform.Task
{
    public partial class UpdateProductDisplayStatusTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;

        protected global::System.Web.UI.WebControls.TextBox timeIntervalTextBox;

        protected global::System.Web.UI.WebControls.CompareValidator timeIntervalCompareValidator;

        protected global::System.Web.UI.WebControls.CheckBoxList updateProperties;
    }
}
