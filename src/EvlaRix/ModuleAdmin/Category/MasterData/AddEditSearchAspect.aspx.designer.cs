namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditSearchAspect
    {
        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;

        protected global::System.Web.UI.WebControls.TextBox txtPrefix;

        protected global::System.Web.UI.WebControls.TextBox txtSuffix;
    }
}
