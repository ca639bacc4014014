namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class Vendors
    {
        protected global::System.Web.UI.WebControls.Label lblSpecificationTypeName;

        protected global::System.Web.UI.WebControls.DropDownList ddlSpecificationType;

        protected global::System.Web.UI.WebControls.CustomValidator cvSpecType;

        protected global::System.Web.UI.WebControls.Label lblSpecification;

        protected global::System.Web.UI.WebControls.TextBox txtSpecification;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rvSpecification;

        protected global::System.Web.UI.WebControls.Literal ltlDisplayOptions;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInVerticalMatrix;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInServiceDetail;

        protected global::System.Web.UI.WebControls.CheckBox showInVendorDetail;

        protected global::System.Web.UI.WebControls.HiddenField hdnEditSpecificationId;

        protected global::System.Web.UI.WebControls.HiddenField hdnEditSpecificationTypeId;
    }
}
