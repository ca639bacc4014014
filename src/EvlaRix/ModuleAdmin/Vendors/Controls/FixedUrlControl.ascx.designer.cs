namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class FixedUrlControl
    {
        protected global::System.Web.UI.WebControls.TextBox txtFixedUrl;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;
    }
}
