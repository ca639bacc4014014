/*
 * Runs an admin dialog that creates or edits a bulk email campaign type for the current site.
 * OnLoad reads the campaign type id from the "cmptypeid" query value, and on the first request
 * fills the provider and bulk email type lists, then loads any existing record. Choosing a bulk
 * email type, or passing one as "bemtid", copies that type's defaults into the form. Saving builds
 * a new CampaignType from the controls, creates or renames the matching field options, and stores
 * it through BulkEmailService. Save and Continue then redirects to the next workflow step.
 */
using System;
using System.Web;
using System.Text;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class AddCampaignType : DialogBase
    {
        /// <summary>
        /// Created once per page instance and shared by every load, lookup and save call below.
        /// </summary>
        BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Zero means a new campaign type is being added and any positive value means edit; it is
        /// set in OnLoad and drives the title, buttons, caption and CSS class.
        /// </summary>
        private int _campaignTypeId = 0;

        protected DropDownList ddlBulkEmailType;
        protected RequiredFieldValidator rfvBulkEmailType;
        protected TextBox txtCampaignType;
        protected RequiredFieldValidator revEmailPerUser;
        protected HiddenField hdnCampaignTypeName;
        protected DropDownList ddlEmailProvider;
        protected TextBox txtFromName;
        protected RequiredFieldValidator rfvFromName;
        protected TextBox txtFromEmail;
        protected CustomValidator emailAddressValidator;
        protected TextBox txtSubjectLine;
        protected RequiredFieldValidator rfvSubjectLine;
        protected TextBox txtPreheaderText;
        protected TextBox txtEmailPerUser;

        protected CompareValidator cvEmailPerUser;
        protected CheckBox chkSiteContentDriven;
        protected CheckBox chkUniquePerUser;
        protected CheckBox chkRecurring;
        protected CheckBox chkVendorSpecific;
        protected CheckBox chkEnabledRecipientCapped;
        protected CheckBox chkEnable;
        protected HiddenField hdnScheduleId;

        public override string Title
        {
            get
            {
                // Depends on _campaignTypeId, which is only set in OnLoad, so before that it
                // reports "Add Campaign Type". When the id is set but the record is missing, the
                // title falls back to the plain edit text.
                if (_campaignTypeId > 0)
                {
                    CampaignType campaignType = _bulkEmailService.GetCampaignType(_campaignTypeId);
                    if (campaignType != null)
                    {
                        return "Edit Campaign Type - " + campaignType.Name;
                    }

                    return "Edit Campaign Type";
                }

                return "Add Campaign Type";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string campaignTypeIdGet = this.Request.QueryString["cmptypeid"];
            int campaignTypeIdValue = 0;
            if (!String.IsNullOrEmpty(campaignTypeIdGet) && int.TryParse(campaignTypeIdGet, out campaignTypeIdValue))
            {
                _campaignTypeId = campaignTypeIdValue;
            }

            // Only a new campaign type posts back on selection, so
            // ddlBulkEmailType_SelectedIndexChanged can prefill defaults; in edit mode
            // DisplayCampaignType also disables the list.
            if (_campaignTypeId == 0)
            {
                ddlBulkEmailType.AutoPostBack = true;
            }
            else
            {
                ddlBulkEmailType.AutoPostBack = false;
            }

            // Lists and values are filled only on the first request, so posted-back user input is
            // not overwritten by stored data.
            if (!Page.IsPostBack)
            {
                this.LoadEmailProviders();
                this.LoadBulkEmailTypes();
                if (_campaignTypeId > 0)
                {
                    this.DisplayCampaignType();
                }

                // The "bemtid" value is applied after DisplayCampaignType, so when both ids are
                // given, the bulk email type's defaults replace the matching loaded values.
                string bulkEmailTypeIdGet = this.Request.QueryString["bemtid"];
                int intBulkEmailTypeIdGet = 0;
                int bulkEmailTypeIdValue = 0;
                if (!String.IsNullOrEmpty(bulkEmailTypeIdGet) && int.TryParse(bulkEmailTypeIdGet, out bulkEmailTypeIdValue))
                {
                    intBulkEmailTypeIdGet = bulkEmailTypeIdValue;
                    ddlBulkEmailType.SelectedValue = intBulkEmailTypeIdGet.ToString(CultureInfo.InvariantCulture);
                    this.LoadBulkEmailTypeInformation(intBulkEmailTypeIdGet);
                }
            }
        }

        /// <summary>
        /// Adds a single item built from EmailProvider.Invalid; SaveCampaignType parses the
        /// selected value back to the enum, so every item value must be an integer string.
        /// </summary>
        private void LoadEmailProviders()
        {
            ddlEmailProvider.Items.Add(new ListItem(EnumHelper.GetEmailProviderName(EmailProvider.Invalid), ((int)EmailProvider.Invalid).ToString(CultureInfo.InvariantCulture)));
        }

        private void DisplayCampaignType()
        {
            CampaignType campaignType = _bulkEmailService.GetCampaignType(_campaignTypeId);
            if (campaignType != null)
            {
                txtCampaignType.Text = campaignType.Name;
                // Keeps the name as loaded in a hidden field that survives postbacks, so
                // AddCampaignTypeAsOption can find the field option still holding the old name
                // after a rename.
                hdnCampaignTypeName.Value = campaignType.Name;
                if (campaignType.EmailsPerUser != null)
                {
                    txtEmailPerUser.Text = campaignType.EmailsPerUser.ToString();
                }
                ddlEmailProvider.SelectedValue = ((int)campaignType.EmailProvider).ToString(CultureInfo.InvariantCulture);
                ddlBulkEmailType.SelectedValue = campaignType.BulkEmailTypeId.ToString(CultureInfo.InvariantCulture);
                // The bulk email type cannot be changed once a campaign type exists.
                ddlBulkEmailType.Enabled = false;
                txtFromName.Text = campaignType.FromName;
                txtFromEmail.Text = campaignType.FromEmail;
                txtSubjectLine.Text = campaignType.EmailSubject;
                chkSiteContentDriven.Checked = campaignType.SiteContentDriven;
                chkUniquePerUser.Checked = campaignType.UniquePerUser;
                chkRecurring.Checked = campaignType.Recurring;
                chkEnable.Checked = campaignType.Enabled;
                chkVendorSpecific.Checked = campaignType.VendorSpecific;
                chkEnabledRecipientCapped.Checked = campaignType.RecipientsCappedEnabled;
                // A null ScheduleId leaves the hidden field empty, and SaveCampaignType then
                // treats it as no schedule.
                if (campaignType.ScheduleId != null)
                {
                    hdnScheduleId.Value = campaignType.ScheduleId.Value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public override void OnSave()
        {
            CampaignType campaignType = this.SaveCampaignType();
            string message = "Campaign type '" + campaignType.Name + "' saved.";
            OnDialogEvent(this, DialogEventResult.Saved, message, true);
        }

        /// <summary>
        /// Collects every failure into one message instead of stopping at the first. Emails per
        /// User may be blank; otherwise it must parse as a non-negative integer, e.g. "5" passes,
        /// while "-1" and "abc" both fail.
        /// </summary>
        public override bool Validate()
        {
            bool result = true;
            StringBuilder messages = new StringBuilder();

            int emailsPerUser = 0;
            if (String.IsNullOrEmpty(txtCampaignType.Text.Trim()))
            {

                messages.Append("Please enter campaign type. ");
                result = false;
            }
            if (!String.IsNullOrEmpty(txtEmailPerUser.Text.Trim()) && (!int.TryParse(txtEmailPerUser.Text.Trim(), out emailsPerUser) || emailsPerUser < 0))
            {
                messages.Append("Please enter a number for Emails per User. ");
                result = false;
            }
            if (String.IsNullOrEmpty(ddlBulkEmailType.SelectedValue))
            {
                messages.Append("Please select a bulk email type.");
                result = false;
            }
            if (result == false)
            {
                OnDialogEvent(this, DialogEventResult.Error, messages.ToString());
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh entity from the form instead of loading the stored one, so every saved
        /// property comes from the controls or the site context. An Id of 0 marks a new record.
        /// </summary>
        private CampaignType SaveCampaignType()
        {
            CampaignType campaignType = new CampaignType();
            campaignType.Id = _campaignTypeId;

            int bulkEmailTypeId = 0;
            // If the selection does not parse, the id stays 0.
            int.TryParse(ddlBulkEmailType.SelectedValue, out bulkEmailTypeId);
            campaignType.BulkEmailTypeId = bulkEmailTypeId;

            // A blank box leaves EmailsPerUser unset; text that fails to parse stores 0.
            if (!String.IsNullOrEmpty(txtEmailPerUser.Text.Trim()))
            {
                int emailsPerUser = 0;
                int.TryParse(txtEmailPerUser.Text.Trim(), out emailsPerUser);
                campaignType.EmailsPerUser = emailsPerUser;
            }

            // int.Parse throws if the selected value is not an integer string.
            campaignType.EmailProvider = (EmailProvider)(int.Parse(ddlEmailProvider.SelectedValue, CultureInfo.InvariantCulture));
            campaignType.Name = txtCampaignType.Text.Trim();
            campaignType.FromName = txtFromName.Text.Trim();
            campaignType.FromEmail = txtFromEmail.Text.Trim();
            campaignType.EmailSubject = txtSubjectLine.Text.Trim();
            campaignType.Recurring = chkRecurring.Checked;
            campaignType.SiteContentDriven = chkSiteContentDriven.Checked;
            campaignType.UniquePerUser = chkUniquePerUser.Checked;
            campaignType.VendorSpecific = chkVendorSpecific.Checked;
            campaignType.SiteId = AdminContext.Current.Site.Id;
            campaignType.Enabled = chkEnable.Checked;
            campaignType.RecipientsCappedEnabled = chkEnabledRecipientCapped.Checked;
            // A hidden value that is empty, unparsable or 0 leaves ScheduleId unset.
            int scheduleId = 0;
            int.TryParse(hdnScheduleId.Value, out scheduleId);
            if (scheduleId != 0)
            {
                campaignType.ScheduleId = scheduleId;
            }

            // Field options are updated before the campaign type itself is saved: a new type adds
            // an option, while an existing one renames the option that holds its old name.
            if (campaignType.Id == 0)
            {
                AddCampaignTypeAsOption(campaignType, false);
            }
            else
            {
                AddCampaignTypeAsOption(campaignType, true);
            }

            _bulkEmailService.SaveCampaignType(campaignType);

            return campaignType;
        }

        /// <summary>
        /// Works only on the bulk email type's fields flagged CampaignTypeRelated. For an existing
        /// type, each such field's first option whose value equals the name loaded into
        /// hdnCampaignTypeName is renamed to the new name; an empty hidden name matches nothing.
        /// For a new type, each such field gets one new enabled option with the campaign type's
        /// name, so two related fields yield two options.
        /// </summary>
        private void AddCampaignTypeAsOption(CampaignType campaignType, bool isExisting)
        {
            FieldService fieldService = ServiceFactory.CreateService<FieldService>();
            BulkEmailTypeFieldCollection fields = _bulkEmailService.GetBulkEmailTypeFields(campaignType.BulkEmailTypeId);
            if (isExisting)
            {
                foreach (VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bulkEmailField in fields)
                {
                    if (bulkEmailField.CampaignTypeRelated)
                    {
                        FieldOptionCollection options = fieldService.GetFieldOptions(bulkEmailField.FieldId);
                        foreach (FieldOption option in options)
                        {
                            if (!String.IsNullOrEmpty(hdnCampaignTypeName.Value) && option.FieldOptionValue == hdnCampaignTypeName.Value)
                            {
                                option.FieldOptionValue = campaignType.Name;
                                fieldService.SaveFieldOption(option);
                                // Only the first matching option per field is renamed.
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bulkEmailField in fields)
                {
                    if (bulkEmailField.CampaignTypeRelated)
                    {
                        FieldOption campaignTypeOption = new FieldOption();
                        campaignTypeOption.FieldId = bulkEmailField.FieldId;
                        campaignTypeOption.FieldOptionValue = campaignType.Name;
                        campaignTypeOption.Enabled = true;

                        fieldService.SaveFieldOption(campaignTypeOption);
                    }
                }
            }
        }

        /// <summary>
        /// List items show each type's Name and use its Id as the value, which SaveCampaignType and
        /// the change handler parse back to an int.
        /// </summary>
        private void LoadBulkEmailTypes()
        {
            BulkEmailTypeCollection bulkEmailTypes = _bulkEmailService.GetBulkEmailTypes(AdminContext.Current.Site.Id);

            ddlBulkEmailType.DataSource = bulkEmailTypes;
            ddlBulkEmailType.DataTextField = "Name";
            ddlBulkEmailType.DataValueField = "Id";
            ddlBulkEmailType.DataBind();
        }

        protected void ddlBulkEmailType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int bulkEmailTypeId = 0;
            int.TryParse(ddlBulkEmailType.SelectedValue, out bulkEmailTypeId);
            // Ignores an empty or non-numeric selection, which parses to 0.
            if (bulkEmailTypeId > 0)
            {
                this.LoadBulkEmailTypeInformation(bulkEmailTypeId);
            }
        }

        /// <summary>
        /// Overwrites only the values the bulk email type defines; name, sender, subject and enable
        /// flags are left as they are. An unknown id changes nothing.
        /// </summary>
        private void LoadBulkEmailTypeInformation(int bulkEmailTypeId)
        {
            BulkEmailType bulkEmailType = _bulkEmailService.GetBulkEmailType(bulkEmailTypeId);
            if (bulkEmailType != null)
            {
                ddlBulkEmailType.SelectedValue = bulkEmailType.Id.ToString(CultureInfo.InvariantCulture);
                txtEmailPerUser.Text = bulkEmailType.EmailsPerUser.ToString();
                ddlEmailProvider.SelectedValue = ((int)bulkEmailType.EmailProvider).ToString(CultureInfo.InvariantCulture);
                chkSiteContentDriven.Checked = bulkEmailType.SiteContentDriven;
                chkUniquePerUser.Checked = bulkEmailType.UniquePerUser;
                chkRecurring.Checked = bulkEmailType.Recurring;
                chkVendorSpecific.Checked = bulkEmailType.VendorSpecific;
            }
        }

        /// <summary>
        /// A new campaign type gets the Save and Continue button; editing uses the base dialog's
        /// buttons.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                if (_campaignTypeId == 0)
                {
                    return DialogButtons.SaveAndContinue;
                }

                return base.Buttons;
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                if (_campaignTypeId == 0)
                {
                    return "Save and Assign Templates";
                }

                return base.SaveAndContinueButtonCaption;
            }
        }

        /// <summary>
        /// The saved event is raised without the final true flag that OnSave passes, and then the
        /// dialog moves on to the next workflow step. The redirect carries the id read from the
        /// entity after the service save call, plus "n=1" when the campaign type is new. If the
        /// workflow gives no URL, the dialog is closed with a Cancelled result.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            CampaignType campaignType = this.SaveCampaignType();
            OnDialogEvent(this, DialogEventResult.Saved, "Campaign type '" + campaignType.Name + "' saved.");

            NameValueCollection qsParameters = new NameValueCollection();
            qsParameters.Add("cmptypeid", campaignType.Id.ToString(CultureInfo.InvariantCulture));
            if (_campaignTypeId == 0)
            {
                qsParameters.Add("n", "1");
            }

            string workFlowUrl = NavigationFlow.GetCampaignTypeWorkFlowUrl(PopupControl.CampaignType, qsParameters);
            if (!string.IsNullOrEmpty(workFlowUrl))
            {
                this.Response.Redirect(workFlowUrl);
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Cancelled, string.Empty, true);
            }
        }

        public override string DialogContainerCssClass
        {
            get
            {
                // Only the add flow uses the workflow container style.
                if (_campaignTypeId == 0)
                {
                    return "campaignTypeWorkFlow";
                }

                return base.DialogContainerCssClass;
            }
        }
    }
}
