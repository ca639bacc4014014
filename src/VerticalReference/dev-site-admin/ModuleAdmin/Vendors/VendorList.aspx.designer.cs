using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Panel pnlVendorList;
        protected global::System.Web.UI.WebControls.TextBox txtSearchVendors;
        protected global::System.Web.UI.WebControls.TextBox txtSearchVendorId;
        protected global::System.Web.UI.WebControls.Button btnSearchVendors;
        protected global::System.Web.UI.WebControls.Button btnAllVendors;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSalesPerson;
        protected global::System.Web.UI.WebControls.DropDownList ddlMediaCoordinator;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBtnAddVendor;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.GridView gvVendors;
        protected Pager Pager1;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.HiddenField hdnVendorId;
        protected global::System.Web.UI.WebControls.Panel pnlProduct;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnExcelVendorId;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor downloadTabLink;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor uploadTabLink;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl downloadTab;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow DownloadExcelRow1;
        protected global::System.Web.UI.WebControls.RadioButton rdbXlsx;
        protected global::System.Web.UI.WebControls.RadioButton rdbXls;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ProductDownloadHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTable ProductDownload;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow DownloadExcelRow2;
        protected global::System.Web.UI.WebControls.Button btnDownloadExcelReportAllProducts;
        protected global::System.Web.UI.WebControls.Button btnDownloadExcelReportAllLiveProducts;
        protected global::System.Web.UI.WebControls.Literal ltlSuccessUpload;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TemplateDownloadHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTable TemplateDownload;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow DownloadExcelRow3;
        protected global::System.Web.UI.WebControls.RadioButtonList productStatusGroup;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow DownloadExcelRow4;
        protected global::System.Web.UI.WebControls.CheckBox downloadSimplified;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow DownloadExcelRow5;
        protected global::System.Web.UI.WebControls.Button btnDownloadExcel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl uploadTab;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell UploadExcelRow;
        protected global::System.Web.UI.WebControls.FileUpload fuProductExcel;
        protected global::System.Web.UI.WebControls.Button btnUploadExcel;
        protected global::System.Web.UI.WebControls.Button btnCancelProduct;
    }
}
