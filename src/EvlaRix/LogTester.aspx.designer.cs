namespace EvlaRix
{
    public partial class LogTester
    {
        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Button btnLog;
    }
}
