using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPAddressList
    {
        protected global::System.Web.UI.WebControls.Literal ltlIPGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;

        protected global::System.Web.UI.WebControls.Literal ltlStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.Literal ltlPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.Literal ltlIpAddress;

        protected global::System.Web.UI.WebControls.TextBox txtIPAddress;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revIPAddress;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddNewIP;

        protected global::System.Web.UI.WebControls.GridView gvIPAddressList;

        protected global::System.Web.UI.WebControls.HiddenField hdnIPId;

        protected Pager pagerIPAddresses;
    }
}
