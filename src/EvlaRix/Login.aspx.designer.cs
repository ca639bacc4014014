namespace EvlaRix
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlImage Img1;

        protected global::System.Web.UI.WebControls.Login lgnLogin;

        protected global::System.Web.UI.HtmlControls.HtmlForm tfa;

        protected global::System.Web.UI.HtmlControls.HtmlImage Img2;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.TextBox tfaCode;

        protected global::System.Web.UI.WebControls.Label lblTfaError;

        protected global::System.Web.UI.WebControls.CheckBox cbxRememberMe;

        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit Submit1;

        protected global::System.Web.UI.WebControls.HyperLink lnkCancel;
    }
}
