namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPGroupList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddNewIP;
        protected global::System.Web.UI.WebControls.HyperLink lnkAddIpGroup;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.WebControls.Repeater rptIpGroupList;
        protected global::System.Web.UI.WebControls.HiddenField hdnHoneypotIP;
        protected Pager pagerIpGroup;
    }
}
