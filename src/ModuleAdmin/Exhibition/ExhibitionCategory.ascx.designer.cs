namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionCategory
    {
        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;

        protected global::System.Web.UI.WebControls.TextBox txtFixedUrl;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;

        protected global::System.Web.UI.WebControls.CompareValidator cvSortOrder;

        protected global::System.Web.UI.WebControls.Image imgLogo;

        protected global::System.Web.UI.WebControls.FileUpload fuLogo;
    }
}
