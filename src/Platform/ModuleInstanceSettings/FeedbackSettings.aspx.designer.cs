namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class FeedbackSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.HiddenField hdnEmail;
        protected global::System.Web.UI.WebControls.TextBox txtThankMessage;
        protected global::System.Web.UI.WebControls.HiddenField hdnThankMessage;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.HiddenField hdnMessage;
        protected global::System.Web.UI.WebControls.CheckBox requestAccessCodeCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField requestAccessCodeHiddenField;
    }
}
