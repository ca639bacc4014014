namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductListTab
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Literal ltlProductName;

        protected global::System.Web.UI.WebControls.TextBox txtProductName;

        protected global::System.Web.UI.WebControls.Literal ltlProductId;

        protected global::System.Web.UI.WebControls.TextBox txtProductId;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revProductId;

        protected global::System.Web.UI.WebControls.Literal ltlCatalogNumber;

        protected global::System.Web.UI.WebControls.TextBox txtCatalogNumber;

        protected global::System.Web.UI.WebControls.Literal ltlCategory;

        protected global::System.Web.UI.WebControls.TextBox txtCategoryId;

        protected global::System.Web.UI.WebControls.Literal ltlVendor;

        protected global::System.Web.UI.WebControls.TextBox txtVendorId;

        protected global::System.Web.UI.WebControls.Button btnSearch0;

        protected global::System.Web.UI.WebControls.Button btnShowAll;

        protected global::System.Web.UI.WebControls.Button btnAddProduct;

        protected global::System.Web.UI.WebControls.GridView gvProducts;

        protected Pager Pager1;
    }
}
