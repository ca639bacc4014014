namespace EvlaRix.Platform.Site
{
    public partial class ExcelReportDownloadList
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.LinkButton lbtnDownloadExcelReport;
    }
}
