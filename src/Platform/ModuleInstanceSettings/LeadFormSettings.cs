using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using Field = VerticalPlatform.Core.Data.Entities.Field;

    public partial class LeadFormSettings : DialogSettingBase
    {
        /// <summary>
        /// Display text to put in dropdowns while not active
        /// </summary>
        private const string DropDownDefaultText = "Select";

        /// <summary>
        /// Value to put in dropdowns while not active
        /// </summary>
        private const string DropDownDefaultValue = "-1";

        /// <summary>
        /// Initializes page controls.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            // Every Show* call below runs on each request, postbacks included. Only the list
            // loaders inside the IsPostBack check are limited to the first load.
            base.OnInit(e);

            ShowCheckBoxSetting("LeadFormPagingOnClientSide", chkPaging, hdnPaging);
            ShowCheckBoxSetting("LeadFormRegisterRequiredToLeadSubmit", chkUserRegister, hdnUserRegister);
            ShowTextBoxSetting("LeadFormLeadSubmittedRedirectUrl", txtRedirectUrl, hdnredirectUrl);
            ShowCheckBoxSetting("LeadFormSendConfirmationEmail", chkSendMail, hdnSendMail);

            // display settings
            ShowCheckBoxSetting("LeadFormModifyPageTitle", modifyPageTitleCheckBox, modifyPageTitleHidden);
            
            ShowTextBoxSetting("NumberOfSelectedProductsWithImagesInLeadForm", txtDisplayImageProductCount, hdnDisplayImageProductCount);

            ShowTextBoxSetting("LeadFormSelectedProductsDescriptionLength", txtDescriptionLength, hdnDescriptionLength);
            ShowTextBoxSetting("LeadFormValidationMessageUserHasLogin", textValidationMessage, hiddenValidationMessage);

            // When no display-order setting is stored, the list and its hidden id are left as they
            // are.
            var productDisplaySetting = GetSetting("LeadFormSelectedProductsDisplaySettings");
            if (productDisplaySetting != null)
            {
                // Clears and rebuilds the list from the stored value, so calling it again does not
                // duplicate entries.
                SetProductListDisplaySettings(productDisplaySetting);    
            }

            if (!IsPostBack)
            {
                // The loaders must run before SetDropDownFieldOptions, because that method selects
                // a field id that must already be in ddlNewslettersField or ddlOptinsField.
                LoadProductDisplaySettingsDropdown();
                LoadBulkEmailFieldsDropdown();
                LoadContentTypeDropdown();
                LoadLeadTypes();
                
                var setting = GetSetting("LeadFormNewsletterOption");
                // The stored newsletter and opt-in settings hold a field option id, not a field
                // id. The owning field is worked out from the option.
                SetDropDownFieldOptions(setting, hdnNewslettersOption, ddlNewslettersField, ddlNewslettersOption);

                setting = GetSetting("LeadFormOptinOption");
                SetDropDownFieldOptions(setting, hdnOptinsOption, ddlOptinsField, ddlOptinsOption);
            }

            // settings
            ShowDropdownListSetting(contentTypeList, "LeadFormContentType", contentTypeHidden);
            // Runs after LoadLeadTypes and LoadContentTypeDropdown, so on first load the lists
            // already hold the values a stored setting can match.
            ShowDropdownListSetting(leadTypeList, "LeadFormLeadType", leadTypeHidden);
            ShowTextBoxSetting("LeadFormNumberOfProductsToShowInitially", numberOfProductsToShowInitially, numberOfProductsToShowInitiallyHidden);
        }

        #region Grid Display Functions Eight


        /// <summary>
        /// Loads the lead types.
        /// </summary>
        private void LoadLeadTypes()
        {
            var site = AdminContext.Current.Site;
            // Item values are action ids formatted with the invariant culture, so they match the
            // text saved under LeadFormLeadType.
            var actions = _leadService.GetActionsBySiteIdActionType(site.Id, ActionType.Leads);

            foreach (VerticalPlatform.Core.Data.Entities.Action action in actions)
            {
                leadTypeList.Items.Add(new ListItem(action.Title, action.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Loads the content type dropdown.
        /// </summary>
        private void LoadContentTypeDropdown()
        {
            // Values are the integer enum values as invariant strings. A saved LeadFormContentType
            // only selects an item if it is one of these five.
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ContentSelectionsAllContentTypes), ((int)ContentType.ContentSelectionsAllContentTypes).ToString(CultureInfo.InvariantCulture)));
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Products), ((int)ContentType.Products).ToString(CultureInfo.InvariantCulture)));
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.SelectedItem), ((int)ContentType.SelectedItem).ToString(CultureInfo.InvariantCulture)));
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Content), ((int)ContentType.Content).ToString(CultureInfo.InvariantCulture)));
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Catalogues), ((int)ContentType.Catalogues).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Loads the product display settings dropdown.
        /// </summary>
        private void LoadProductDisplaySettingsDropdown()
        {
            // Only the display text is added. GetProductListDisplaySettings later maps that text
            // back to the enum, so the two EnumHelper conversions must round-trip.
            ddlProductDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.ProductTitle));
            ddlProductDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.ProductDescription));
        }

        /// <summary>
        /// Loads the bulk email fields dropdown.
        /// </summary>
        private void LoadBulkEmailFieldsDropdown()
        {
            // Cleared first so a second call does not stack duplicate items.
            ddlNewslettersField.Items.Clear();
            ddlOptinsField.Items.Clear();

            // "-1" is the "Select" entry. It is always the first item and means no field chosen.
            ddlNewslettersField.Items.Add(new ListItem(DropDownDefaultText, DropDownDefaultValue));
            ddlOptinsField.Items.Add(new ListItem(DropDownDefaultText, DropDownDefaultValue));

            // Both dropdowns list the same opt-in user fields of the current site. Only the option
            // chosen under each one differs.
            var fields = _fieldService.GetUserFields(AdminContext.Current.Site.Id, FieldType.Optin);

            foreach (Field field in fields)
            {
                ddlNewslettersField.Items.Add(new ListItem(field.FieldText, field.Id.ToString(CultureInfo.InvariantCulture)));
                ddlOptinsField.Items.Add(new ListItem(field.FieldText, field.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Sets the drop down field options.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="hiddenField">
        /// The hidden field.
        /// </param>
        /// <param name="fieldDropDown">
        /// The field drop down.
        /// </param>
        /// <param name="optionDropDown">
        /// The option drop down.
        /// </param>
        private void SetDropDownFieldOptions(ModuleInstanceSetting setting, HiddenField hiddenField, DropDownList fieldDropDown, DropDownList optionDropDown)
        {
            // add default blank value
            optionDropDown.Items.Clear();
            // The option list always starts with "Select"/"-1". Every early return below leaves
            // just that entry.
            optionDropDown.Items.Add(new ListItem(DropDownDefaultText, DropDownDefaultValue));

            if (setting == null)
            {
                return;
            }

            // Set before parsing. The stored setting id is kept even if its value is not a number
            // or names a missing option.
            hiddenField.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

            // try to parse field option id
            int fieldOptionId;
            if (!Int32.TryParse(setting.Value, out fieldOptionId))
            {
                return;
            }

            // The option is looked up only to find its FieldId. The dropdown is then filled with
            // every option of that field.
            var fieldOption = _fieldService.GetFieldOption(fieldOptionId);

            if (fieldOption == null)
            {
                return;
            }

            var fieldOptions = _fieldService.GetFieldOptions(fieldOption.FieldId);

            foreach (var option in fieldOptions)
            {
                optionDropDown.Items.Add(new ListItem(option.FieldOptionValue, option.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // The field dropdown must already contain FieldId, which LoadBulkEmailFieldsDropdown
            // supplies.
            optionDropDown.SelectedValue = fieldOption.Id.ToString(CultureInfo.InvariantCulture);
            fieldDropDown.SelectedValue = fieldOption.FieldId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Populates the field option values.
        /// </summary>
        /// <param name="fieldDropdown">
        /// The field dropdown.
        /// </param>
        /// <param name="optionDropdown">
        /// The option dropdown.
        /// </param>
        private void PopulateFieldOptionValues(DropDownList fieldDropdown, DropDownList optionDropdown)
        {
            // Changing the field always resets the option to "Select". If nothing else is picked,
            // "-1" is what gets saved.
            optionDropdown.Items.Clear();
            optionDropdown.Items.Add(new ListItem(DropDownDefaultText, DropDownDefaultValue));

            var fieldId = 0;

            var parsed = Int32.TryParse(fieldDropdown.SelectedValue, out fieldId);

            // The "-1" default parses but fails the > 0 test, so no options are loaded for it.
            if (parsed && fieldId > 0)
            {
                var fieldOptions = _fieldService.GetFieldOptions(fieldId);

                foreach (var option in fieldOptions)
                {
                    optionDropdown.Items.Add(new ListItem(option.FieldOptionValue, option.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Sets the product list display settings.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        private void SetProductListDisplaySettings(ModuleInstanceSetting setting)
        {
            var productDisplaySettings = ProductSettingsHelper.GetProductDisplaySettings(setting.Value);

            lstProductDisplaySetting.Items.Clear();

            // Holds the stored setting's id so OnSave passes it back with the same key.
            hdnProductDisplaySetting.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            foreach (var item in productDisplaySettings)
            {
                lstProductDisplaySetting.Items.Add(new ListItem(EnumHelper.GetProductDisplaySetting(item)));
            }
        }
        
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Gets the product list display settings.
        /// </summary>
        /// <returns>
        /// The get product list display settings.
        /// </returns>
        private string GetProductListDisplaySettings()
        {
            // The saved string keeps the list's current order, which the move up and move down
            // buttons change.
            var productDisplaySettingsList = new List<ProductDisplaySetting>();

            foreach (ListItem item in lstProductDisplaySetting.Items)
            {
                productDisplaySettingsList.Add((ProductDisplaySetting)EnumHelper.GetProductDisplaySetting(item.Text));
            }

            return ProductSettingsHelper.GetProductDisplaySettings(productDisplaySettingsList);
        }
        #endregion Grid Display Functions Eight

        #region Settings Page Overrides
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            get { return "LeadForm"; }
        }

        public override void OnSave()
        {
            // base
            AddCheckBoxSetting("LeadFormPagingOnClientSide", chkPaging, hdnPaging);
            AddCheckBoxSetting("LeadFormRegisterRequiredToLeadSubmit", chkUserRegister, hdnUserRegister);
            AddModuleSettingToCollection(hdnredirectUrl.Value, "LeadFormLeadSubmittedRedirectUrl", txtRedirectUrl.Text.Trim());
            AddCheckBoxSetting("LeadFormSendConfirmationEmail", chkSendMail, hdnSendMail);

            // display settings
            AddCheckBoxSetting("LeadFormModifyPageTitle", modifyPageTitleCheckBox, modifyPageTitleHidden);
            AddModuleSettingToCollection(hdnDisplayImageProductCount.Value, "NumberOfSelectedProductsWithImagesInLeadForm", txtDisplayImageProductCount.Text.Trim());
            AddModuleSettingToCollection(hdnDescriptionLength.Value, "LeadFormSelectedProductsDescriptionLength", txtDescriptionLength.Text.Trim());
            AddModuleSettingToCollection(hdnProductDisplaySetting.Value, "LeadFormSelectedProductsDisplaySettings", GetProductListDisplaySettings());
            // Saves the selected option id, not the field id. This is "-1" when no option is
            // chosen.
            AddModuleSettingToCollection(hdnNewslettersOption.Value, "LeadFormNewsletterOption", ddlNewslettersOption.SelectedValue);
            AddModuleSettingToCollection(hdnOptinsOption.Value, "LeadFormOptinOption", ddlOptinsOption.SelectedValue);
            AddModuleSettingToCollection(hiddenValidationMessage.Value, "LeadFormValidationMessageUserHasLogin", textValidationMessage.Text.Trim());

            // settings
            AddModuleSettingToCollection(leadTypeHidden.Value, "LeadFormLeadType", leadTypeList.SelectedValue);
            AddModuleSettingToCollection(contentTypeHidden.Value, "LeadFormContentType", contentTypeList.SelectedValue);
            AddModuleSettingToCollection(numberOfProductsToShowInitiallyHidden.Value, "LeadFormNumberOfProductsToShowInitially", numberOfProductsToShowInitially.Text);

            // Runs last, after every setting has been added to the collection.
            base.OnSave();
        }
        
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the OnSelectedIndexChanged event of the ddlNewslettersField control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void ddlNewslettersField_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateFieldOptionValues(ddlNewslettersField, ddlNewslettersOption);
        }

        /// <summary>
        /// Handles the OnSelectedIndexChanged event of the ddlOptinsField control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void ddlOptinsField_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateFieldOptionValues(ddlOptinsField, ddlOptinsOption);
        }

        /// <summary>
        /// Handles the Click event of the btnAddDisplaySettings control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
        {
            // Matched by display text, so each display setting can appear in the list only once.
            if (!IsItemAdded(ddlProductDisplaySetting.SelectedItem.Text))
            {
                lstProductDisplaySetting.Items.Add(ddlProductDisplaySetting.SelectedItem.Text);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnMoveUp control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstProductDisplaySetting.SelectedIndex != -1)
            {
                if (lstProductDisplaySetting.SelectedIndex != 0)
                {
                    // The target index and the item are taken before RemoveAt, which shifts later
                    // items. For A,B,C with C selected: newIndex 1, removal gives A,B, insert
                    // gives A,C,B.
                    int newIndex = lstProductDisplaySetting.SelectedIndex - 1;
                    ListItem listItem = lstProductDisplaySetting.Items[lstProductDisplaySetting.SelectedIndex];

                    lstProductDisplaySetting.Items.RemoveAt(lstProductDisplaySetting.SelectedIndex);
                    lstProductDisplaySetting.Items.Insert(newIndex, listItem);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnMoveDown control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstProductDisplaySetting.SelectedIndex != -1)
            {
                // The last item is excluded because, once it is removed, Count - 1 items remain
                // and index Count would be out of range for Insert.
                if (lstProductDisplaySetting.SelectedIndex != lstProductDisplaySetting.Items.Count - 1)
                {
                    // For A,B,C with A selected: newIndex 1, removal gives B,C, insert gives
                    // B,A,C.
                    int newIndex = lstProductDisplaySetting.SelectedIndex + 1;

                    ListItem listItem = lstProductDisplaySetting.Items[lstProductDisplaySetting.SelectedIndex];

                    lstProductDisplaySetting.Items.RemoveAt(lstProductDisplaySetting.SelectedIndex);
                    lstProductDisplaySetting.Items.Insert(newIndex, listItem);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRemove control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstProductDisplaySetting.SelectedIndex != -1)
            {
                lstProductDisplaySetting.Items.RemoveAt(lstProductDisplaySetting.SelectedIndex);
            }
        }

        /// <summary>
        /// Determines whether [is item added] [the specified author data item].
        /// </summary>
        /// <param name="authorDataItem">
        /// The author data item.
        /// </param>
        /// <returns>
        /// True if [is item added] [the specified author data item]; otherwise, false.
        /// </returns>
        private bool IsItemAdded(string authorDataItem)
        {
            foreach (ListItem item in lstProductDisplaySetting.Items)
            {
                // Exact, case-sensitive comparison of item text.
                if (item.Text == authorDataItem)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
