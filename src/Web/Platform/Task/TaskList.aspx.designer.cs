namespace EvlaRix.Platform.Task
{
	public partial class TaskList
	{
		protected global::System.Web.UI.ScriptManagerProxy smScript;
		protected global::System.Web.UI.WebControls.Label lblHeader;
		protected global::System.Web.UI.WebControls.DropDownList ddlSites;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSite;
		protected global::System.Web.UI.WebControls.DropDownList ddlTaskType;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTaskType;
		protected global::System.Web.UI.WebControls.DropDownList ddlTaskStatus;
		protected global::System.Web.UI.WebControls.TextBox txtTaskName;
		protected global::System.Web.UI.WebControls.Button btnApply;
		protected global::System.Web.UI.WebControls.Button btnReset;
		protected global::System.Web.UI.WebControls.HyperLink lnkAddTask;
		protected global::System.Web.UI.WebControls.Repeater rptTaskList;
		protected global::EvlaRix.ModuleAdmin.Pager PagerTaskList;
	}
}
