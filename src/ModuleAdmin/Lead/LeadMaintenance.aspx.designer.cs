namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadMaintenance
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.TextBox txtLeadId;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator rvLeadId;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.TextBox txtleadProductId;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator rvLeadProductId;
        protected global::System.Web.UI.WebControls.Button btnfilter;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.WebControls.Button btnSendTop;
        protected global::System.Web.UI.WebControls.Button btnDeleteTop;
        protected global::System.Web.UI.WebControls.GridView gvLeads;
        protected Pager pgLead;
        protected global::System.Web.UI.WebControls.Button btnSendBottom;
        protected global::System.Web.UI.WebControls.Button btnDeleteBottom;
    }
}
