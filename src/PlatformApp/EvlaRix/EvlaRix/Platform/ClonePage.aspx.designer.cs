namespace EvlaRix.Platform
{
    public partial class ClonePage
    {
        protected global::System.Web.UI.WebControls.TextBox pageNameTextBox;

        protected global::System.Web.UI.WebControls.TextBox pageTitleTextBox;
    }
}
