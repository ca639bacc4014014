using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class GroupProductList
    {
        /// <summary>
        /// Header label.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblHeader;

        /// <summary>
        /// Group id filter text box.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtGroupId;

        /// <summary>
        /// Product id filter text box.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtProductId;

        /// <summary>
        /// Filter button.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnFilter;

        /// <summary>
        /// Reset button.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnReset;

        /// <summary>
        /// Add product link.
        /// </summary>
        protected global::System.Web.UI.WebControls.HyperLink lnkAddProduct;

        /// <summary>
        /// Grouped product grid view.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvGroupProduct;

        /// <summary>
        /// Grid pager.
        /// </summary>
        protected Pager pgPager;
    }
}
