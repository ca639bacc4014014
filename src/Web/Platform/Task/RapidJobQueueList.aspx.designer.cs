namespace EvlaRix.Platform.Task
{
    public partial class RapidJobQueueList
    {
        protected global::System.Web.UI.WebControls.TextBox vendorName;

        protected global::System.Web.UI.WebControls.TextBox vendorId;

        protected global::System.Web.UI.WebControls.DropDownList actionList;

        protected global::System.Web.UI.WebControls.Button filter;

        protected global::System.Web.UI.WebControls.Button reset;

        protected global::System.Web.UI.WebControls.Button refresh;

        protected global::System.Web.UI.WebControls.GridView jobQueueList;

        protected global::EvlaRix.ModuleAdmin.Pager queueListPager;
    }
}
