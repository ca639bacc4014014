using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using Site = VerticalPlatform.Core.Data.Entities.Site;

    /// <summary>
    /// CampaignArchivesListSettings webcontrol to handle Campaign archive settings.
    /// </summary>
    public class CampaignArchivesListSettings : DialogSettingBase
    {
        BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Gets the HTML control for displaying sites.
        /// </summary>
        protected DropDownList ddlSites;

        /// <summary>
        /// Gets the HTML control dropdown for displaying bulk email types.
        /// </summary>
        protected DropDownList ddlBulkEmailTypes;

        /// <summary>
        /// Gets the HTML control button to add bulk email type.
        /// </summary>
        protected Button btnAddBulkEmailType;

        /// <summary>
        /// Gets the HTML control listbox to display selected bulk email type.
        /// </summary>
        protected ListBox lbBulkEmailTypes;

        /// <summary>
        /// Gets the HTML control button to delete the selected bulk email type.
        /// </summary>
        protected Button btnDeleteBulkEmailType;

        /// <summary>
        /// Gets the HTML control hidden field to hold the id of setting used for displaying selected bulk email types.
        /// </summary>
        protected HiddenField hdnBulkEmailTypesSettingId;

        /// <summary>
        /// Gets the HTML control hidden field to hold the id of setting used for displaying user specific bulk emails.
        /// </summary>
        protected HiddenField hdnIsUserSpecificSettingId;

        /// <summary>
        /// Gets the HTML control checkbox to hold the value of template setting which controls whether only user specific
        /// bulk emails need to be displayed or not. 
        /// </summary>
        protected CheckBox chkIsUserSpecific;

        /// <summary>
        /// Gets the HTML control hidden field to hold the id of setting used for enabling sorting of bulk emails.
        /// </summary>
        protected HiddenField hdnEnableSorting;

        /// <summary>
        /// Gets the HTML control checkbox to hold the value of setting which controls whether sorting of
        /// bulk emails is enabled or not. 
        /// </summary>
        protected CheckBox chkEnableSorting;

        /// <summary>
        /// Gets the HTML control hidden field to hold the id of setting used for enabling filtering of bulk emails.
        /// </summary>
        protected HiddenField hdnEnableFiltering;

        /// <summary>
        /// Gets the HTML control checkbox to hold the value of setting which controls whether filtering of
        /// bulk emails is enabled or not. 
        /// </summary>
        protected CheckBox chkEnableFiltering;

        /// <summary>
        /// Gets the HTML control textbox to display page size.
        /// </summary>
        protected TextBox txtPageSize;

        /// <summary>
        /// Gets the HTML control to hold the value of Page size setting. 
        /// </summary>
        protected HiddenField hdnPageSize;

        /// <summary>
        /// Gets the HTML control for validation of Page size textbox.
        /// </summary>
        protected CompareValidator cpvPageSize;

        /// <summary>
        /// Gets the HTML control for required validation of Page size textbox.
        /// </summary>
        protected RequiredFieldValidator rfvPageSize;      

        /// <summary>
        /// Performs actions after pre-render event.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Performs actions after load event.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnLoad(EventArgs e)
        {
            // Settings are read only on first load. After that the list box and the hidden setting
            // ids travel in view state.
            base.OnLoad(e);

            if (!IsPostBack)
            {
                if (Settings != null)
                {
                    foreach (ModuleInstanceSetting setting in Settings)
                    {
                        switch (setting.Name)
                        {
                            case "CampaignArchiveBulkEmailTypeIds":
                                DisplaySelectedBulkEmailTypes(setting.Value);
                                // The setting's id is kept so OnSave can pass it back with the new
                                // value.
                                hdnBulkEmailTypesSettingId.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;

                            case "CampaignArchiveIsUserSpecific":
                                SetCheckBoxState(chkIsUserSpecific, hdnIsUserSpecificSettingId, setting);
                                break;

                            case "CampaignArchivePageSize":
                                txtPageSize.Text = setting.Value;                               
                                hdnPageSize.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "CampaignArchiveEnableSorting":
                                SetCheckBoxState(chkEnableSorting, hdnEnableSorting, setting);
                                break;
                            case "CampaignArchiveEnableFiltering":
                                SetCheckBoxState(chkEnableFiltering, hdnEnableFiltering, setting);
                                break;
                        }
                    }
                }
                // Sites are filled before bulk email types because the type list reads the
                // selected site.
                DisplaySitesDropDownList();
                DisplayBulkEmailTypeDropDownList();
            }
        }

        /// <summary>
        /// Loops through all the selected types and add it to list box.
        /// </summary>
        /// <param name="settingValue">
        /// Value of the bulk email types setting.
        /// Ex: 20,21,22,23
        /// </param>
        void DisplaySelectedBulkEmailTypes(string settingValue)
        {
            // The saved form starts with a comma, for example ",20,21", so empty parts are
            // skipped. Non-numeric parts and ids with no bulk email type are dropped silently.
            string[] bulkEmailTypeIds = settingValue.Split(',');

            foreach (string selectedValue in bulkEmailTypeIds)
            {
                if (!string.IsNullOrEmpty(selectedValue))
                {
                    int id = 0;
                    if (int.TryParse(selectedValue, out id))
                    {
                        BulkEmailType bulkEmailType = _bulkEmailService.GetBulkEmailType(id);
                        if (bulkEmailType != null)
                        {
                            Site site = _siteService.GetSite(bulkEmailType.SiteId);
                            // Appending the site name tells apart same-named types from different
                            // sites, for example "Newsletter (Site A)".
                            string siteSpecificBulkEmailType = bulkEmailType.Name + " (" + site.Name + ")";
                            lbBulkEmailTypes.Items.Add(new ListItem(siteSpecificBulkEmailType, bulkEmailType.Id.ToString(CultureInfo.InvariantCulture)));                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Displays sites in the sites drop down list.
        /// </summary>
        void DisplaySitesDropDownList()
        {
            SiteCollection sites = _siteService.GetSiteList();

            foreach (Site site in sites)
            {
                ddlSites.Items.Add(new ListItem(site.Name, site.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // Preselects the admin's current site, which decides the first set of bulk email types
            // shown.
            ddlSites.SelectedValue = AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Displays bulk email types of the selected site in the bulk email type drop down list.
        /// </summary>
        void DisplayBulkEmailTypeDropDownList()
        {
            // Cleared first because the list is rebuilt on every site change.
            ddlBulkEmailTypes.Items.Clear();

            int selectedSiteId = int.Parse(ddlSites.SelectedValue, CultureInfo.InvariantCulture);
            BulkEmailTypeCollection typeCollection = _bulkEmailService.GetBulkEmailTypes(selectedSiteId);

            foreach (BulkEmailType bulkEmailType in typeCollection)
            {
                ddlBulkEmailTypes.Items.Add(new ListItem(bulkEmailType.Name, bulkEmailType.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Performs actions on selected index change event of ddlSites.
        /// </summary>
        /// <param name="sender">Object being used to trigger this event</param>
        /// <param name="e">EventArgs object</param>
        protected void ddlSites_SelectedIndexChange(object sender, EventArgs e)
        {
            DisplayBulkEmailTypeDropDownList();
        }

        /// <summary>
        /// Performs actions on click of Add button.
        /// </summary>
        /// <param name="sender">Object being used to trigger this event</param>
        /// <param name="e">EventArgs object</param>
        protected void btnAddBulkEmailType_Click(object sender, EventArgs e)
        {
            int selectedTypeId = 0;
            if (int.TryParse(ddlBulkEmailTypes.SelectedItem.Value, out selectedTypeId))
            {
                BulkEmailType bulkEmail = _bulkEmailService.GetBulkEmailType(selectedTypeId);
                if (bulkEmail != null)
                {
                    Site site = _siteService.GetSite(bulkEmail.SiteId);
                    string bulkEmailTypeId = bulkEmail.Id.ToString(CultureInfo.InvariantCulture);
                    string siteSpecificBulkEmailType = bulkEmail.Name + " (" + site.Name + ")";

                    bool isBulkEmailTypeAlreadyExit = false;
                    // Duplicates are found by id, not label, so a type can be listed only once.
                    foreach (ListItem item in lbBulkEmailTypes.Items)
                    {
                        if (string.Compare(item.Value, bulkEmailTypeId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            isBulkEmailTypeAlreadyExit = true;
                            break;
                        }
                    }

                    if (isBulkEmailTypeAlreadyExit)
                    {
                        NotifyHelper.SetMessage("Bulk email type '" + ddlBulkEmailTypes.SelectedItem + "' is already added to module.", "error");
                    }
                    else
                    {
                        lbBulkEmailTypes.Items.Add(new ListItem(siteSpecificBulkEmailType, bulkEmailTypeId));
                        NotifyHelper.SetMessage("Bulk email type '" + ddlBulkEmailTypes.SelectedItem + "' added to module.", "ok");
                    }
                }
            }
            else
            {
                NotifyHelper.SetMessage("Invalid Bulk email type.", "error");
            }
        }

        /// <summary>
        /// Performs actions on click of delete.
        /// </summary>
        /// <param name="sender">Object being used to trigger this event</param>
        /// <param name="e">EventArgs object</param>
        protected void btnDeleteBulkEmailType_Click(object sender, EventArgs e)
        {
            // -1 means nothing is selected. Only the item at SelectedIndex is removed.
            if (lbBulkEmailTypes.SelectedIndex != -1)
            {
                lbBulkEmailTypes.Items.RemoveAt(lbBulkEmailTypes.SelectedIndex);
            }
        }

        #region Overridden Methods

        /// <summary>
        /// Gets a value indicating title for general settings.
        /// </summary>
        public override string Title
        {
            get { return "Campaign archive list settings"; }
        }

        /// <summary>
        /// Performs action on save of settings.
        /// </summary>
        public override void OnSave()
        {
            // An empty list blocks the whole save, including page size and check boxes, and
            // base.OnSave is not called.
            if (lbBulkEmailTypes.Items.Count == 0)
            {
                NotifyHelper.SetMessage("Please assign bulk email types to module.", "error");
            }
            else
            {
                string selectedValues = string.Empty;
                foreach (ListItem item in lbBulkEmailTypes.Items)
                {
                    // Items 20 and 21 give ",20,21". DisplaySelectedBulkEmailTypes skips the empty
                    // part before the leading comma.
                    selectedValues += "," + item.Value;
                }

                AddModuleSettingToCollection(hdnBulkEmailTypesSettingId.Value, "CampaignArchiveBulkEmailTypeIds", selectedValues);
                AddModuleSettingToCollection(hdnPageSize.Value, "CampaignArchivePageSize", txtPageSize.Text.Trim());

                // Stored as the strings "True" or "False".
                if (chkIsUserSpecific.Checked)
                {
                    AddModuleSettingToCollection(hdnIsUserSpecificSettingId.Value, "CampaignArchiveIsUserSpecific", "True");
                }
                else
                {
                    AddModuleSettingToCollection(hdnIsUserSpecificSettingId.Value, "CampaignArchiveIsUserSpecific", "False");
                }
                AddCheckBoxSetting("CampaignArchiveEnableFiltering", chkEnableFiltering, hdnEnableFiltering);
               
                AddCheckBoxSetting("CampaignArchiveEnableSorting", chkEnableSorting, hdnEnableSorting);

                // Called last, after every setting has been added to the collection.
                base.OnSave();
            }
        }

        #endregion
    }
}
