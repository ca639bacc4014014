namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class LeadFormSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkPaging;
        protected global::System.Web.UI.WebControls.HiddenField hdnPaging;
        protected global::System.Web.UI.WebControls.CheckBox chkUserRegister;
        protected global::System.Web.UI.WebControls.HiddenField hdnUserRegister;
        protected global::System.Web.UI.WebControls.TextBox txtRedirectUrl;
        protected global::System.Web.UI.WebControls.HiddenField hdnredirectUrl;
        protected global::System.Web.UI.WebControls.CheckBox chkSendMail;
        protected global::System.Web.UI.WebControls.HiddenField hdnSendMail;
        protected global::System.Web.UI.WebControls.TextBox txtDisplayImageProductCount;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayImageProductCount;
        protected global::System.Web.UI.WebControls.CompareValidator cvDisplayImageProductCount;
        protected global::System.Web.UI.WebControls.TextBox numberOfProductsToShowInitially;
        protected global::System.Web.UI.WebControls.HiddenField numberOfProductsToShowInitiallyHidden;
        protected global::System.Web.UI.WebControls.CompareValidator numberOfProductsToShowInitiallyValidator;
        protected global::System.Web.UI.WebControls.DropDownList contentTypeList;
        protected global::System.Web.UI.WebControls.HiddenField contentTypeHidden;
        protected global::System.Web.UI.WebControls.DropDownList leadTypeList;
        protected global::System.Web.UI.WebControls.HiddenField leadTypeHidden;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewslettersField;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewslettersOption;
        protected global::System.Web.UI.WebControls.HiddenField hdnNewslettersOption;
        protected global::System.Web.UI.WebControls.DropDownList ddlOptinsField;
        protected global::System.Web.UI.WebControls.DropDownList ddlOptinsOption;
        protected global::System.Web.UI.WebControls.HiddenField hdnOptinsOption;
        protected global::System.Web.UI.WebControls.TextBox txtDescriptionLength;
        protected global::System.Web.UI.WebControls.HiddenField hdnDescriptionLength;
        protected global::System.Web.UI.WebControls.CompareValidator cvDescriptionLength;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductDisplaySetting;
        protected global::System.Web.UI.WebControls.Button btnAddDisplaySettings;
        protected global::System.Web.UI.WebControls.ListBox lstProductDisplaySetting;
        protected global::System.Web.UI.WebControls.HiddenField hdnProductDisplaySetting;
        protected global::System.Web.UI.WebControls.Button btnMoveUp;
        protected global::System.Web.UI.WebControls.Button btnMoveDown;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.TextBox textValidationMessage;
        protected global::System.Web.UI.WebControls.HiddenField hiddenValidationMessage;
        protected global::System.Web.UI.WebControls.CheckBox modifyPageTitleCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField modifyPageTitleHidden;
    }
}
