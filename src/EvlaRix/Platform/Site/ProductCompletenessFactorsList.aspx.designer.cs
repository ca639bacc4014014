namespace EvlaRix.Platform.Site
{
    public partial class ProductCompletenessFactorsList
    {
        protected global::System.Web.UI.WebControls.HyperLink addNewFactorButton;

        protected global::System.Web.UI.WebControls.GridView productCompletenessFactorsList;
    }
}
