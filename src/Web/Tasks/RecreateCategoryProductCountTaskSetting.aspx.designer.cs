namespace EvlaRix.Platform.Task
{
    public partial class RecreateCategoryProductCountTaskSetting
    {
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;

        protected global::System.Web.UI.WebControls.CheckBox chkIncludeSearchCategories;
    }
}
