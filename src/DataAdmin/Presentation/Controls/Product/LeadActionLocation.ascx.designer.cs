namespace EvlaRix.ModuleAdmin.Product
{
    public partial class LeadActionLocation
    {
        protected global::System.Web.UI.WebControls.GridView leadActionsGrid;
    }
}
