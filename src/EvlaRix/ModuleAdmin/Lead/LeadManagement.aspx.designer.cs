namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadManagement
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.GridView gvEmails;
        protected global::System.Web.UI.WebControls.HiddenField hdnEmailId;
        protected global::System.Web.UI.WebControls.TextBox txtSearchLeadId;
        protected global::System.Web.UI.WebControls.TextBox txtSearchProductId;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.Button btnSearchLeads;
        protected global::System.Web.UI.WebControls.Button btnResetLeads;
        protected global::System.Web.UI.WebControls.CheckBox chkShowAll;
        protected global::System.Web.UI.WebControls.GridView gvLeads;
        protected global::System.Web.UI.WebControls.Panel pnlPaging;
        protected global::System.Web.UI.WebControls.LinkButton lbtnStart;
        protected global::System.Web.UI.WebControls.LinkButton lbtnPrev;
        protected global::System.Web.UI.WebControls.Label lblCurrent;
        protected global::System.Web.UI.WebControls.LinkButton lbtnNext;
        protected global::System.Web.UI.WebControls.LinkButton lbtnEnd;
        protected global::System.Web.UI.WebControls.HiddenField hdnCurrentPage;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDeployLeads;
        protected global::System.Web.UI.WebControls.LinkButton lbtnClose;
    }
}
