namespace EvlaRix.ModuleAdmin.Category
{
    public partial class ProductCompletenessFactorControl
    {
        protected global::System.Web.UI.WebControls.HyperLink addFactor;

        protected global::System.Web.UI.WebControls.GridView productCompletenessFactorsList;
    }
}
