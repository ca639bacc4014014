using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class VendorList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.TextBox txtSearchVendors;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSearchVendors;
        protected global::System.Web.UI.WebControls.Button btnSearchVendors;
        protected global::System.Web.UI.WebControls.Button btnAllVendors;
        protected global::System.Web.UI.WebControls.GridView gvVendors;
        protected Pager Pager1;
    }
}
