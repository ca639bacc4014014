namespace EvlaRix.ModuleAdmin.Product
{
    public partial class SponsoredBulkUpdate
    {
        protected global::System.Web.UI.WebControls.DropDownList defaultStartDate;

        protected global::System.Web.UI.WebControls.TextBox otherStartDate;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqStartDate;

        protected global::System.Web.UI.WebControls.DropDownList defaultEndDate;

        protected global::System.Web.UI.WebControls.TextBox otherEndDate;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqDefaultEndDate;

        protected global::System.Web.UI.WebControls.DropDownList defaultFeaturedStatus;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqDefaultFeaturedStatus;

        protected global::System.Web.UI.WebControls.TextBox defaultSearchRank;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqSearchRank;

        protected global::System.Web.UI.WebControls.DropDownList uploadType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqUploadType;

        protected global::System.Web.UI.WebControls.FileUpload productExcelUpload;

        protected global::System.Web.UI.WebControls.Button btnProcessExcel;

        protected global::System.Web.UI.WebControls.Button btnCancelProduct;

        protected global::System.Web.UI.WebControls.HiddenField hdnSourceFileName;

        protected global::System.Web.UI.WebControls.GridView summaryGrid;

        protected global::System.Web.UI.WebControls.Label confirmSaveMessage;

        protected global::System.Web.UI.WebControls.Button confirmToProduction;

        protected global::System.Web.UI.WebControls.Button rejectToProduction;

        protected global::System.Web.UI.WebControls.Label saveMessage;

        protected global::System.Web.UI.WebControls.Button downloadExcel;
    }
}
