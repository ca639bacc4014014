namespace EvlaRix.Platform.Task
{
	public partial class AddEditTask
	{
		protected global::System.Web.UI.WebControls.DropDownList ddlTaskType;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTaskTypes;
		protected global::System.Web.UI.WebControls.TextBox txtName;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;
		protected global::System.Web.UI.WebControls.DropDownList ddlSites;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSiteId;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl liLastRuntime;
		protected global::System.Web.UI.WebControls.Label lblLastRuntime;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl liStatus;
		protected global::System.Web.UI.WebControls.Label lblStatus;
		protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
		protected global::System.Web.UI.WebControls.TextBox txtRecipientEmail;
		protected global::System.Web.UI.WebControls.DropDownList ddlTaskEmailNotificationSetting;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvNotificationSetting;
	}
}
