namespace EvlaRix.ModuleAdmin.Tag
{
    public partial class Tag
    {
        protected global::System.Web.UI.WebControls.TextBox txtTag;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTag;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
    }
}
