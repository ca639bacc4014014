namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductParameterDetail
    {
        protected global::System.Web.UI.WebControls.Literal ltlShowImage;
        protected MatrixElementDisplaySelector medsImage;
        protected global::System.Web.UI.WebControls.Literal ltlShowPrice;
        protected MatrixElementDisplaySelector medsPrice;
        protected global::System.Web.UI.WebControls.Label lblShowRequestInformationLink;
        protected MatrixElementDisplaySelector medsRequestInformationLink;
        protected MatrixElementDisplaySelector medsDisableActionProduct;
        protected MatrixElementDisplaySelector medsPermanantlyDisabledProduct;
        protected global::System.Web.UI.WebControls.TextBox startDate;
        protected global::System.Web.UI.WebControls.TextBox endDate;
        protected global::System.Web.UI.WebControls.TextBox disabledDate;
    }
}
