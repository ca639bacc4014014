using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class BulkEmailTypeUsers
    {
        protected global::System.Web.UI.WebControls.Label lblUsers;

        protected global::System.Web.UI.WebControls.GridView gvBulkEmailTypeUser;

        protected Pager pagerUsers;

        protected global::System.Web.UI.WebControls.Panel pnlDownload;

        protected global::System.Web.UI.WebControls.Button btnDownload;
    }
}
