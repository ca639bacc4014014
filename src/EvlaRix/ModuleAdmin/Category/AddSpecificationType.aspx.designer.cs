namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddSpecificationType
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecType;

        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rvSortOrder0;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator rvIntSortOrder0;

        protected global::System.Web.UI.WebControls.CheckBox chkEnableSpecificationType;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInMatrix;

        protected global::System.Web.UI.WebControls.TextBox txtSpecificationLength;

        protected global::System.Web.UI.WebControls.CompareValidator cvSpecificationLength;

        protected global::System.Web.UI.WebControls.TextBox txtDisplayName;

        protected global::System.Web.UI.WebControls.TextBox columnWidth;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator columnWidthValidator;

        protected global::System.Web.UI.WebControls.CheckBox chkShowInHorizontalMatrix;

        protected global::System.Web.UI.WebControls.Literal ltlMessage;
    }
}
