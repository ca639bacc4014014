namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendor
    {
        protected global::EvlaRix.Controls.ContentList clVendors;

        protected global::System.Web.UI.WebControls.TextBox txtBoothNumber;

        protected global::System.Web.UI.WebControls.TextBox txtFixedUrl;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;

        protected global::EvlaRix.Controls.ContentList clArticle;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Image imgLogo;

        protected global::System.Web.UI.WebControls.FileUpload fuLogo;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.CheckBoxList chklCategories;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
