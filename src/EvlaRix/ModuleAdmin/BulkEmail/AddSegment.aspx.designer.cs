namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddSegment
    {
        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revSegmentName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;

        protected global::System.Web.UI.WebControls.DropDownList ddlSegmentTypes;

        protected global::System.Web.UI.WebControls.CheckBox chkCappedApplicable;
    }
}
