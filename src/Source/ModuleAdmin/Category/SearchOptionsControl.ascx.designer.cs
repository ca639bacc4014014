namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchOptionsControl
    {
        protected global::System.Web.UI.WebControls.TextBox searchOptionIdText;

        protected global::System.Web.UI.WebControls.TextBox searchOptionNameText;

        protected global::System.Web.UI.WebControls.Button addSearchOption;

        protected global::System.Web.UI.WebControls.GridView searchOptionsGrid;
    }
}
