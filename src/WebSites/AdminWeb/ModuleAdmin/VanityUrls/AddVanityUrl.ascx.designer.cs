namespace EvlaRix.ModuleAdmin.VanityUrls
{
    public partial class AddVanityUrl
    {
        protected global::System.Web.UI.WebControls.Literal ltlShortUrl;
        protected global::System.Web.UI.WebControls.TextBox txtShortUrl;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvShortUrl;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Literal ltlRedirectUrl;
        protected global::System.Web.UI.WebControls.TextBox txtRedirectUrl;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRedirectUrl;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revRedirectUrl;
        protected global::System.Web.UI.WebControls.Label lblEnable;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        protected global::System.Web.UI.WebControls.HiddenField hdnVanityUrlId;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
