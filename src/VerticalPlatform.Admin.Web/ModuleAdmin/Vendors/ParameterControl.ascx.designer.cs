namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ParameterControl
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowImage;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowPrice;
        protected global::System.Web.UI.WebControls.Literal ltlShowRequestInformationLink;
        protected global::System.Web.UI.WebControls.RadioButtonList rbdlShowRequestInformationLink;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblDisableAllAction;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowAddress;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowEmail;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowPhoneNumbers;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblShowWebsite;
        protected global::System.Web.UI.WebControls.RadioButtonList rbdlDisableFeaturedStatus;
        protected global::System.Web.UI.WebControls.RadioButtonList rbdDisableFeaturePlusStatus;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnlShowAskAQuestion;
        protected global::System.Web.UI.WebControls.CheckBox chkLeadsForIndividualProducts;
        protected global::System.Web.UI.WebControls.CheckBox chkInternationalContactFirst;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblEnablePrimaryLead;
        protected global::System.Web.UI.WebControls.RadioButtonList rdblSecondaryLeadButton;
        protected global::System.Web.UI.WebControls.CheckBox chkDisableOtherLeadFormSubmits;
        protected global::System.Web.UI.WebControls.CheckBox enableRealTimeVendorAPI;
        protected global::System.Web.UI.WebControls.CheckBox enableRealTimeLead;
        protected global::System.Web.UI.WebControls.TextBox leadUrl;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator leadUrlRequiredValidator;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revleadUrl;
        protected global::System.Web.UI.WebControls.TextBox trackScript;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator tackingScriptRequiredValidator;
        protected global::System.Web.UI.WebControls.TextBox leadReportPassword;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revLeadReportPassword;
    }
}
