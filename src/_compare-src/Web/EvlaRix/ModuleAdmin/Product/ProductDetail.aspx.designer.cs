namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductDetail
    {
        protected global::System.Web.UI.WebControls.Literal ltlProductIdText;

        protected global::System.Web.UI.WebControls.Literal ltlProductId;

        protected global::System.Web.UI.WebControls.TextBox txtProductName;

        protected global::System.Web.UI.WebControls.TextBox txtCatalogNumber;

        protected global::System.Web.UI.WebControls.DropDownList ddlProductType;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlProductRank;

        protected global::System.Web.UI.WebControls.DropDownList ddlDefaultProductRank;

        protected global::System.Web.UI.WebControls.TextBox txtSearchRank;

        protected global::System.Web.UI.WebControls.TextBox txtDefaultSearchRank;

        protected global::System.Web.UI.WebControls.TextBox txtBusinessValue;

        protected global::System.Web.UI.WebControls.CheckBox chkProductEnable;

        protected global::System.Web.UI.WebControls.CheckBox chkHidden;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInMatrix;

        protected global::System.Web.UI.WebControls.CheckBox chkShowDetailPage;

        protected global::System.Web.UI.WebControls.CheckBox chkIgnoreInRapid;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow fixedUrlRow;

        protected global::System.Web.UI.WebControls.TextBox txtFixedUrl;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow includeInSitemapRow;

        protected global::System.Web.UI.WebControls.CheckBox includeInSitemap;

        protected global::System.Web.UI.WebControls.CheckBox chkHasImage;

        protected global::System.Web.UI.WebControls.FileUpload fuImage;

        protected global::System.Web.UI.WebControls.CheckBox chkResizeImage;

        protected global::System.Web.UI.WebControls.Image imgProduct;

        protected global::System.Web.UI.WebControls.HiddenField hdnHasImage;

        protected global::System.Web.UI.WebControls.HiddenField hdnHasTemporaryImage;

        protected global::System.Web.UI.WebControls.HiddenField hdnTemporaryFileName;

        protected global::System.Web.UI.WebControls.HiddenField hdnGeneric;

        protected global::System.Web.UI.WebControls.Panel pnlProductArticles;
    }
}
