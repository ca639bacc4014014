namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductList
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.LinkButton lbtnProductDetails;

        protected global::System.Web.UI.WebControls.LinkButton lbtnArchiveProducts;

        protected global::System.Web.UI.WebControls.PlaceHolder cphProductControl;
    }
}
