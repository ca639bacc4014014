namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ModelSpecification
    {
        protected global::System.Web.UI.WebControls.GridView gvModelSpecification;
        protected global::System.Web.UI.WebControls.Literal ltlSpecificationTypeLabel;
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecificationType;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSpecificationType;
        protected global::System.Web.UI.WebControls.Literal ltlSpecificationLabel;
        protected global::System.Web.UI.WebControls.TextBox txtSpecification;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSpecificationValue;
        protected global::System.Web.UI.WebControls.Literal ltlEnableSpecLable;
        protected global::System.Web.UI.WebControls.CheckBox chkSpecEnable;
        protected global::System.Web.UI.WebControls.Button btnAddSpecification;
        protected global::System.Web.UI.WebControls.HiddenField hdnSelectedSpecification;
    }
}
