namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddCampaign
    {
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;
        protected global::System.Web.UI.WebControls.DropDownList ddlCampaignTypes;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCampaignTypes;
        protected global::System.Web.UI.WebControls.DropDownList ddlHtmlTemplate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvHtmlTemplate;
        protected global::System.Web.UI.WebControls.DropDownList ddlTextTemplate;
        protected global::System.Web.UI.WebControls.RadioButtonList rblPrivate;
        protected global::System.Web.UI.WebControls.TextBox txtVendorName;
        protected global::System.Web.UI.WebControls.HiddenField hdnVendorId;
        protected global::System.Web.UI.WebControls.TextBox txtFromName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFromName;
        protected global::System.Web.UI.WebControls.TextBox txtFromEmail;
        protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;
        protected global::System.Web.UI.WebControls.TextBox txtSubjectLine;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSubjectLine;
        protected global::System.Web.UI.WebControls.TextBox txtPreheaderText;
        protected global::System.Web.UI.WebControls.TextBox txtCampaignScheduledDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCampaignScheduledDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revCampaignScheduleDate;
        protected global::System.Web.UI.WebControls.TextBox txtCampaignDeployedDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl statusPanel;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.HiddenField hdnStatus;
        protected global::System.Web.UI.WebControls.TextBox txtProviderCampaignId;
        protected global::System.Web.UI.WebControls.CheckBox errorState;
        protected global::System.Web.UI.WebControls.TextBox txtRecipientCapped;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revRecipientCapped;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        protected global::System.Web.UI.WebControls.TextBox txtSpecialComments;
    }
}
