namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class EditIPGroup
    {
        protected global::System.Web.UI.WebControls.Literal ltlIpGroupName;
        protected global::System.Web.UI.WebControls.TextBox txtIpGroupName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvGroupName;
        protected global::System.Web.UI.WebControls.Literal ltlDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Label lblEnableIpGroup;
        protected global::System.Web.UI.WebControls.CheckBox chkIpGroupEnabled;
        protected global::System.Web.UI.WebControls.Label lblSelectRule;
        protected global::System.Web.UI.WebControls.DropDownList ddlThratProviderSelect;
        protected global::System.Web.UI.WebControls.HiddenField hdnThreatProviderSelect;
        protected global::System.Web.UI.WebControls.Label lblThreatScore;
        protected global::System.Web.UI.WebControls.TextBox txtThreatScore;
        protected global::System.Web.UI.WebControls.CompareValidator cvTreatScore;
        protected global::System.Web.UI.WebControls.HiddenField hdnThreatScore;
        protected global::System.Web.UI.WebControls.Label lblVisitorType;
        protected global::System.Web.UI.WebControls.TextBox txtVisitorType;
        protected global::System.Web.UI.WebControls.CompareValidator cvVisitorType;
        protected global::System.Web.UI.WebControls.HiddenField hdnVisitorType;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
