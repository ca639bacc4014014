namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditParentProductSpecifications
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecificationType;

        protected global::System.Web.UI.WebControls.DropDownList ddlSpecification;

        protected global::System.Web.UI.WebControls.CheckBox chkNewSpecification;

        protected global::System.Web.UI.WebControls.TextBox txtSpecification;
    }
}
