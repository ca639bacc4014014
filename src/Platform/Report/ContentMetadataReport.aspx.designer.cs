namespace EvlaRix.Platform.Report
{
    public partial class ContentMetadataReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hdrContentMetadataReport;

        protected global::System.Web.UI.WebControls.Label lblVertical;

        protected global::System.Web.UI.WebControls.DropDownList ddlVertical;

        protected global::System.Web.UI.WebControls.Label lblContentType;

        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;

        protected global::EvlaRix.Platform.Report.ReportPager rpReportPager;

        protected global::Microsoft.Reporting.WebForms.ReportViewer rvContentMetadataReportViewer;

        protected global::System.Web.UI.WebControls.ObjectDataSource ContentDataSource;
    }
}
