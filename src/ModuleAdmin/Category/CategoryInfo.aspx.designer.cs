namespace EvlaRix.ModuleAdmin.Category
{
    public partial class CategoryInfo
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulMenu;
        protected global::System.Web.UI.WebControls.LinkButton lbtnCategory;
        protected global::System.Web.UI.WebControls.LinkButton lbtnFixedUrl;
        protected global::System.Web.UI.WebControls.LinkButton lbtnMetadata;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSpecification;
        protected global::System.Web.UI.WebControls.LinkButton lbtnParameter;
        protected global::System.Web.UI.WebControls.LinkButton lbtnAssociation;
        protected global::System.Web.UI.WebControls.LinkButton searchOptionsButton;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSearchGroup;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSearchAspect;
        protected global::System.Web.UI.WebControls.LinkButton lbtnGuidedBrowse;
        protected global::System.Web.UI.WebControls.LinkButton lbtnFixedGuidedBrowse;
        protected global::System.Web.UI.WebControls.LinkButton lbtnProductCompletenessFactor;
        protected global::System.Web.UI.WebControls.LinkButton lbtnUrl;
        protected global::System.Web.UI.WebControls.LinkButton lbtnCategoryRelationship;
        protected global::System.Web.UI.WebControls.PlaceHolder phCategory;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
