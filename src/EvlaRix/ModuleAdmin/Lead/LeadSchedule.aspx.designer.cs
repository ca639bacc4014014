namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadSchedule
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.WebControls.ListBox lbWeekday;
        protected global::System.Web.UI.WebControls.ListBox lbTime;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
