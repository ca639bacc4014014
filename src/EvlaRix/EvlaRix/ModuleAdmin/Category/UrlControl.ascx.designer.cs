namespace EvlaRix.ModuleAdmin.Category
{
    public partial class UrlControl
    {
        protected global::System.Web.UI.WebControls.TextBox txtUrl;
        protected global::System.Web.UI.WebControls.CheckBox chkOpeninNewWindow;
    }
}
