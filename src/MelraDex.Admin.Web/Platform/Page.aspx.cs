/*
 * Runs the admin form that adds a new site page or edits an existing one, moving data between the
 * form's controls and the page, fixed-URL and page-parameter services. On the first request,
 * OnInit fills the parent, substitute and template lists. OnLoad then decides edit versus add from
 * PageId and, if editing, copies the stored page, its fixed URL and its parameters into the
 * controls. Each parameter control is paired with a hidden field holding the stored parameter
 * row's Id, so a save sends that Id back and the same row is targeted instead of a new one. The
 * save handler checks the parent choice, saves page, fixed URL and parameters in one service call,
 * stores the new PageId, then adds default module instances for new application pages before
 * switching the form into edit mode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Web.UI;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.Platform
{
    public class Page : PageBase
    {
        #region Private fields

        /// <summary>
        /// Not kept across postbacks; OnLoad sets it again from PageId on every request, and the
        /// save handler sets it to true once a new page has been stored.
        /// </summary>
        bool _isEditPage;
        /// <summary>
        /// Holds the PageId property's value for this request; 0 means it has not been resolved yet
        /// or the page is new.
        /// </summary>
        int _pageId = 0;

        PageService _pageService = ServiceFactory.CreateService<PageService>();
        SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        #endregion

        #region Controls

        protected Label lblTitle;
        protected DropDownList ddlPageName;
        protected TextBox txtPageName;
        protected RequiredFieldValidator rfvPage;
        protected RequiredFieldValidator rfvPageName;
        protected TextBox txtTitle;
        protected RequiredFieldValidator rfvPageTitle;
        protected CheckBox hideTitle;
        /// <summary>
        /// Each hidden field paired with a parameter control stores the Id of the matching stored
        /// parameter row, set by the Set*Parameter helpers and read back by the Add*Parameter
        /// helpers.
        /// </summary>
        protected HiddenField hdnHideTitle;
        protected TextBox txtNavigationTitle;
        protected HiddenField hdnNavigationTitle;
        protected TextBox txtFixedUrl;
        protected RequiredFieldValidator rfvFixedUrl;
        protected RegularExpressionValidator revFixedUrl;
        protected TextBox txtQueryString;
        protected TextBox txtTitlePrefix;
        protected TextBox txtDefaultTitlePrefix;
        protected HiddenField hdnDefaultTitlePrefix;
        protected TextBox txtTitleSuffix;
        protected TextBox txtDescriptionPrefix;
        protected TextBox txtDescriptionSuffix;
        protected TextBox txtKeywords;
        protected CheckBox chkHidden;
        protected CheckBox chkNavigable;
        protected CheckBox chkEnabled;
        protected CheckBox chkIncludeInSitemap;
        protected TextBox txtPriority;
        protected RegularExpressionValidator revPriorityValidator;
        protected HiddenField hdnPriority;
        protected DropDownList ddlChangeFrequency;
        protected HiddenField hdnChangeFrequency;
        protected CheckBox chkLoginToView;
        protected DropDownList ddlParentPage;
        protected DropDownList ddlSubstitutePage;
        protected HiddenField hdnSubstitutePage;
        protected TextBox txtSubstitutePageExternalUrl;
        protected HiddenField hdnSubstitutePageExternalUrl;
        protected RegularExpressionValidator revSubstitutePageExternalUrl;
        protected CheckBox openExternalSubPageInNewWindowCheckBox;
        protected HiddenField openExternalSubPageInNewWindowHidden;
        protected DropDownList ddlTemplate;
        protected RequiredFieldValidator rfvPageTemplate;
        protected TextBox txtCustomCssClass;
        protected HiddenField hdnCustomCssClass;
        protected CheckBox chkPlaceWebAnalyticsCodeAtBottom;
        protected HiddenField hdnPlaceWebAnalyticsCodeAtBottom;
        protected CheckBox chkPageAnalyticsCode;
        protected HiddenField hdnPageAnalyticsCode;
        protected TextBox txtWebAnalyticsCode;
        protected System.Web.UI.WebControls.Image imgInfo;
        protected HiddenField hdnWebAnalyticsCode;
        protected CheckBox chkSameOriginHeader;
        protected HiddenField hdnSameOriginHeader;
        protected TextBox TxtPageSpecificStyles;
        protected HiddenField HdnPageSpecificStyles;
        protected CheckBox ChkApplyPageSpecificStylesOnly;
        protected HiddenField HdnApplyPageSpecificStylesOnly;
        protected Label lblMessage;
        protected Button btnSave;
        protected Button btnCancel;
        protected HyperLink lnkPageDesigner;
        protected HiddenField hdnTabIndex;

        #endregion

        #region Private properties

        /// <summary>
        /// Resolves the edited page's id, preferring ViewState over the "pid" query value, and
        /// caches it in _pageId; 0 means a new page.
        /// </summary>
        private int PageId
        {
            get
            {
                // Only an unresolved value triggers a lookup, so once non-zero the cached id is
                // returned without touching ViewState or the query string again.
                if (_pageId == 0)
                {
                    if (ViewState["PageId"] == null)
                    {
                        if (!string.IsNullOrEmpty(Request.QueryString["pid"]))
                        {
                            // A non-numeric pid makes Int32.Parse throw a FormatException here; an
                            // absent or empty pid leaves the id at 0.
                            _pageId = Int32.Parse(Request.QueryString["pid"], CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        _pageId = (int)ViewState["PageId"];
                    }
                }
                return _pageId;
            }
            set
            {
                // Only ViewState is written, not _pageId; while _pageId is still 0, as for a page
                // just added, the next get reads this stored value.
                ViewState["PageId"] = value;
            }
        }

        /// <summary>
        /// Any non-empty "iap" query value, whatever its text, marks the request as adding or
        /// editing an application (predefined) page.
        /// </summary>
        private bool IsApplicationPage
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["iap"]))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Protected properties

        /// <summary>
        /// Tells PageBase this form belongs to page management; the same value applies to both
        /// adding and editing.
        /// </summary>
        protected override VerticalPlatform.Core.Data.Entities.AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.PageManagement;
            }
        }

        /// <summary>
        /// Reported as Edit for both the add and edit cases, since the same form serves both.
        /// </summary>
        protected override VerticalPlatform.Core.Data.Entities.AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }
        #endregion

        #region Protected methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // List items are added only on the first request; on postbacks they come back from
            // view state, so adding them again would duplicate entries.
            if (!IsPostBack)
            {
                LoadParentPages();
                LoadTemplates();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Any positive id, from ViewState or the query string, puts the form into edit mode
            // for this request.
            if (PageId > 0)
            {
                _isEditPage = true;
            }

            if (!IsPostBack)
            {
                // Control values are loaded from the services only on the first request, so a
                // postback keeps what the user typed.
                LoadPageData();
            }

            // Clearing the label on every request keeps an old message from staying on screen
            // after a later postback.
            lblMessage.Text = string.Empty;
            // The title is rebuilt on every request, so after a first save the heading switches
            // from "Add site page" to the edit wording.
            LoadTitle();

        }

        #endregion

        #region Load data methods

        private void LoadPageData()
        {
            // In edit mode the name is fixed and the fixed URL becomes editable; in add mode the
            // reverse holds, because a fixed URL is only edited once the page exists.
            if (_isEditPage)
            {
                // Editing page
                LoadPage();
                txtPageName.ReadOnly = true;
                ddlPageName.Visible = false;
                rfvPage.Enabled = false;
                rfvPageName.Enabled = false;
                txtFixedUrl.Enabled = true;
                rfvFixedUrl.Enabled = true;
                revFixedUrl.Enabled = true;
                txtQueryString.Enabled = true;

                SetPageParameters();
            }
            else
            {
                // New page
                if (IsApplicationPage)
                {
                    LoadPredefinedPagesNotInSite();
                    txtPageName.Visible = false;
                    rfvPageName.Enabled = false;
                }
                else
                {
                    ddlPageName.Visible = false;
                    rfvPage.Enabled = false;
                }
                txtFixedUrl.Enabled = false;
                rfvFixedUrl.Enabled = false;
                revFixedUrl.Enabled = false;
                txtQueryString.Enabled = false;
            }
        }

        private void LoadPredefinedPagesNotInSite()
        {
            // Only predefined pages the current site lacks are offered, which keeps the same
            // application page from being added twice to one site.
            PredefinedPageCollection applicationPages = _pageService.GetApplicationPagesNotInSite(AdminContext.Current.Site.Id);

            // Items show the predefined page's Name and carry its Id as the value, which
            // SavePageInformation and SaveDefaultModuleInstances later parse as an integer.
            ddlPageName.DataTextField = "Name";
            ddlPageName.DataValueField = "Id";
            ddlPageName.DataSource = applicationPages;
            ddlPageName.DataBind();
        }

        private void LoadParentPages()
        {
            // The same site page list fills both the parent and the substitute dropdowns, with
            // item values being the page ids as invariant-culture strings.
            PageCollection pages = _pageService.GetSitePages(AdminContext.Current.Site.Id);
            foreach (VerticalPlatform.Core.Data.Entities.Page page in pages)
            {
                // Pages cannot have themselves as parent pages
                if (page.Id != PageId)
                {
                    ddlParentPage.Items.Add(new ListItem(page.Name, page.Id.ToString(CultureInfo.InvariantCulture)));
                    ddlSubstitutePage.Items.Add(new ListItem(page.Name, page.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        private void LoadTemplates()
        {
            // Each template's VirtualPath is the item value, which is what gets stored in
            // page.Template and later matched by SetDesignerUrl.
            foreach (PageTemplate template in PageTemplate.Templates)
            {
                ddlTemplate.Items.Add(new ListItem(template.Name, template.VirtualPath));
            }
        }

        private void LoadPage()
        {
            // A null result leaves all controls at their defaults and the designer link untouched.
            VerticalPlatform.Core.Data.Entities.Page page = _pageService.GetPage(PageId);
            if (page != null)
            {
                txtPageName.Text = page.Name;
                txtTitle.Text = page.Title;
                txtTitlePrefix.Text = page.TitlePrefix;
                txtTitleSuffix.Text = page.TitleSuffix;
                txtDescriptionPrefix.Text = page.DescriptionPrefix;
                txtDescriptionSuffix.Text = page.DescriptionSuffix;
                // Setting SelectedValue relies on LoadTemplates having already added an item with
                // this virtual path during OnInit.
                ddlTemplate.SelectedValue = page.Template;
                txtKeywords.Text = page.Keywords;
                chkHidden.Checked = page.Hidden;
                chkNavigable.Checked = page.Navigable;
                chkEnabled.Checked = page.Enabled;
                chkLoginToView.Checked = page.LogIntoView;
                txtNavigationTitle.Text = page.NavigationTitle;
                txtDefaultTitlePrefix.Text = page.DefaultTitlePrefix;

                // With no parent id, the dropdown keeps its default selection.
                if (page.ParentPageId.HasValue)
                {
                    ddlParentPage.SelectedValue = page.ParentPageId.Value.ToString(CultureInfo.InvariantCulture);
                }
                LoadFixedUrlData(page.Id);
                SetDesignerUrl(page);
            }
        }

        private void LoadTitle()
        {
            // Fetches the page again instead of reusing LoadPage's result, because this runs on
            // every request while LoadPage runs only on the first one or after a save.
            VerticalPlatform.Core.Data.Entities.Page page = _pageService.GetPage(PageId);

            string title = string.Empty;
            if (page != null)
            {
                // For a page named "Home" this yields: Edit - 'Home' page.
                title = "Edit - '" + page.Name + "' page";
            }
            else
            {
                title = "Add site page";
            }

            Title = title;
            lblTitle.Text = title;
        }

        /// <summary>
        /// Finds the template whose virtual path matches the page's template, ignoring case, and
        /// only then points the designer link at it and shows it.
        /// </summary>
        private void SetDesignerUrl(VerticalPlatform.Core.Data.Entities.Page page)
        {
            IList<PageTemplate> templates = PageTemplate.Templates;
            // Both paths are lower-cased with the invariant culture, so "~/Templates/Main.ascx"
            // matches "~/templates/main.ascx".
            PageTemplate template = templates.FirstOrDefault(t => t.VirtualPath.ToLowerInvariant() == page.Template.ToLowerInvariant());
            if (template != null)
            {
                lnkPageDesigner.NavigateUrl = Navigation.GetPageDesignerUrl(page.Id, template.Id, IsApplicationPage);
                lnkPageDesigner.Visible = true;
            }
        }

        private void LoadFixedUrlData(int pageId)
        {
            // Only a fixed URL stored for this page id under the Page content type is loaded;
            // without one, the URL, sitemap and query string controls keep their defaults.
            FixedUrl fixedUrl = _siteService.GetFixedUrl(ContentType.Page, pageId);
            if (fixedUrl != null)
            {
                txtFixedUrl.Text = fixedUrl.Url;
                chkIncludeInSitemap.Checked = fixedUrl.IncludeInSitemap;

                // An empty stored query string leaves the text box unchanged instead of writing an
                // empty value into it.
                if (!string.IsNullOrEmpty(fixedUrl.QueryString))
                {
                    txtQueryString.Text = fixedUrl.QueryString;
                }
            }
        }

        /// <summary>
        /// Copies each stored parameter into its control by type and records its Id in the paired
        /// hidden field; types with no case here are ignored, and duplicates of a type overwrite
        /// earlier ones.
        /// </summary>
        private void SetPageParameters()
        {
            PageParameterCollection pageParameters = _pageService.GetPageParameters(PageId);
            foreach (PageParameter parameter in pageParameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.WebAnalyticsCode:
                        {
                            SetTextBoxParameter(parameter, txtWebAnalyticsCode, hdnWebAnalyticsCode);
                            break;
                        }
                    case ParameterType.PlaceWebAnalyticsCodeAtBottom:
                        {
                            SetCheckBoxParameter(parameter, chkPlaceWebAnalyticsCodeAtBottom, hdnPlaceWebAnalyticsCodeAtBottom);
                            break;
                        }
                    case ParameterType.PageAnalyticsEnabled:
                        {
                            SetCheckBoxParameter(parameter, chkPageAnalyticsCode, hdnPageAnalyticsCode);
                            break;
                        }
                    case ParameterType.SubstitutePageId:
                        {
                            SetDropDownListParameter(parameter, ddlSubstitutePage, hdnSubstitutePage);
                            break;
                        }
                    case ParameterType.SubstitutePageExternalUrl:
                        {
                            SetTextBoxParameter(parameter, txtSubstitutePageExternalUrl, hdnSubstitutePageExternalUrl);
                            break;
                        }
                    case ParameterType.OpenExternalSubstitutePageInNewWindow:
                        {
                            SetCheckBoxParameter(parameter, openExternalSubPageInNewWindowCheckBox, openExternalSubPageInNewWindowHidden);
                            break;
                        }
                    case ParameterType.CustomCssClass:
                        {
                            SetTextBoxParameter(parameter, txtCustomCssClass, hdnCustomCssClass);
                            break;
                        }
                    case ParameterType.SitemapPriority:
                        {
                            SetTextBoxParameter(parameter, txtPriority, hdnPriority);
                            break;
                        }
                    case ParameterType.SitemapChangeFrequency:
                        {
                            SetDropDownListParameter(parameter, ddlChangeFrequency, hdnChangeFrequency);
                            break;
                        }
                    case ParameterType.HideTitle:
                        {
                            SetCheckBoxParameter(parameter, hideTitle, hdnHideTitle);
                            break;
                        }
                    case ParameterType.SetSameOriginHeader:
                        {
                            SetCheckBoxParameter(parameter, chkSameOriginHeader, hdnSameOriginHeader);
                            break;
                        }

                    case ParameterType.PageSpecificStyleSheet:
                        {
                            SetTextBoxParameter(parameter, TxtPageSpecificStyles, HdnPageSpecificStyles);
                            break;
                        }
                    case ParameterType.ApplyPageSpecificStyleSheetOnly:
                        {
                            SetCheckBoxParameter(parameter, ChkApplyPageSpecificStylesOnly, HdnApplyPageSpecificStylesOnly);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Selecting by value needs an item with the stored value to exist in the list, which for
        /// substitute pages comes from LoadParentPages.
        /// </summary>
        private void SetDropDownListParameter(PageParameter parameter, DropDownList ddlControl, HiddenField hdnControl)
        {
            if (parameter != null)
            {
                ddlControl.SelectedValue = parameter.ParameterValue;
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void SetTextBoxParameter(PageParameter parameter, TextBox txtControl, HiddenField hdnControl)
        {
            if (parameter != null)
            {
                txtControl.Text = parameter.ParameterValue;
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The stored text must be exactly "True", matching what AddCheckBoxParameter writes; any
        /// other value, including "true", leaves the box unchecked.
        /// </summary>
        private void SetCheckBoxParameter(PageParameter parameter, CheckBox chkControl, HiddenField hdnControl)
        {
            if (parameter != null)
            {
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);

                if (parameter.ParameterValue == "True")
                {
                    chkControl.Checked = true;
                }
                else
                {
                    chkControl.Checked = false;
                }
            }
            else
            {
                // A missing parameter clears the box but leaves the hidden Id as it was.
                chkControl.Checked = false;
            }
        }

        #endregion

        #region Save data methods

        /// <summary>
        /// Builds one parameter for each of the 13 form settings on every save, whether or not it
        /// was stored before, so the service always receives the full set.
        /// </summary>
        private PageParameterCollection GetPageParameters()
        {
            PageParameterCollection parameters = new PageParameterCollection();

            AddTextBoxParameter(parameters, ParameterType.WebAnalyticsCode, txtWebAnalyticsCode, hdnWebAnalyticsCode);
            AddCheckBoxParameter(parameters, ParameterType.PlaceWebAnalyticsCodeAtBottom, chkPlaceWebAnalyticsCodeAtBottom, hdnPlaceWebAnalyticsCodeAtBottom);
            AddCheckBoxParameter(parameters, ParameterType.PageAnalyticsEnabled, chkPageAnalyticsCode, hdnPageAnalyticsCode);
            AddDropDownParameter(parameters, ParameterType.SubstitutePageId, ddlSubstitutePage, hdnSubstitutePage);
            AddTextBoxParameter(parameters, ParameterType.SubstitutePageExternalUrl, txtSubstitutePageExternalUrl, hdnSubstitutePageExternalUrl);
            AddCheckBoxParameter(parameters, ParameterType.OpenExternalSubstitutePageInNewWindow, openExternalSubPageInNewWindowCheckBox, openExternalSubPageInNewWindowHidden);
            AddTextBoxParameter(parameters, ParameterType.CustomCssClass, txtCustomCssClass, hdnCustomCssClass);
            AddTextBoxParameter(parameters, ParameterType.SitemapPriority, txtPriority, hdnPriority);
            AddDropDownParameter(parameters, ParameterType.SitemapChangeFrequency, ddlChangeFrequency, hdnChangeFrequency);
            AddCheckBoxParameter(parameters, ParameterType.HideTitle, hideTitle, hdnHideTitle);
            AddCheckBoxParameter(parameters, ParameterType.SetSameOriginHeader, chkSameOriginHeader, hdnSameOriginHeader);
            AddTextBoxParameter(parameters, ParameterType.PageSpecificStyleSheet, TxtPageSpecificStyles, HdnPageSpecificStyles);
            AddCheckBoxParameter(parameters, ParameterType.ApplyPageSpecificStyleSheetOnly, ChkApplyPageSpecificStylesOnly, HdnApplyPageSpecificStylesOnly);
            return parameters;
        }

        private void AddDropDownParameter(PageParameterCollection parameters, ParameterType parameterType, DropDownList dropDownList, HiddenField hdnControl)
        {
            PageParameter parameter = new PageParameter();
            // An empty hidden field means no stored row was loaded, so the Id keeps its default
            // and the service receives it as a new parameter.
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = Int32.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            // For a page being added, PageId is still 0 at this point because the page has not
            // been saved yet.
            parameter.PageId = PageId;
            parameter.ParameterType = parameterType;
            // An unselected or empty item gives an empty string as the value.
            parameter.ParameterValue = dropDownList.SelectedValue;
            parameter.Enabled = true;
            parameters.Add(parameter);
        }

        private void AddTextBoxParameter(PageParameterCollection parameters, ParameterType parameterType, TextBox txtControl, HiddenField hdnControl)
        {
            PageParameter parameter = new PageParameter();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = Int32.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            parameter.PageId = PageId;
            parameter.ParameterType = parameterType;
            // The text is stored as typed, without trimming.
            parameter.ParameterValue = txtControl.Text;
            parameter.Enabled = true;
            parameters.Add(parameter);
        }

        private void AddCheckBoxParameter(PageParameterCollection parameters, ParameterType parameterType, CheckBox chkControl, HiddenField hdnControl)
        {
            PageParameter parameter = new PageParameter();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = Int32.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            parameter.PageId = PageId;
            parameter.ParameterType = parameterType;

            // The value is written as the literal "True" or "False", the exact strings
            // SetCheckBoxParameter compares against.
            if (chkControl.Checked)
            {
                parameter.ParameterValue = "True";
            }
            else
            {
                parameter.ParameterValue = "False";
            }
            parameter.Enabled = true;
            parameters.Add(parameter);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Order matters: the page must be saved and PageId set before module instances are added,
        /// and _isEditPage must stay false until SaveDefaultModuleInstances has run, since it only
        /// acts for new pages.
        /// </summary>
        protected void btnSave_click(object sender, EventArgs e)
        {
            try
            {
                // Validate page relationship. A child page cannot be selected as the parent page
                if (!ValidatePageRelationship())
                {
                    // Nothing is saved when the check fails, and the user's inputs stay on the
                    // form.
                    NotifyHelper.SetMessage("A child page of the current page is selected as the parent page. Please select a valid parent page.", "error");
                    return;
                }

                VerticalPlatform.Core.Data.Entities.Page page = SavePageInformation();
                // Storing the id in ViewState keeps later postbacks on this same page, so a second
                // click on Save edits the page instead of adding another.
                PageId = page.Id;
                SaveDefaultModuleInstances();
                // Shows the designer link right after the first save, since LoadPage had no page
                // to build it from while adding.
                SetDesignerUrl(page);

                _isEditPage = true;

                // Re-running in edit mode locks the name, enables the fixed URL fields and
                // refreshes controls and hidden Ids from what was stored.
                LoadPageData();
                SetPageParameters();

                EvlaRix.Helpers.NotifyHelper.SetMessage("Page saved.", "ok");
            }
            catch (VerticalPlatform.Core.Data.DataException ex)
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Page save failed.", "error");
                VerticalPlatform.Core.Log.Error(ex);
            }
            catch (VerticalPlatform.Core.Services.ServiceException ex)
            {
                // Service errors add their message to the notice, while data errors show only a
                // generic text.
                EvlaRix.Helpers.NotifyHelper.SetMessage("Page save failed. " + ex.Message, "error");
                VerticalPlatform.Core.Log.Error(ex);
            }
        }

        /// <summary>
        /// An empty parent selection needs no check and counts as valid.
        /// </summary>
        private bool ValidatePageRelationship()
        {
            bool validRelationship = true;

            if (!string.IsNullOrEmpty(ddlParentPage.SelectedValue))
            {
                int parentPageId = Int32.Parse(ddlParentPage.SelectedValue, CultureInfo.InvariantCulture);
                // The service's answer is negated: true from PageService.ValidatePageRelationship
                // is treated as a rejected parent choice and makes this method return false.
                validRelationship = !_pageService.ValidatePageRelationship(PageId, parentPageId);
            }

            return validRelationship;
        }

        private VerticalPlatform.Core.Data.Entities.Page SavePageInformation()
        {
            VerticalPlatform.Core.Data.Entities.Page page = null;
            // Editing loads the stored page so fields not on this form keep their values; adding
            // starts a new entity tied to the current site.
            if (_isEditPage)
            {
                page = _pageService.GetPage(PageId);
            }
            else
            {
                page = new VerticalPlatform.Core.Data.Entities.Page();
                page.SiteId = AdminContext.Current.Site.Id;

                if (IsApplicationPage)
                {
                    // For application pages both the predefined page link and the name come from
                    // the chosen dropdown item, so the page name equals the predefined page's
                    // name.
                    page.PredefinedPageId = Int32.Parse(ddlPageName.SelectedValue, CultureInfo.InvariantCulture);
                    page.Name = ddlPageName.SelectedItem.Text;
                }
                else
                {
                    page.Name = txtPageName.Text;
                }
            }

            page.Title = txtTitle.Text;
            page.TitlePrefix = txtTitlePrefix.Text;
            page.TitleSuffix = txtTitleSuffix.Text;
            page.DescriptionPrefix = txtDescriptionPrefix.Text;
            page.DescriptionSuffix = txtDescriptionSuffix.Text;
            page.Template = ddlTemplate.SelectedValue;
            page.Keywords = txtKeywords.Text;
            page.Hidden = chkHidden.Checked;
            page.Navigable = chkNavigable.Checked;
            page.Enabled = chkEnabled.Checked;
            page.LogIntoView = chkLoginToView.Checked;
            // Navigation title and default title prefix are trimmed, while the other text fields
            // are saved as typed.
            page.NavigationTitle = txtNavigationTitle.Text.Trim();
            page.DefaultTitlePrefix = txtDefaultTitlePrefix.Text.Trim();

            // Resetting to null first means clearing the parent selection removes any stored
            // parent instead of keeping the old one.
            page.ParentPageId = null;
            if (!string.IsNullOrEmpty(ddlParentPage.SelectedValue))
            {
                page.ParentPageId = Int32.Parse(ddlParentPage.SelectedValue, CultureInfo.InvariantCulture);
            }

            // For a new page page.Id is not yet assigned, so GetFixedUrl starts a new fixed URL
            // for the site.
            FixedUrl fixedUrl = GetFixedUrl(page.Id, AdminContext.Current.Site.Id);
            if (_isEditPage)
            {
                // Overwrites the untrimmed URL that GetFixedUrl copied, and sets the sitemap flag,
                // which is only applied to existing pages.
                fixedUrl.Url = txtFixedUrl.Text.Trim();
                fixedUrl.IncludeInSitemap = chkIncludeInSitemap.Checked;
            }

            // Page, fixed URL and parameters are handed to the service in one call.
            _pageService.SavePageInformation(page, fixedUrl, AdminContext.Current.Site, GetPageParameters());

            return page;
        }

        /// <summary>
        /// Reuses the stored fixed URL when the page already has one, else creates one for the Page
        /// content type and given site; either way the URL and query string are overwritten from
        /// the text boxes.
        /// </summary>
        private FixedUrl GetFixedUrl(int pageId, int siteId)
        {
            FixedUrl fixedUrl = null;
            // Ids of 0 or less skip the lookup, which is the case for a page being added.
            if (pageId > 0)
            {
                fixedUrl = _siteService.GetFixedUrl(ContentType.Page, pageId);
            }

            if (fixedUrl == null)
            {
                fixedUrl = new FixedUrl();
                fixedUrl.ContentType = ContentType.Page;
                fixedUrl.SiteId = siteId;
            }

            fixedUrl.Url = txtFixedUrl.Text;
            fixedUrl.QueryString = txtQueryString.Text;

            return fixedUrl;
        }

        private void SaveDefaultModuleInstances()
        {

            // Runs only while adding an application page, so editing never adds modules again.
            if (!_isEditPage)
            {

                if (IsApplicationPage)
                {
                    // Add default modules to the page and assign them to the contentPane
                    PredefinedPageModuleCollection defaultModules = _pageService.GetDefaultModules(Int32.Parse(ddlPageName.SelectedValue, CultureInfo.InvariantCulture));

                    // Sort order counts up in the order the defaults are returned: with three
                    // defaults they get 0, 1 and 2.
                    int sortOrder = 0;
                    foreach (var item in defaultModules)
                    {
                        Module module = _moduleService.GetModule(item.ModuleId);

                        ModuleInstance instance = new ModuleInstance();
                        // Uses the id stored after the save, which is why the save handler sets
                        // PageId before calling here.
                        instance.PageId = PageId;
                        instance.ModuleId = module.Id;
                        instance.SiteId = AdminContext.Current.Site.Id;
                        // Each instance takes its module's name as its title and goes into the
                        // pane named "contentPane".
                        instance.Title = module.Name;
                        instance.Pane = "contentPane";
                        instance.Enabled = true;
                        instance.SortOrder = sortOrder++;

                        _moduleService.SaveModuleInstance(instance);
                    }
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves for the page list without saving anything on the form.
            Navigation.ShowPageList();
        }

        #endregion
    }
}
