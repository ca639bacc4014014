namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditProduct
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.LinkButton lbtnProductDetails;

        protected global::System.Web.UI.WebControls.LinkButton lbtnProductParameters;

        protected global::System.Web.UI.WebControls.LinkButton lbtnCategoryDetails;

        protected global::System.Web.UI.WebControls.LinkButton lbtnVendorDetails;

        protected global::System.Web.UI.WebControls.LinkButton lbtnProductSpecification;

        protected global::System.Web.UI.WebControls.LinkButton lbtnCategorySpecification;

        protected global::System.Web.UI.WebControls.LinkButton lbtnModelDetail;

        protected global::System.Web.UI.WebControls.LinkButton lbtnRelatedProductDetail;

        protected global::System.Web.UI.WebControls.LinkButton lbtnContentAssociation;

        protected global::System.Web.UI.WebControls.LinkButton lbtnLocations;

        protected global::System.Web.UI.WebControls.LinkButton lbtnActionDetail;

        protected global::System.Web.UI.WebControls.LinkButton lbtnUrls;

        protected global::System.Web.UI.WebControls.LinkButton lbtnClickthroughDetail;

        protected global::System.Web.UI.WebControls.LinkButton lbtnSearchOptions;

        protected global::System.Web.UI.WebControls.LinkButton lbtnProductDisplayStatus;

        protected global::System.Web.UI.WebControls.LinkButton lbtnMetadata;

        protected global::System.Web.UI.WebControls.LinkButton leadActionLocationsLink;

        protected global::System.Web.UI.WebControls.PlaceHolder cphProductControl;

        protected global::System.Web.UI.WebControls.Button btnSaveProduct;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnDisableInvalidCategory;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
