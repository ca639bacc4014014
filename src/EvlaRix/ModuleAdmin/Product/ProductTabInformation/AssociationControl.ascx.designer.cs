namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AssociationControl
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlAssociatedContentType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvAssociatedContentType;

        protected global::System.Web.UI.WebControls.TextBox txtAssociatedContentId;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvAssociatedContentId;

        protected global::System.Web.UI.WebControls.TextBox sortOrderInput;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator sortOrderRequiredValidator;

        protected global::System.Web.UI.WebControls.Button btnAssociate;

        protected global::System.Web.UI.WebControls.GridView gvAssociation;
    }
}
