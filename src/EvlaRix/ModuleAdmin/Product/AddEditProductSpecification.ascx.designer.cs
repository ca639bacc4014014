namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditProductSpecification
    {
        protected global::System.Web.UI.WebControls.Literal ltlSpecificationTypeLabel;

        protected global::System.Web.UI.WebControls.DropDownList ddlSpecificationType;

        protected global::System.Web.UI.WebControls.Literal ltlSpecificationLabel;

        protected global::System.Web.UI.WebControls.TextBox txtSpecification;

        protected global::System.Web.UI.WebControls.Literal ltlDisplayOptions;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInProductDetail;

        protected global::System.Web.UI.WebControls.Literal sortOrderLiteral;

        protected global::System.Web.UI.WebControls.TextBox sortOrderTextBox;

        protected global::System.Web.UI.WebControls.CompareValidator sortOrderNumberValidator;

        protected global::System.Web.UI.WebControls.Literal ltlEnableSpecLable;

        protected global::System.Web.UI.WebControls.CheckBox chkSpecEnable;
    }
}
