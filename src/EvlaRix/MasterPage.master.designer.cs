namespace EvlaRix
{
    public partial class MasterPage
    {
        protected global::System.Web.UI.WebControls.Literal ltlJavascripts;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scmScriptManager;

        protected global::System.Web.UI.WebControls.HyperLink siteLink;

        protected global::System.Web.UI.WebControls.LoginName LoginName1;

        protected global::System.Web.UI.WebControls.HyperLink ManageAccount;

        protected global::System.Web.UI.WebControls.LoginStatus LoginStatus1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl leftSidebar;

        protected global::System.Web.UI.WebControls.Menu mnuMain;

        protected global::System.Web.UI.WebControls.SiteMapDataSource SiteMapDataSource1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentPane;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divApplicationMessage;

        protected global::System.Web.UI.WebControls.Literal ltlMessages;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphContent;
    }
}
