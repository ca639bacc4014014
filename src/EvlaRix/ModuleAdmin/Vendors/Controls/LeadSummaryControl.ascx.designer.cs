namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class LeadSummaryControl
    {
        protected global::System.Web.UI.WebControls.GridView gvLeadSummary;
    }
}
