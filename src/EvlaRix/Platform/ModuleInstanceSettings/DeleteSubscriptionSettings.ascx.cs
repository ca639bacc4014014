/*
 * Lets an admin set which subscription types a delete-subscription module offers: newsletter,
 * opt-in and technology, each a display checkbox paired with a prerequisite field. The field
 * choices are the current site's custom user fields of checkbox type. On the first request the
 * three lists are bound, each gets a "-1" placeholder at the top, and the stored settings are
 * applied. OnSave first checks that every checkbox agrees with its field choice. Only when all
 * three pairs pass are the six settings added and base.OnSave called. Otherwise a single combined
 * error is shown through NotifyHelper and nothing is added.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Collections;
using System.Globalization;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class DeleteSubscriptionSettings : DialogSettingBase
    {
        #region Controls

        protected CheckBox chkDisplayNewsletter;
        protected HiddenField hdnDisplayNewsletter;
        protected DropDownList ddlNewsletterField;
        protected HiddenField hdnNewsletterOptionId;
        protected CheckBox chkDisplayOptin;
        protected HiddenField hdnDisplayOptin;
        protected DropDownList ddlOptinField;
        protected HiddenField hdnOptinFieldId;
        protected CheckBox chkDisplayTechnology;
        protected HiddenField hdnDisplayTechnology;
        protected DropDownList ddlTechnologyField;
        protected HiddenField hdnTechnologyFieldId;
        /// <summary>
        /// Created once for each instance of the control, as part of its construction.
        /// </summary>
        private readonly FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        #endregion Controls

        public override string Title
        {
            get
            {
                return "Delete Subscriptions";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only on the first request matters: rebinding on a postback would reset the
            // lists and throw away the selections the admin just posted.
            if (!IsPostBack)
            {
                // GetCustomUserFields is called once, but the Where filter is lazy, so each of the
                // three DataBind calls enumerates it again.
                var dropDownfieldList = _fieldService.GetCustomUserFields(AdminContext.Current.Site.Id).Where(f => f.FieldType == FieldType.CheckBox);

                ddlNewsletterField.DataSource = dropDownfieldList;
                ddlNewsletterField.DataValueField = "Id";
                ddlNewsletterField.DataTextField = "FieldText";
                ddlNewsletterField.DataBind();

                ddlOptinField.DataSource = dropDownfieldList;
                ddlOptinField.DataValueField = "Id";
                ddlOptinField.DataTextField = "FieldText";
                ddlOptinField.DataBind();

                ddlTechnologyField.DataSource = dropDownfieldList;
                ddlTechnologyField.DataValueField = "Id";
                ddlTechnologyField.DataTextField = "FieldText";
                ddlTechnologyField.DataBind();

                // The placeholders are inserted after DataBind because binding replaces the list's
                // items. The value "-1" stands for "no field", and both LoadFieldSettings and
                // ValidateSetting test for it.
                ddlNewsletterField.Items.Insert(0, new ListItem("-Select Field-", "-1"));
                ddlOptinField.Items.Insert(0, new ListItem("-Select Field-", "-1"));
                ddlTechnologyField.Items.Insert(0, new ListItem("-Select Field-", "-1"));

                // Must come after the lists and placeholders exist, so a stored field id can be
                // selected.
                LoadModuleInstanceSettings();
            }
        }

        /// <summary>
        /// Selects the stored field id unless it is empty or "-1", in which case the placeholder at
        /// index 0 stays selected. A stored id that is not among the bound checkbox fields makes
        /// the SelectedValue assignment throw.
        /// </summary>
        private void LoadFieldSettings(DropDownList ddlField, HiddenField hdnSettingId, ModuleInstanceSetting setting)
        {
            if (!String.IsNullOrEmpty(setting.Value) && setting.Value != "-1")
            {
                ddlField.SelectedValue = setting.Value;
            }

            // Written with the invariant culture so the id survives the round trip as plain
            // digits. It is later passed back as the first argument on save.
            hdnSettingId.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
        }

        private void LoadModuleInstanceSettings()
        {
            // Settings with other names are ignored. A setting that is missing leaves its control
            // at the default and its hidden field empty.
            foreach (ModuleInstanceSetting setting in Settings)
            {
                switch (setting.Name)
                {
                    case ModuleInstanceSettingName.DisplayDeleteNewsletter:
                        SetCheckBoxState(chkDisplayNewsletter, hdnDisplayNewsletter, setting);
                        break;

                    case ModuleInstanceSettingName.DisplayDeleteOptin:
                        SetCheckBoxState(chkDisplayOptin, hdnDisplayOptin, setting);
                        break;

                    case ModuleInstanceSettingName.DisplayDeleteTechnology:
                        SetCheckBoxState(chkDisplayTechnology, hdnDisplayTechnology, setting);
                        break;

                    case ModuleInstanceSettingName.NewsletterPrerequisiteFieldId:
                        LoadFieldSettings(ddlNewsletterField, hdnNewsletterOptionId, setting);
                        break;

                    case ModuleInstanceSettingName.OptinPrerequisiteFieldId:
                        LoadFieldSettings(ddlOptinField, hdnOptinFieldId, setting);
                        break;

                    case ModuleInstanceSettingName.TechnologyPrerequisiteFieldId:
                        LoadFieldSettings(ddlTechnologyField, hdnTechnologyFieldId, setting);
                        break;
                }
            }
        }

        public override void OnSave()
        {
            // If validation fails, no setting is added and base.OnSave is not called, so the whole
            // save is abandoned.
            if (ValidateSetting())
            {
                AddModuleSettingToCollection(hdnDisplayNewsletter.Value, ModuleInstanceSettingName.DisplayDeleteNewsletter, GetCheckBoxState(chkDisplayNewsletter));
                AddModuleSettingToCollection(hdnDisplayOptin.Value, ModuleInstanceSettingName.DisplayDeleteOptin, GetCheckBoxState(chkDisplayOptin));
                AddModuleSettingToCollection(hdnDisplayTechnology.Value, ModuleInstanceSettingName.DisplayDeleteTechnology, GetCheckBoxState(chkDisplayTechnology));
                AddModuleSettingToCollection(hdnNewsletterOptionId.Value, ModuleInstanceSettingName.NewsletterPrerequisiteFieldId, ddlNewsletterField.SelectedValue);
                AddModuleSettingToCollection(hdnOptinFieldId.Value, ModuleInstanceSettingName.OptinPrerequisiteFieldId, ddlOptinField.SelectedValue);
                AddModuleSettingToCollection(hdnTechnologyFieldId.Value, ModuleInstanceSettingName.TechnologyPrerequisiteFieldId, ddlTechnologyField.SelectedValue);
                base.OnSave();
            }
        }

        /// <summary>
        /// Each pair must agree: a checked box needs a real field, and an unchecked box needs "-1".
        /// For example, with newsletter checked and "-1" chosen, the newsletter "Please Select"
        /// message is added. With opt-in unchecked and field 42 chosen, "Please check Display Opt
        /// In." is added instead. All three pairs are checked every time, so every failing pair
        /// adds its own message.
        /// </summary>
        private bool ValidateSetting()
        {
            bool result = true;
            bool newsletterPrerequisite, optinPrerequisite, technologyPrerequisite;

            // GetCheckBoxState returns a string. TryParse leaves the flag false when the string
            // does not parse, so any such value counts as unchecked.
            Boolean.TryParse(GetCheckBoxState(chkDisplayNewsletter), out newsletterPrerequisite);
            Boolean.TryParse(GetCheckBoxState(chkDisplayOptin), out optinPrerequisite);
            Boolean.TryParse(GetCheckBoxState(chkDisplayTechnology), out technologyPrerequisite);

            StringBuilder stringBuilder = new StringBuilder();

            if (newsletterPrerequisite)
            {
                if (ddlNewsletterField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please Select Newsletter Prerequisite Field. ");
                }
            }
            else
            {
                if (!ddlNewsletterField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please check Display Newsletter. ");
                }
            }

            if (optinPrerequisite)
            {
                if (ddlOptinField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please Select Opt In Prerequisite Field. ");
                }
            }
            else
            {
                if (!ddlOptinField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please check Display Opt In. ");
                }
            }
            if (technologyPrerequisite)
            {
                if (ddlTechnologyField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please Select Technology Prerequisite Field. ");
                }
            }
            else
            {
                if (!ddlTechnologyField.SelectedValue.Equals("-1"))
                {
                    result = false;
                    stringBuilder.Append("Please check Display Technology. ");
                }
            }

            if (!result)
            {
                // All collected messages go out as one error notification. Each message ends with
                // a space, so the joined text reads as separate sentences.
                NotifyHelper.SetMessage(stringBuilder.ToString(), "error");

            }
            return result;
        }
    }
}
