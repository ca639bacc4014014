namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class EditUserAgent
    {
        protected global::System.Web.UI.WebControls.Literal ltlUserAgentName;
        protected global::System.Web.UI.WebControls.TextBox txtUserAgentName;
        protected global::System.Web.UI.WebControls.CheckBox emptyAgentCheckBox;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserAgentName;
        protected global::System.Web.UI.WebControls.Literal ltlDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Literal ltlBlocked;
        protected global::System.Web.UI.WebControls.CheckBox chkBlocked;
        protected global::System.Web.UI.WebControls.Literal ltlFullNameMatch;
        protected global::System.Web.UI.WebControls.CheckBox chkFullNameMatch;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
