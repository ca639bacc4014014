using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class SubscriberList
    {
        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.Button btnApply;

        protected global::System.Web.UI.WebControls.Button btnRestFilter;

        protected global::System.Web.UI.WebControls.GridView gvSubscriberList;

        protected Pager pagerSubscribers;

        protected global::System.Web.UI.WebControls.Panel pnlDownload;

        protected global::System.Web.UI.WebControls.Button btnDownload;
    }
}
