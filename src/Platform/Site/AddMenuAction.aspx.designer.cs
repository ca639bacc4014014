namespace EvlaRix.Platform.Site
{
    public partial class AddMenuAction
    {
        protected global::System.Web.UI.WebControls.HyperLink addMenuAction;

        protected global::System.Web.UI.WebControls.GridView menuActionGrid;
    }
}
