namespace EvlaRix.ModuleAdmin.Product
{
    public partial class UploadProductTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDownloadFile;

        protected global::System.Web.UI.WebControls.LinkButton lbtnDownloadExcel;

        protected global::System.Web.UI.WebControls.FileUpload fuLoadPreExcel;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button btnUploadFile;

        protected global::System.Web.UI.WebControls.DropDownList ddlManuSeller;
    }
}
