/*
 * Lets an admin pick which user profile fields a module shows. On the first load, the saved
 * comma-separated field Ids fill a list box with the enabled fields they name, and a drop-down is
 * filled with every enabled user field of the current site. The add and delete buttons change only
 * the list box. OnSave joins the list box values back into one string and stores it under
 * ProfileUserFields, together with the setting Id kept in a hidden field.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using System.Globalization;
using EvlaRix.Helpers;
using VerticalPlatform.Web;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using Field = VerticalPlatform.Core.Data.Entities.Field;

    public partial class UserProfileSettings : DialogSettingBase
    {
        /// <summary>
        /// One field service per control instance, used both to resolve saved Ids and to list the
        /// site's user fields.
        /// </summary>
        FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This is skipped on postbacks so that items added or removed with the buttons are not
            // replaced by the saved list.
            if (!IsPostBack)
            {
                if (Settings != null)
                {
                    foreach (var setting in Settings)
                    {
                        switch(setting.Name)
                        {
                            case ModuleSettingItem.ProfileUserFields:
                                DisplaySelectedUserFields(setting.Value);
                                hdnUserFieldsSettingId.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                           break;
                        }
                    }
                }

                DisplayUserFieldsDropDownList();
            }
        }

        private void DisplaySelectedUserFields(string settingValue)
        {
            // Example: ",12,,abc,7" yields "12" and "7" once the empty and non-numeric parts are
            // skipped. Each Id is looked up, and missing or disabled fields are dropped, while
            // order and repeated Ids are kept.
            String[] fieldIdCollection = settingValue.Split(new char[] { ',' });
            FieldCollection fieldCollection = new FieldCollection();
            foreach (String fieldIdString in fieldIdCollection)
            {
                if (!String.IsNullOrEmpty(fieldIdString))
                {
                    int fieldId = 0;
                    if (Int32.TryParse(fieldIdString, out fieldId))
                    {
                        Field field = _fieldService.GetField(fieldId);
                        if (field != null && field.Enabled)
                        {
                            fieldCollection.Add(field);
                        }
                    }
                }
            }

            lbUserFields.DataSource = fieldCollection;
            lbUserFields.DataTextField = "FieldText";
            lbUserFields.DataValueField = "Id";
            lbUserFields.DataBind();
        }

        private void DisplayUserFieldsDropDownList()
        {
            ddlUserFields.Items.Clear();
            FieldCollection fieldCollection = _fieldService.GetUserFields(AdminContext.Current.Site.Id, FieldType.All);
            foreach (Field field in fieldCollection)
            {
                if (field.Enabled)
                {
                    ddlUserFields.Items.Add(new ListItem(field.FieldText, field.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        protected void btnAddUserField_Click(object sender, EventArgs e)
        {
            var newFieldId = ddlUserFields.SelectedItem.Value;
            var newFieldText = ddlUserFields.SelectedItem.Text;

            var fieldAlreadyAdded = false;

            // Ids are matched case-insensitively against the list box values, and any match blocks
            // the add.
            foreach (ListItem item in lbUserFields.Items)
            {
                if (string.Compare(item.Value, newFieldId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // field is already added to this setting
                    fieldAlreadyAdded = true;
                    break;
                }
            }

            if (fieldAlreadyAdded)
            {
                // ListItem's ToString returns its Text, so the message names the field.
                NotifyHelper.SetMessage("Field '" + ddlUserFields.SelectedItem + "' is already added to module.", "error");
            }
            else
            {
                lbUserFields.Items.Add(new ListItem(newFieldText, newFieldId));
                NotifyHelper.SetMessage("Field '" + ddlUserFields.SelectedItem + "' added to module.", "ok");
            }

        }

        protected void btnDeleteUserField_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and the click then does nothing.
            if (lbUserFields.SelectedIndex != -1)
            {
                lbUserFields.Items.RemoveAt(lbUserFields.SelectedIndex);
            }
        }

        #region DialogSettingBase Members

        public override string Title
        {
            get { return "User Profile settings"; }
        }

        public override void OnSave()
        {
            string fieldIdString = string.Empty;
            foreach (ListItem item in lbUserFields.Items)
            {
                // Each value gets a leading comma, so fields 12 and 7 give ",12,7" and an empty
                // list gives an empty string. DisplaySelectedUserFields skips the empty first part
                // when reading the string back.
                fieldIdString = fieldIdString + "," + item.Value;
            }

            AddModuleSettingToCollection(hdnUserFieldsSettingId.Value, ModuleSettingItem.ProfileUserFields, fieldIdString);

            base.OnSave();
        }

        #endregion
    }
}
