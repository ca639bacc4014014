namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductTemplateCreation
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.FileUpload fuLoadPreExcel;

        protected global::System.Web.UI.WebControls.Button btnUploadFile;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.Label lblmandatoryFields;

        protected global::System.Web.UI.WebControls.Literal ltlCategory;

        protected global::System.Web.UI.WebControls.TextBox txtCategoryId;

        protected global::System.Web.UI.WebControls.Literal ltlSpecificationName;

        protected global::System.Web.UI.WebControls.TextBox txtSpecificationType;

        protected global::System.Web.UI.WebControls.HiddenField hdfSearchGroups;

        protected global::System.Web.UI.WebControls.HiddenField hdfActions;

        protected global::System.Web.UI.WebControls.HiddenField hdfCurrency;

        protected global::System.Web.UI.WebControls.HiddenField hdfSpecifications;

        protected global::System.Web.UI.HtmlControls.HtmlSelect lstSpecifications;

        protected global::System.Web.UI.HtmlControls.HtmlSelect lstSearchGroups;

        protected global::System.Web.UI.HtmlControls.HtmlSelect lstActions;

        protected global::System.Web.UI.HtmlControls.HtmlSelect lstCurrency;

        protected global::System.Web.UI.WebControls.Button btnDownloadFile;
    }
}
