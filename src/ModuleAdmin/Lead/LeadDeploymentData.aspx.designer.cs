namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadDeploymentData
    {
        protected global::System.Web.UI.WebControls.TextBox txtFromName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFromName;
        protected global::System.Web.UI.WebControls.TextBox txtFromEmail;
        protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSubject;
        protected global::System.Web.UI.WebControls.TextBox txtBody;
        protected global::System.Web.UI.WebControls.TextBox txtSmtpServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSmtpServer;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.HiddenField hdnLeadDeployDataId;
    }
}
