namespace EvlaRix.ModuleAdmin.Content
{
    public partial class AssociateContentToContent
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlAssociatedContentType;

        protected global::System.Web.UI.WebControls.TextBox txtAssociatedContentId;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAssociateVendor;

        protected global::System.Web.UI.WebControls.CheckBox chkAssociateVendors;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAssociateProductCategories;

        protected global::System.Web.UI.WebControls.CheckBox ProductCategories;

        protected global::System.Web.UI.WebControls.HiddenField sortOrderHdn;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTwoWayAssociation;

        protected global::System.Web.UI.WebControls.CheckBox chkTwoWayAssociation;

        protected global::System.Web.UI.WebControls.Button btnAssociate;

        protected global::System.Web.UI.WebControls.GridView gvContentAssociation;

        protected Pager pgrContentToContent;

        protected global::System.Web.UI.WebControls.Label lblInformation;
    }
}
