namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class LoginRegisterSettings
    {
        protected global::System.Web.UI.WebControls.HiddenField hdnShowRegisterLink;
        protected global::System.Web.UI.WebControls.CheckBox chkShowRegisterLink;
        protected global::System.Web.UI.WebControls.HiddenField hdnPasswordReset;
        protected global::System.Web.UI.WebControls.CheckBox chkPasswordReset;
    }
}
