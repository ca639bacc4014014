namespace EvlaRix.Platform.Report
{
    public partial class ReportPager
    {
        protected global::System.Web.UI.WebControls.LinkButton lbtnPrevious;

        protected global::System.Web.UI.WebControls.LinkButton lbtnNext;

        protected global::System.Web.UI.WebControls.Label lblTotalRecords;

        protected global::System.Web.UI.WebControls.TextBox txtRowsPerPage;

        protected global::System.Web.UI.WebControls.Button btnRun;
    }
}
