namespace EvlaRix.ModuleAdmin.Content
{
    public partial class ContentSelector
    {
        protected global::System.Web.UI.WebControls.Label lblContentType;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.PlaceHolder phContent;
    }
}
