using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class BulkEmailTypeList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddBulkEmailType;

        protected global::System.Web.UI.WebControls.GridView gvBulkEmailType;

        protected Pager pagerBulkEmailType;
    }
}
