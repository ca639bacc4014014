/*
 * Lets an administrator edit a category's fixed URL, its sitemap flag, two redirect settings and
 * the page the URL is served by. OnInit copies values from the shared
 * CategoryInfoModel.FixedUrlInformation into the controls and binds the page picker. Save
 * validates and then writes the control values back into that same object; it calls no service
 * itself. Hidden fields carry the Ids of already stored redirect settings across postbacks, so
 * Save can tell a replacement from a new entry. The picker shows the current page in a label and
 * lists only the other candidates in the dropdown; btnSetPage_Click changes the model's PageId and
 * rebinds.
 */
namespace EvlaRix.ModuleAdmin.Category
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    public partial class FixedUrlControl : ControlBase
    {
        /// <summary>
        /// Holds a reference to the model's FixedUrlInformation, so every assignment made here
        /// changes the object that CategoryInfoModel exposes to the rest of the page.
        /// </summary>
        private readonly FixedUrlInformation _fixedUrlInformation = CategoryInfoModel.FixedUrlInformation;

        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        protected HtmlTableRow trFixedUrl;

        protected TextBox txtFixedUrl;

        protected Label lblSelectedPage;

        protected HiddenField hdnSelectedPage;

        protected DropDownList ddlPage;

        protected Button btnSetPage;

        protected CheckBox includeInSitemap;

        protected HiddenField enableUrlRedirectHidden;

        protected CheckBox enableUrlRedirect;

        protected TextBox redirectUrl;

        protected CustomValidator redirectUrlCustomValidator;

        protected HiddenField redirectUrlHidden;

        /// <summary>
        /// The page's Init event handler.
        /// This event handler is used to set up the graphical user interface.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Setup
            SetFixedUrlControlData();
            // Runs only for a fixed URL that already has an Id; a new one has no settings to show,
            // so its redirect controls and hidden fields stay empty.
            SetFixedUrlSettingsControlData();

            this.LoadPages();

            // A category with Id 0 has not been saved yet, so the fixed URL row is hidden;
            // IsValidFixedUrl skips validation in that case too.
            if (CategoryInfoModel.Category.Id == 0)
            {
                trFixedUrl.Visible = false;
            }
        }

        private void SetFixedUrlSettingsControlData()
        {
            // Only saved fixed URLs, with an Id above zero, get their settings copied into the
            // controls.
            if (_fixedUrlInformation.FixedUrl.Id > 0)
            {
                FixedUrlSettingCollection settings = _fixedUrlInformation.FixedUrlSettingCollection;

                foreach (FixedUrlSetting setting in settings)
                {
                    // Keys other than these two are ignored here, and Save leaves them in the
                    // collection.
                    switch (setting.FixedUrlSettingKey)
                    {
                        case "RedirectEnabled":
                            ShowCheckBoxSetting(setting, enableUrlRedirect, enableUrlRedirectHidden);
                            break;
                        case "RedirectUrl":
                            ShowTextBoxSetting(setting, redirectUrl, redirectUrlHidden);
                            break;
                    }
                }
            }
        }

        private void SetFixedUrlControlData()
        {
            txtFixedUrl.Text = _fixedUrlInformation.FixedUrl.Url;
            includeInSitemap.Checked = _fixedUrlInformation.FixedUrl.IncludeInSitemap;
        }

        /// <summary>
        ///  Validate the fixed url.
        /// </summary>
        /// <returns>Success</returns>
        public bool ValidateFixedUrl()
        {
            bool isValid = true;

            StringBuilder strValidationSB = new StringBuilder();
            // Only one message is ever added, because the format is checked only when the trimmed
            // text is not empty.
            if (string.IsNullOrEmpty(this.txtFixedUrl.Text.Trim()))
            {
                isValid = false;
                strValidationSB.Append("Please enter a fixed url.");
            }
            else
            {
                // The URL needs one or more segments and a trailing slash, and each segment is a
                // slash plus letters and digits. Underscore groups may follow, then hyphen groups.
                // "/red_oak-tables/" matches. "/tables" fails because it has no trailing slash,
                // and "/oak-red_table/" fails because an underscore follows a hyphen.
                Regex r = new Regex("^((?:\\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\\-[a-zA-Z0-9]+)*)+)/$");
                if (!r.IsMatch(this.txtFixedUrl.Text.Trim()))
                {
                    isValid = false;
                    strValidationSB.Append("Fixed url is not in correct format.");
                }
            }

            if (!isValid)
            {
                // The message goes to NotifyHelper with the "error" level; the caller gets only
                // the boolean.
                NotifyHelper.SetMessage(strValidationSB.ToString(), "error");
            }

            return isValid;
        }

        /// <summary>
        /// Save information.
        /// </summary>
        public override void Save()
        {
            // When validation fails nothing in the model changes, and the user sees the message
            // that ValidateFixedUrl set.
            if (this.IsValidFixedUrl())
            {
                _fixedUrlInformation.FixedUrl.Url = this.txtFixedUrl.Text.Trim();
                _fixedUrlInformation.FixedUrl.IncludeInSitemap = includeInSitemap.Checked;

                // settings
                FixedUrlSetting redirectEnabledSetting = GetCheckBoxSetting("RedirectEnabled", enableUrlRedirect, enableUrlRedirectHidden);
                // Both settings are new objects built from the controls; their Id comes from the
                // hidden fields and is 0 when no stored setting was loaded.
                FixedUrlSetting redirectUrlSetting = GetTextBoxSetting("RedirectUrl", redirectUrl, redirectUrlHidden);

                // clear settings from collection
                if (redirectEnabledSetting.Id != 0 || redirectUrlSetting.Id != 0)
                {
                    // Any existing redirect entry is dropped, so the rebuilt settings replace it
                    // instead of sitting next to it.
                    for (int i = 0; i < _fixedUrlInformation.FixedUrlSettingCollection.Count; i++)
                    {
                        if (_fixedUrlInformation.FixedUrlSettingCollection[i].FixedUrlSettingKey == "RedirectUrl" ||
                            _fixedUrlInformation.FixedUrlSettingCollection[i].FixedUrlSettingKey == "RedirectEnabled")
                        {
                            _fixedUrlInformation.FixedUrlSettingCollection.RemoveAt(i);
                            // Stepping back after RemoveAt keeps the element that moved into index
                            // i from being skipped.
                            i--;
                        }
                    }
                }

                // Both settings are added when either had a stored Id, or when the box is checked.
                // For example, hidden values "12" and "13" with the box unchecked add settings 12
                // and 13, with "False" and the trimmed URL. With no stored Ids and the box
                // unchecked, nothing is added.
                if (!(redirectEnabledSetting.Id == 0 && redirectUrlSetting.Id == 0) || (enableUrlRedirect.Checked && redirectEnabledSetting.Id == 0))
                {
                    _fixedUrlInformation.FixedUrlSettingCollection.Add(redirectEnabledSetting);
                    _fixedUrlInformation.FixedUrlSettingCollection.Add(redirectUrlSetting);
                }
            }
        }

        private void LoadPages()
        {
            PageCollection pages = new PageCollection();
            // Category types other than Article, Brand and Product keep this empty collection, so
            // the dropdown holds only the default page.
            PageTypeCollection pageTypes = new PageTypeCollection();
            Page defaultPage = this.GetDefaultPageForCategoryType();

            switch (CategoryInfoModel.Category.Type)
            {
                case CategoryType.Article:
                    pageTypes = _pageService.GetPageTypes(AdminContext.Current.Site.Id, (int)PageUsage.Article);
                    break;
                case CategoryType.Brand:
                    pageTypes = _pageService.GetPageTypes(AdminContext.Current.Site.Id, (int)PageUsage.Brand);
                    break;
                case CategoryType.Product:
                    pageTypes = _pageService.GetPageTypes(AdminContext.Current.Site.Id, (int)PageUsage.Category);
                    break;
            }

            foreach (PageType type in pageTypes)
            {
                // Each page type supplies one page Id, which is looked up on its own.
                pages.Add(_pageService.GetPage(type.PageId));
            }

            // SingleOrDefault throws if more than one listed page has this Id.
            Page selectedPage = pages.SingleOrDefault(p => p.Id == _fixedUrlInformation.FixedUrl.PageId);

            // Use default page in dropdown, when no page is selected.
            if (selectedPage == null && _fixedUrlInformation.FixedUrl.PageId != 0)
            {
                // The chosen page may not be among this category type's page types, so it is
                // fetched directly and shown in the label.
                selectedPage = _pageService.GetPage(_fixedUrlInformation.FixedUrl.PageId);
            }
            else if (selectedPage == null)
            {
                selectedPage = defaultPage;
            }

            // Add default page to dropdown, when not present.
            if (pages.SingleOrDefault(p => p.Id == defaultPage.Id) == null)
            {
                // Adds the default page so that it can always be picked again after another page
                // was chosen.
                pages.Add(defaultPage);
            }

            // Removes the current page from the list, so the dropdown lists only alternatives. The
            // break stops the loop right after Remove, before the enumeration moves on.
            foreach (Page page in pages)
            { 
                if (page.Id == selectedPage.Id)
                {
                    pages.Remove(page);
                    break;
                }
            }

            // Bind to dropdown
            ddlPage.DataSource = pages;
            // Items show the page Name and post back the page Id, which btnSetPage_Click parses.
            ddlPage.DataTextField = "Name";
            ddlPage.DataValueField = "Id";
            ddlPage.DataBind();

            lblSelectedPage.Text = selectedPage.Name;
            hdnSelectedPage.Value = selectedPage.Id.ToString(CultureInfo.InvariantCulture);
        }

        protected void btnSetPage_Click(object sender, EventArgs e)
        {
            // The dropdown is empty when the current page was the only candidate.
            if (ddlPage.SelectedItem == null)
            {
                return;
            }

            // Change selected page
            lblSelectedPage.Text = ddlPage.SelectedItem.Text;

            // Update model
            _fixedUrlInformation.FixedUrl.PageId = int.Parse(ddlPage.SelectedValue, CultureInfo.InvariantCulture);

            // Rebinding moves the newly chosen page into the label and returns the previous page
            // to the dropdown.
            LoadPages();
        }

        private Page GetDefaultPageForCategoryType()
        {
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            string defaultPageName;

            // A Category matrix type wins over the category type. Otherwise Product categories use
            // the vendor or vertical matrix page, and all other categories use
            // "ProductDirectoryBranch".
            if (CategoryInfoModel.Category.MatrixType == MatrixType.Category)
            {
                defaultPageName = "CategoryMatrix";
            }
            else if (CategoryInfoModel.Category.Type == CategoryType.Product)
            {
                if (CategoryInfoModel.Category.MatrixType == MatrixType.Vendor)
                {
                    defaultPageName = "VendorMatrix";
                }
                else
                {
                    defaultPageName = "VerticalMatrix";
                }
            }
            else
            {
                defaultPageName = "ProductDirectoryBranch";
            }

            // The page is looked up by name within the current admin site.
            return siteService.GetPage(AdminContext.Current.Site.Id, defaultPageName);
        }

        private bool IsValidFixedUrl()
        {
            bool isValid = true;

            if (CategoryInfoModel.Category.Id != 0)
            {
                isValid = this.ValidateFixedUrl();
            }

            return isValid;
        }

        private FixedUrlSetting GetCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl)
        {
            var setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlInformation.FixedUrl.Id;

            // An empty hidden field means no stored setting, and the Id stays at its default. A
            // non-numeric value makes int.Parse throw.
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            setting.FixedUrlSettingKey = settingKey;
            if (chkControl.Checked)
            {
                // Stored as the strings "True" and "False", which ShowCheckBoxSetting compares
                // against.
                setting.FixedUrlSettingValue = "True";
            }
            else
            {
                setting.FixedUrlSettingValue = "False";
            }

            setting.SiteId = AdminContext.Current.Site.Id;
            // Every setting built here is marked enabled and tied to the current site and fixed
            // URL, whatever value it carries.
            setting.Enabled = true;

            return setting;
        }

        private FixedUrlSetting GetTextBoxSetting(string settingKey, TextBox txtControl, HiddenField hdnControl)
        {
            var setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlInformation.FixedUrl.Id;

            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            setting.FixedUrlSettingKey = settingKey;
            // An empty box is kept as an empty value; it is not treated as a missing setting.
            setting.FixedUrlSettingValue = txtControl.Text.Trim();

            setting.SiteId = AdminContext.Current.Site.Id;
            setting.Enabled = true;

            return setting;
        }

        private void ShowTextBoxSetting(FixedUrlSetting setting, TextBox txtControl, HiddenField hdnControl)
        {
            // Saving the Id in the hidden field lets the next Save replace this setting instead of
            // adding a second one.
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            txtControl.Text = setting.FixedUrlSettingValue;
        }

        private void ShowCheckBoxSetting(FixedUrlSetting setting, CheckBox chkControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

            // The comparison is exact and case-sensitive, so any value other than "True", such as
            // "true", leaves the box unchecked.
            if (setting.FixedUrlSettingValue == "True")
            {
                chkControl.Checked = true;
            }
            else
            {
                chkControl.Checked = false;
            }
        }
    }
}
