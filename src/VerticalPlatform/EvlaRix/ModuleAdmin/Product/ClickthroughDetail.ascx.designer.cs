namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ClickthroughDetail
    {
        protected global::System.Web.UI.WebControls.GridView gvClickthrough;
    }
}
