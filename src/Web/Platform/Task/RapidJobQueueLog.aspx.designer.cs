namespace EvlaRix.Platform.Task
{
    public partial class RapidJobQueueLog
    {
        protected global::System.Web.UI.WebControls.GridView jobQueueLog;
    }
}
