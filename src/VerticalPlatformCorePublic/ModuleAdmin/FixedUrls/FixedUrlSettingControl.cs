/*
 * Provides a dialog that edits the per-site settings of one fixed URL. Settings are stored as rows
 * holding a string key and a string value. Each of the ten keys is paired with an input control
 * and a hidden field. On the first request, the current site's rows are copied into the controls,
 * and each row's Id goes into its hidden field. OnSave runs Validate, then builds one setting per
 * key from the controls, reusing the stored Id where one was loaded. It passes all ten to
 * SaveFixedUrlSettings in one call. Check boxes travel as the strings "True" and "False".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.FixedUrls
{
    public class FixedUrlSettingControl : DialogBase
    {
        #region Fields (28)
        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();
        /// <summary>
        /// Set from "fuid" on every request. While it is 0, nothing is loaded or saved.
        /// </summary>
        private int _fixedUrlId;
        /// <summary>
        /// Each hidden field holds the Id of the stored setting row behind its paired control. It
        /// stays empty when the current site has no row for that key.
        /// </summary>
        protected HiddenField hdnBehindLead;
        protected CheckBox chkBehindLead;
        protected HtmlGenericControl dvRegistrationNotRequired;
        protected HiddenField hdnRegistrationNotRequired;
        protected CheckBox chkRegistrationNotRequired;
        protected TextBox txtCategoryId;
        protected CustomValidator cvCategoryId;
        protected HiddenField hdnCategoryId;
        protected TextBox txtProductId;
        protected CustomValidator cvProductId;
        protected HiddenField hdnProductId;
        protected DropDownList ddlLeadType;
        protected CustomValidator cvLeadType;
        protected HiddenField hdnLeadType;
        protected CheckBox chkBehindLogin;
        protected HiddenField hdnBehindLogin;
        protected TextBox loginPopupLoadTimeout;
        protected HiddenField loginPopupLoadTimeoutHidden;
        protected TextBox txtPassword;
        protected HiddenField hdnPassword;
        protected CustomValidator cvPassword;
        protected HiddenField enableUrlRedirectHidden;
        protected CheckBox enableUrlRedirect;
        protected TextBox redirectUrl;
        protected CustomValidator redirectUrlCustomValidator;
        protected HiddenField redirectUrlHidden;

        #endregion Fields
        #region Properties (1)

        public override string Title
        {
            get
            {
                return "Edit Fixed URL Settings";
            }
        }

        #endregion Properties
        #region Methods (11)

        // Protected methods (1) 

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!string.IsNullOrEmpty(Request.QueryString["fuid"]))
            {
                _fixedUrlId = int.Parse(Request.QueryString["fuid"], CultureInfo.InvariantCulture);
                FixedUrl fixedUrl = _fixedUrlService.GetFixedUrl(_fixedUrlId);
                // Only fixed URLs of content type Web may have the behind-login box changed. For
                // every other type the box is disabled.
                if (fixedUrl.ContentType != ContentType.Web)
                {
                    chkBehindLogin.Enabled = false;
                }
            }
            if (!IsPostBack)
            {
                // Lead types are bound before the settings are loaded, so the stored lead type id
                // can be selected among the bound items.
                LoadLeadTypes();
                LoadFixedUrlSettingData();
            }
        }

        // Private methods (8) 

        private void LoadLeadTypes()
        {
            LeadService leadService = ServiceFactory.CreateService<LeadService>();
            // Only Lead actions of the current admin site are listed. Because the item value is
            // the action Id, the BehindLeadLeadTypeId setting stores that Id as text.
            ActionCollection actions = leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.Lead);
            ddlLeadType.DataTextField = "Title";
            ddlLeadType.DataValueField = "Id";
            ddlLeadType.DataSource = actions;
            ddlLeadType.DataBind();
        }

        private void LoadFixedUrlSettingData()
        {
            if (_fixedUrlId > 0)
            {
                FixedUrlSettingCollection settings = _fixedUrlService.GetFixedUrlSettings(_fixedUrlId);

                // Rows are filtered to the current admin site, so each site keeps its own values
                // for the same fixed URL.
                var currentSiteSettings = settings.Where(f => f.SiteId == AdminContext.Current.Site.Id);
                foreach (FixedUrlSetting setting in currentSiteSettings)
                {
                    // Keys not listed here are ignored. The key strings must match those used in
                    // OnSave exactly. If two rows share a key, the later one overwrites the
                    // controls.
                    switch (setting.FixedUrlSettingKey)
                    {
                        case "BehindLead":
                            ShowCheckBoxSetting(setting, chkBehindLead, hdnBehindLead);
                            // The registration option is made visible only from the stored value
                            // "True". This method never hides it.
                            if (setting.FixedUrlSettingValue == "True")
                            {
                                dvRegistrationNotRequired.Visible = true;
                            }
                            break;
                        case "BehindLeadCategoryId":
                            ShowTextBoxSetting(setting, txtCategoryId, hdnCategoryId);
                            break;
                        case "BehindLeadProductId":
                            ShowTextBoxSetting(setting, txtProductId, hdnProductId);
                            break;
                        case "BehindLeadLeadTypeId":
                            ShowDropDownListSetting(setting, ddlLeadType, hdnLeadType);
                            break;
                        case "BehindLogin":
                            ShowCheckBoxSetting(setting, chkBehindLogin, hdnBehindLogin);
                            break;
                        case "Password":
                            ShowTextBoxSetting(setting, txtPassword, hdnPassword);
                            break;
                        case "RegisterNotRequiredToLeadSubmit":
                            ShowCheckBoxSetting(setting, chkRegistrationNotRequired, hdnRegistrationNotRequired);
                            break;
                        case "RedirectEnabled":
                            ShowCheckBoxSetting(setting, enableUrlRedirect, enableUrlRedirectHidden);
                            break;
                        case "RedirectUrl":
                            ShowTextBoxSetting(setting, redirectUrl, redirectUrlHidden);
                            break;
                        case "LoginPopupLoadTimeout":
                            ShowTextBoxSetting(setting, loginPopupLoadTimeout, loginPopupLoadTimeoutHidden);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the stored text as it is and remembers the row Id, so a later save updates the
        /// same row.
        /// </summary>
        private void ShowTextBoxSetting(FixedUrlSetting setting, TextBox txtControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            txtControl.Text = setting.FixedUrlSettingValue;
        }

        private void ShowDropDownListSetting(FixedUrlSetting setting, DropDownList ddlControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            ddlControl.SelectedValue = setting.FixedUrlSettingValue;
        }

        private void ShowCheckBoxSetting(FixedUrlSetting setting, CheckBox chkControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            // The comparison is exact and case-sensitive. Only "True" checks the box, while
            // "true", "False" or an empty value leave it unchecked.
            if (setting.FixedUrlSettingValue == "True")
            {
                chkControl.Checked = true;
            }
            else
            {
                chkControl.Checked = false;
            }
        }

        /// <summary>
        /// The Get methods reverse the Show methods. Each builds a new setting for the current site
        /// from a control, carrying over the row Id held in the hidden field.
        /// </summary>
        private FixedUrlSetting GetCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl)
        {
            FixedUrlSetting setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlId;
            // An empty hidden field means no row was loaded for this key, so Id keeps its initial
            // value for a new entity.
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            setting.FixedUrlSettingKey = settingKey;
            if (chkControl.Checked)
            {
                setting.FixedUrlSettingValue = "True";
            }
            else
            {
                setting.FixedUrlSettingValue = "False";
            }
            setting.SiteId = AdminContext.Current.Site.Id;
            // Every saved setting is marked enabled. An unchecked box is saved as "False", not as
            // a disabled row.
            setting.Enabled = true;
            return setting;
        }

        private FixedUrlSetting GetTextBoxSetting(string settingKey, TextBox txtControl, HiddenField hdnControl)
        {
            FixedUrlSetting setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlId;
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            setting.FixedUrlSettingKey = settingKey;
            // Text is trimmed, so " 15 " is saved as "15". An empty box is still saved, with an
            // empty value.
            setting.FixedUrlSettingValue = txtControl.Text.Trim();
            setting.SiteId = AdminContext.Current.Site.Id;
            setting.Enabled = true;
            return setting;
        }

        private FixedUrlSetting GetDropDownListSetting(string settingKey, DropDownList ddlControl, HiddenField hdnControl)
        {
            FixedUrlSetting setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlId;
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            setting.FixedUrlSettingKey = settingKey;
            // Holds the action Id bound by LoadLeadTypes. It is empty when the list has no items.
            setting.FixedUrlSettingValue = ddlControl.SelectedValue;
            setting.SiteId = AdminContext.Current.Site.Id;
            setting.Enabled = true;
            return setting;
        }

        // Public methods (2) 

        public override void OnSave()
        {
            // Validate reports its own errors through OnDialogEvent, so on failure OnSave simply
            // stops.
            if (Validate())
            {
                if (_fixedUrlId > 0)
                {
                    // All ten keys are sent on every save, including unchecked boxes and empty
                    // fields.
                    FixedUrlSettingCollection fixedUrlSettings = new FixedUrlSettingCollection();
                    fixedUrlSettings.Add(GetCheckBoxSetting("BehindLead", chkBehindLead, hdnBehindLead));
                    fixedUrlSettings.Add(GetTextBoxSetting("BehindLeadCategoryId", txtCategoryId, hdnCategoryId));
                    fixedUrlSettings.Add(GetTextBoxSetting("BehindLeadProductId", txtProductId, hdnProductId));
                    fixedUrlSettings.Add(GetDropDownListSetting("BehindLeadLeadTypeId", ddlLeadType, hdnLeadType));
                    fixedUrlSettings.Add(GetCheckBoxSetting("BehindLogin", chkBehindLogin, hdnBehindLogin));
                    fixedUrlSettings.Add(GetTextBoxSetting("Password", txtPassword, hdnPassword));
                    fixedUrlSettings.Add(GetCheckBoxSetting("RegisterNotRequiredToLeadSubmit", chkRegistrationNotRequired, hdnRegistrationNotRequired));
                    fixedUrlSettings.Add(GetCheckBoxSetting("RedirectEnabled", enableUrlRedirect, enableUrlRedirectHidden));
                    fixedUrlSettings.Add(GetTextBoxSetting("RedirectUrl", redirectUrl, redirectUrlHidden));
                    fixedUrlSettings.Add(GetTextBoxSetting("LoginPopupLoadTimeout", loginPopupLoadTimeout, loginPopupLoadTimeoutHidden));

                    try
                    {
                        _fixedUrlService.SaveFixedUrlSettings(fixedUrlSettings);
                        OnDialogEvent(this, DialogEventResult.OK, "Fixed url settings saved.", true);
                    }
                    catch (DataException)
                    {
                        OnDialogEvent(this, DialogEventResult.Error, "Fixed url settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Collects every problem into one message, so the user sees all of them at once. Example:
        /// with behind-lead checked, an empty category id and product "x", the message is "Please
        /// enter category id. Please enter a valid product. ", plus the lead type message if
        /// nothing is selected.
        /// </summary>
        public override bool Validate()
        {
            bool valid = true;
            StringBuilder sb = new StringBuilder();
            // Category, product and lead type are required only when behind-lead is checked.
            // Otherwise their contents are not checked.
            if (chkBehindLead.Checked)
            {
                // No trim is done here. A blank like "  " passes this check and then fails
                // TryParse, so it is reported as invalid.
                if (string.IsNullOrEmpty(txtCategoryId.Text))
                {
                    sb.Append("Please enter category id. ");
                }
                else
                {
                    int categoryId;
                    if (!int.TryParse(txtCategoryId.Text, out categoryId))
                    {
                        sb.Append("Please enter a valid category. ");
                    }
                }

                if (string.IsNullOrEmpty(txtProductId.Text))
                {
                    sb.Append("Please enter product id. ");
                }
                else
                {
                    int productId;
                    if (!int.TryParse(txtProductId.Text, out productId))
                    {
                        sb.Append("Please enter a valid product. ");
                    }
                }

                if (string.IsNullOrEmpty(ddlLeadType.SelectedValue))
                {
                    sb.Append("Please select lead type. ");
                }
            }

            if (chkBehindLogin.Checked)
            {
                int timeout;
                // The timeout is optional: an empty box is accepted, and it is checked only when
                // behind-login is on.
                if (!string.IsNullOrEmpty(loginPopupLoadTimeout.Text) && !int.TryParse(loginPopupLoadTimeout.Text, out timeout))
                {
                    sb.Append("Invalid timeout value provided. ");
                }
            }

            // Any appended text means at least one check failed.
            if (sb.Length > 0)
            {
                OnDialogEvent(this, DialogEventResult.Error, sb.ToString());
                valid = false;
            }

            return valid;
        }

        #endregion Methods
    }
}
