/*
 * Drives an admin Web Forms page that creates or edits either an article or an article template,
 * depending on the "iat" query string, and loads an existing record when "aid" is given. State
 * that must survive postbacks is kept in ViewState (edited id, tags, published and template flags,
 * location), while the associated authors list is kept in Session. The save buttons funnel into
 * SaveArticle, which validates the form, builds an Article from the controls, passes it with
 * authors, tags, settings and custom properties to ArticleService, and then uploads any thumbnail.
 * After a successful save the page reloads itself through LoadArticleDetails and round-trips the
 * fixed URL settings through SetFixedUrl and LoadFixedUrl before choosing where to redirect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;

using Control = System.Web.UI.Control;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class AddArticle : PageBase
    {
        /// <summary>
        /// Each page instance builds its own set of service objects when it is constructed, so none
        /// of them carries state from one request to the next.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private UrlService _urlService = ServiceFactory.CreateService<UrlService>();
        private TagService _tagService = ServiceFactory.CreateService<TagService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private MessagingService _messagingService = ServiceFactory.CreateService<MessagingService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        /// <summary>
        /// Besides formatting dates for display, this string is also the ContentParameterType key
        /// under which the unpublish date is written in btnPublish_Click and read back in
        /// LoadArticleDetails.
        /// </summary>
        private const string DateFormat = "MM/dd/yyyy";
        /// <summary>
        /// Only the start date is shown with hours and minutes; the published and end dates use the
        /// date-only DateFormat.
        /// </summary>
        private const string DateTimeFormat = "MM/dd/yyyy HH:mm";
        private const string PageName = "AddArticle";
        /// <summary>
        /// Index of the gvAssociatedAuthors cell whose text lnkRemove_Click parses as the author
        /// id, so that grid column must render the id as plain text.
        /// </summary>
        private const int AuthorIdCellNumber = 1;
        /// <summary>
        /// Filled from "dshvid" on every request because it is not kept in ViewState; a non-zero
        /// value makes saving and cancelling return to that vendor's tab page instead of a list
        /// page.
        /// </summary>
        private int _dashboardVendorId;
        /// <summary>
        /// Set by SetFixedUrl before it builds the settings; GetCheckBoxSetting and
        /// GetTextBoxSetting copy it into each setting, so they must run after it is assigned or
        /// they carry 0.
        /// </summary>
        private int _fixedUrlId;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Content; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Add; }
        }

        /// <summary>
        /// Kept in Session rather than ViewState under the "ArticleAuthors" key. The getter never
        /// returns null: when nothing is stored it creates an empty collection and stores it, so
        /// assigning null (as OnLoad does on a first request) simply resets the list. Handlers add
        /// and remove authors on the returned collection in place.
        /// </summary>
        public AuthorCollection ArticleAuthors
        {
            get
            {
                var amountOfAssociatedAuthors = Session["ArticleAuthors"];

                if (amountOfAssociatedAuthors != null)
                {
                    return (AuthorCollection)amountOfAssociatedAuthors;
                }
                else
                {
                    var authors = new AuthorCollection();
                    Session.Add("ArticleAuthors", authors);
                    return authors;
                }
            }

            set
            {
                Session.Add("ArticleAuthors", value);
            }
        }

        /// <summary>
        /// Null while the article has not been saved yet. It is set from "aid" on the first request
        /// and again after each successful save, and InitializeContentBasedArticles, the author
        /// grid binding and the publish logic all branch on it.
        /// </summary>
        private int? EditedArticleId
        {
            get
            {
                var articleId = ViewState["EditedArticleId"];

                if (articleId != null)
                {
                    return Convert.ToInt32(articleId, CultureInfo.InvariantCulture);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                ViewState["EditedArticleId"] = value;
            }
        }

        /// <summary>
        /// Created lazily and stored back at once, so later changes to the returned object are kept
        /// in ViewState. LoadArticleTags fills it from the tag service and PopulateArticleTags
        /// reconciles it with the list box before a save.
        /// </summary>
        private TagInformation ArticleTagInformation
        {
            get
            {
                var tagInformation = ViewState["ArticleTagInformation"];

                if (tagInformation != null)
                {
                    return (TagInformation)tagInformation;
                }
                else
                {
                    var articleTagInformation = new TagInformation();
                    ViewState["ArticleTagInformation"] = articleTagInformation;
                    return articleTagInformation;
                }
            }

            set
            {
                ViewState["ArticleTagInformation"] = value;
            }
        }

        /// <summary>
        /// Defaults to false when nothing is stored. LoadArticleDetails sets it from the article
        /// and forces it back to false when the article cannot be published, and btnPublish_Click
        /// uses it to choose between publishing and unpublishing.
        /// </summary>
        private bool IsPublished
        {
            get
            {
                var published = ViewState["IsPublished"];

                if (published != null)
                {
                    return Convert.ToBoolean(published, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
            }

            set
            {
                ViewState["IsPublished"] = value;
            }
        }

        /// <summary>
        /// OnLoad recomputes this from the "iat" query string on every request, so the stored value
        /// only serves code that runs later in the same request.
        /// </summary>
        private bool IsArticleTemplate
        {
            get
            {
                var template = ViewState["IsArticleTemplate"];

                if (template != null)
                {
                    return Convert.ToBoolean(template, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
            }

            set
            {
                ViewState["IsArticleTemplate"] = value;
            }
        }

        /// <summary>
        /// When nothing is stored the getter returns a new GeoLocation without saving it, unlike
        /// ArticleTagInformation, so only an explicit assignment puts a location into ViewState.
        /// </summary>
        private GeoLocation ArticleLocation
        {
            get
            {
                var articleLocation = ViewState["ArticleLocation"];

                if (articleLocation != null)
                {
                    return (GeoLocation)articleLocation;
                }
                else
                {
                    return new GeoLocation();
                }
            }

            set
            {
                ViewState["ArticleLocation"] = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Title = "Add Article";

            // On postbacks the author list is rebound from the service while keeping the current
            // selection, so authors enabled since the first request become selectable.
            if (IsPostBack)
            {
                LoadAuthorsDropDownList();
            }
            
            // The value is compared case-insensitively: "true" or "TRUE" selects template mode,
            // while any other value, such as "1", or a missing parameter selects article mode.
            if (!String.IsNullOrEmpty(Request.QueryString["iat"]))
            {
                if (Request.QueryString["iat"].ToLowerInvariant() == "true")
                {
                    IsArticleTemplate = true;
                    ddlArticleTemplates.Enabled = false;                   
                    lnkLocations.Visible = false;
                    imageManager.Visible = false;
                }
                else
                {
                    IsArticleTemplate = false;
                }
            }
            else
            {
                IsArticleTemplate = false;
            }

            // The value must be an integer; Convert.ToInt32 throws FormatException on any other
            // text.
            if (!String.IsNullOrEmpty(Request.QueryString["dshvid"]))
             {
                 _dashboardVendorId = Convert.ToInt32(Request.QueryString["dshvid"], CultureInfo.InvariantCulture);
             }

            // Exposes the mode to client script as "True" or "False"; OnPreRender publishes this
            // hidden field's ClientID.
            hdnIsArticleTemplate.Value = IsArticleTemplate.ToString();
            // Uses the "Add" titles here; LoadArticleDetails later calls SetPageTitle(true) in
            // edit mode, which replaces them.
            SetPageTitle(false);
           
            // Template mode hides everything tied to a live article (publishing, associations,
            // metadata, fixed URL, article data), while article mode hides the section-lock and
            // reordering options that only templates store.
            if (IsArticleTemplate)
            {
                chkExternalArticle.Enabled = false;
                fixedUrlRow.Visible = false;
                passwordRow.Visible = false;
                liPreviewUrl.Visible = false;
                btnSave.Text = "Save Template";
                divArticleData.Visible = false;
                trArticleTemplate.Visible = false;
                btnPublish.Visible = false;
                reviewPublishButton.Visible = false;
                acpArticleProperty.Visible = false;
                lnkAssociate.Visible = false;
                lnkMetadata.Visible = false;
                addNewAuthor.Visible = false;
            }
            else
            {
                chkIsLockedSections.Visible = false;
                lblIsAllowedAddNewSections.Visible = false;
                lblIsSectionReorderEnable.Visible = false;
                chkIsSectionReorderEnable.Visible = false;
            }

            if (!IsPostBack)
            {
                // Clears any author list left in Session by an earlier visit; the getter then
                // hands out a fresh empty collection.
                ArticleAuthors = null;

                // load article types
                var articleTypes = _articleService.GetSiteArticleTypes(AdminContext.Current.Site.Id);
                ddlArticleType.DataValueField = "Id";
                ddlArticleType.DataTextField = "ArticleTypeName";
                ddlArticleType.DataSource = articleTypes;
                ddlArticleType.DataBind();

                // "-100" is the sentinel for no selection, and it is checked in
                // IsArticleTypeAndTitleAvailable, ValidateData, btnAssociateAuthor_Click and
                // LoadAuthorsDropDownList. It is inserted after DataBind so the rebinding does not
                // discard it.
                ddlArticleType.Items.Insert(0, new ListItem("-Select Article Type-", "-100"));

                // load site authors
                var authors = _articleService.GetEnabledAuthors(AdminContext.Current.Site.Id);
                ddlAuthors.DataSource = authors;
                ddlAuthors.DataBind();
                ddlAuthors.Items.Insert(0, new ListItem("-Select Author-", "-100"));

                // With no article types at all, the page only shows an info message and skips both
                // the edit and the new-article setup.
                if (articleTypes.Count > 0)
                {
                    // The selected type fills the template dropdown and, for articles only, tells
                    // the custom property panel which type's properties to display.
                    if (!String.IsNullOrEmpty(ddlArticleType.SelectedValue))
                    {
                        var articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
                        LoadTemplates(articleTypeId);

                        if (!IsArticleTemplate)
                        {
                            acpArticleProperty.ArticleTypeId = articleTypeId;
                            acpArticleProperty.DisplayArticleTypeCustomProperties();
                        }
                    }

                    // A present "aid" switches to edit mode; int.Parse throws on non-numeric text.
                    // EditedArticleId is assigned before LoadArticleDetails because that method
                    // and the author grid's RowDataBound read it to decide edit-mode behaviour.
                    if (!string.IsNullOrEmpty(Request.QueryString["aid"]))
                    {
                        btnPublish.Enabled = true;
                        reviewPublishButton.Enabled = true;
                        addNewAuthor.Visible = false;

                        int articleId = int.Parse(Request.QueryString["aid"], CultureInfo.InvariantCulture);
                        hdnArticleId.Value = articleId.ToString(CultureInfo.InvariantCulture);
                        EditedArticleId = articleId;
                        LoadArticleDetails(articleId);
                        LoadFixedUrl(articleId);
                        ddlArticleTemplates.Enabled = false;

                        imageManager.NavigateUrl = Navigation.GetImageManagerPage(ContentType.Article, articleId);
                        
                        // The same dictionary is reused after Clear, so both the associate link
                        // and the metadata link carry the article content type and id.
                        var queryStrings = new Dictionary<string, string>();
                        queryStrings.Add("ctid", ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture));
                        queryStrings.Add("cid", articleId.ToString(CultureInfo.InvariantCulture));
                        lnkAssociate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateContent, queryStrings);

                        queryStrings.Clear();
                        queryStrings.Add("ctid", ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture));
                        queryStrings.Add("cid", articleId.ToString(CultureInfo.InvariantCulture));
                        lnkMetadata.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentMetadata, queryStrings);

                        if (!IsArticleTemplate)
                        {
                            lnkLocations.Visible = true;
                            lnkLocations.NavigateUrl = Navigation.GetArticleLocationPageUrl(articleId);
                        }

                        // The review publish popup receives only the article id.
                        var reviewTypeQueryStrings = new Dictionary<string, string>();
                        reviewTypeQueryStrings.Add("aid", articleId.ToString(CultureInfo.InvariantCulture));
                        reviewPublishButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ReviewGift, reviewTypeQueryStrings);
                    }
                    else
                    {
                        // A new article has no id yet, so the links, fixed URL rows, publishing
                        // and section editing that need one stay hidden or disabled until the
                        // first save.
                        lnkAssociate.Visible = false;
                        fixedUrlRow.Visible = false;
                        passwordRow.Visible = false;
                        liPreviewUrl.Visible = false;
                        btnPublish.Enabled = false;
                        reviewPublishButton.Enabled = false;
                        btnAddEditSections.Enabled = false;
                        imgArticle.Visible = false;
                        addNewAuthor.Visible = true;
                        addNewAuthor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AuthorList, null);
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Please add an article type before adding articles.", "info");
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The script is registered once per request and turns control ClientIDs and type
            // settings into client-side globals. The selected article type, which may be the
            // "-100" placeholder, decides the short-title flag; it stays false when the type has
            // no such parameter.
            if (!Page.ClientScript.IsStartupScriptRegistered("SetAddArticleClientIds"))
            {
                var spansShortTitle = false;
                var selectedValue = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
                var spansShortTitleValue = _articleService.GetArticleTypeParameter(selectedValue, ParameterType.ArticleTypeSettingsIsShortTitleRequired);
                if (spansShortTitleValue != null)
                {
                    spansShortTitle = Convert.ToBoolean(spansShortTitleValue.Value, CultureInfo.InvariantCulture);
                }

               // Booleans are written with bool.ToString, giving "True" or "False". txtSynopsisId
               // and txtSummaryId both hold the summary text box's ClientID, so both globals name
               // the same control.
               var clientScript = "<script>" +
                  "txtTitleId = \"" + txtTitle.ClientID + "\";" +
                  "subTitleTextId = \"" + subTitleText.ClientID + "\";" +
                  "txtSummaryId = \"" + txtSummary.ClientID + "\";" +
                  "txtFixedUrlId = \"" + txtFixedUrl.ClientID + "\";" +
                  "txtDatePublishedId = \"" + txtDatePublished.ClientID + "\";" +
                  "txtThumbnailImageCode = \"" + txtThumbnailImageCode.ClientID + "\";" +
                  "fuThumbnailImage = \"" + fuThumbnailImage.ClientID + "\";" +
                  "ddlArticleType= \"" + ddlArticleType.ClientID + "\";" +
                  "imgArticle=\"" + imgArticle.ClientID + "\";" +
                  "shortTitleRequired=\"" + spansShortTitle.ToString() + "\";" +
                  "hdnIsArticleTemplate=\"" + hdnIsArticleTemplate.ClientID + "\";" +
                  "siteId =\"" + AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture) + "\";" +
                  "txtShortTitleId = \"" + txtShortTitle.ClientID + "\";" +
                  "txtSynopsisId=\"" + txtSummary.ClientID + "\";" +
                  "</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "SetAddArticleClientIds", clientScript);
            }
        }

        /// <summary>
        /// Fills the form from the stored article and puts the page into edit mode. It runs on the
        /// first request with "aid" and again after every successful save or publish, so each
        /// visibility setting it makes overrides the earlier ones. The publishability check near
        /// the end overrides the published-state display made before it.
        /// </summary>
        private void LoadArticleDetails(int articleId)
        {
            var mediaService = ServiceFactory.CreateService<MediaService>();
            ddlArticleType.Enabled = false;
            SetPageTitle(true);

            var article = _articleService.GetArticle(articleId);

            // Runs before the type is selected in the dropdown; for content-based types it hides
            // the fixed URL rows and the section buttons.
            InitializeContentBasedArticles(article.TypeId);
            ddlArticleType.SelectedValue = article.TypeId.ToString(CultureInfo.InvariantCulture);
            txtTitle.Text = article.Title;
            subTitleText.Text = article.SubTitle;
            txtShortTitle.Text = article.ShortTitle;
            txtSummary.Text = article.Summary;
            // The code is lowercased here and in SaveArticle, so the shown and the saved value
            // match.
            txtThumbnailImageCode.Text = article.ThumbnailImageCode != null ? article.ThumbnailImageCode.ToLower() : string.Empty;
            IsPublished = article.Published;
            chkIsDefaultArticle.Checked = IsDefaultArticle(article);
            chkExcludeFromSearch.Checked = article.ExcludeFromSearch;

            // The unpublish date is stored as a content parameter whose type key is DateFormat;
            // when one exists its value is shown in the disable-date field.
            var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article, articleId, DateFormat);
            if (contentParameter != null)
            {
                disableDate.Visible = true;
                disableDateLabel.Visible = true;
                disableDate.Text = contentParameter.ContentParameterValue;
            }

            var articleMediaPath = mediaService.GetContentTypeMediaPath(AdminContext.Current.Site, ContentType.Article);

            if (!string.IsNullOrEmpty(article.ThumbnailImageCode))
            {
                // The image URL is the media path, then the code, then the service's default
                // extension; CacheBust is applied to that path.
                var imagePath = articleMediaPath + article.ThumbnailImageCode + mediaService.DefaultImageExtension;
                imgArticle.ImageUrl = PathHelper.CacheBust(imagePath);
            }

            // The article's four Flag values plus a fifth argument of 0 become the location kept
            // in ViewState and handed back to the service on save.
            ArticleLocation = new GeoLocation(article.Flag1, article.Flag2, article.Flag3, article.Flag4, 0);

            // A null ExternalUrlId converts to 0 through Convert.ToInt32. External articles have
            // no sections or fixed URL here, so those controls are hidden or disabled.
            if (article.IsExternal)
            {
                var urlService = ServiceFactory.CreateService<UrlService>();
                var url = urlService.GetUrlByUrlId(Convert.ToInt32(article.ExternalUrlId, CultureInfo.InvariantCulture));
                chkExternalArticle.Checked = true;
                if (url != null)
                {
                    txtExternalUrl.Text = url.UrlText;
                }

                chkNewWindow.Checked = article.OpenInNewWindow;
                txtExternalUrl.Enabled = true;
                chkNewWindow.Enabled = true;
                fixedUrlRow.Visible = false;
                passwordRow.Visible = false;
                liPreviewUrl.Visible = false;
                btnAddEditSections.Enabled = false;
                btnSaveAndEdit.Enabled = false;
                chkIsDefaultArticle.Enabled = false;
            }

            // A published article offers "Unpublish". An unpublished one offers the review popup
            // when its type has review types, and a direct "Publish" button otherwise.
            if (IsPublished == true)
            {
                lblPublished.Text = "Yes";
                btnPublish.Text = "Unpublish";
                reviewPublishButton.Visible = false;
                btnPublish.Visible = true;
                addNewAuthor.Visible = false;
            }
            else
            {
                lblPublished.Text = "No";
                addNewAuthor.Visible = true;
                addNewAuthor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AuthorList, null);

                if (ReviewTypeArticle(article.TypeId))
                {
                    reviewPublishButton.Visible = true;
                    btnPublish.Visible = false;
                }
                else
                {
                    btnPublish.Text = "Publish";
                    btnPublish.Visible = true;
                    reviewPublishButton.Visible = false;
                }
            }

            // The start date keeps its time of day; the end date is shown without one, and an
            // unset date leaves its text box empty.
            txtDatePublished.Text = article.DatePublished.ToString(DateFormat, CultureInfo.CurrentCulture);

            if (article.StartDate.HasValue)
            {
                txtStartDate.Text = article.StartDate.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
            }
            else
            {
                txtStartDate.Text = string.Empty;
            }

            if (article.EndDate.HasValue)
            {
                txtEndDate.Text = article.EndDate.Value.ToString(DateFormat, CultureInfo.CurrentCulture);
            }
            else
            {
                txtEndDate.Text = string.Empty;
            }


            // Replaces whatever author list is in Session with the authors stored for the article
            // before the grid is rebound.
            ArticleAuthors = _articleService.GetAuthorsByArticle(articleId);
            RefreshAuthorList();
            LoadFeaturedIdentifier(article.FeaturedIdentifier);

            // LoadTemplates changes nothing in template mode, so the template dropdown is refilled
            // only for articles.
            LoadTemplates(article.TypeId);
            if (IsArticleTemplate)
            {
                ddlArticleTemplates.Enabled = false;
                var articleSettings = _articleService.GetArticleSettings(articleId);

                // Each setting row's Id goes into a hidden field so that GetArticleSettings sends
                // the same Id on the next save. Only the exact text "True" checks a box.
                foreach (var articleSetting in articleSettings)
                {
                    switch (articleSetting.ArticleSettingName)
                    {
                        case "EnableSectionReordering":
                            {
                                hdnIsSectionReorderEnable.Value = articleSetting.Id.ToString(CultureInfo.InvariantCulture);
                                if (articleSetting.ArticleSettingValue == "True")
                                {
                                    chkIsSectionReorderEnable.Checked = true;
                                }
                                else
                                {
                                    chkIsSectionReorderEnable.Checked = false;
                                }

                                break;
                            }

                        case "LockedSections":
                            {
                                hdnIsLockedSections.Value = articleSetting.Id.ToString(CultureInfo.InvariantCulture);
                                if (articleSetting.ArticleSettingValue == "True")
                                {
                                    chkIsLockedSections.Checked = true;
                                }
                                else
                                {
                                    chkIsLockedSections.Checked = false;
                                }

                                break;
                            }
                    }
                }

                trArticleTemplate.Visible = false;
                btnPublish.Visible = false;
                reviewPublishButton.Visible = false;
                lnkAssociate.Visible = false;
            }
            else
            {
                if (article.ArticleTemplateId.HasValue)
                {
                    // An article made from a template shows only that template's title. The values
                    // "-1" and "-2" are not positive, so btnSave_Click and btnSaveAndEdit_Click
                    // treat them as no new template choice, and SaveArticle then keeps the stored
                    // ArticleTemplateId.
                    ddlArticleTemplates.Items.Clear();
                    Article template = _articleService.GetArticle(Int32.Parse(article.ArticleTemplateId.ToString(), CultureInfo.InvariantCulture));
                    if (template != null)
                    {
                        ddlArticleTemplates.Items.Add(new ListItem(template.Title, "-1"));
                    }
                    else
                    {
                        ddlArticleTemplates.Items.Add(new ListItem("- Template Not Available -", "-2"));
                    }
                }

                acpArticleProperty.ArticleTypeId = article.TypeId;
                acpArticleProperty.ArticleId = articleId;
                acpArticleProperty.IsExternalArticle = article.IsExternal;
                LoadArticleTags(articleId);
            }

            // Runs after the published-state display: when the article has no sections, is not
            // external and its type is not content-based, the page shows it as unpublished and
            // disables both publish buttons.
            if (!IsArticleCanPublish(article.Id))
            {
                IsPublished = false;
                lblPublished.Text = "No";
                btnPublish.Text = "Publish";
                btnPublish.Enabled = false;
                reviewPublishButton.Enabled = false;
            }

            // The hidden required-field flags are updated only when the type defines the
            // parameter; otherwise they keep their previous value.
            var shortTitleParameterValue = _articleService.GetArticleTypeParameter(article.TypeId, ParameterType.ArticleTypeSettingsIsShortTitleRequired);
            if (shortTitleParameterValue != null)
            {
                var shortTitleParameterValueBool = Convert.ToBoolean(shortTitleParameterValue.Value, CultureInfo.InvariantCulture);
                hdnSortTitleRequired.Value = shortTitleParameterValueBool.ToString();
            }

            var synopsisParameterValue = _articleService.GetArticleTypeParameter(article.TypeId, ParameterType.ArticleTypeSettingsIsSypnosisRequired);
            if (synopsisParameterValue != null)
            {
                var synopsisParameterValueBool = Convert.ToBoolean(synopsisParameterValue.Value, CultureInfo.InvariantCulture);
                hdnSynopsisRequired.Value = synopsisParameterValueBool.ToString();
            }

            // Once an article has been loaded it can no longer be switched between external and
            // internal on this page.
            chkExternalArticle.Enabled = false;
        }

        /// <summary>
        /// Picks one of four headings from edit versus add and template versus article, and sets
        /// both the browser title and the header label.
        /// </summary>
        private void SetPageTitle(bool isEdit)
        {
            if (isEdit && IsArticleTemplate)
            {
                Title = "Edit Article Template";
                lblHeader.Text = "Edit Article Template";
            }
            else if (isEdit && !IsArticleTemplate)
            {
                Title = "Edit Article";
                lblHeader.Text = "Edit Article";
            }
            else if (!isEdit && !IsArticleTemplate)
            {
                Title = "Add New Article";
                lblHeader.Text = "Add New Article";
            }
            else
            {
                Title = "Add New Article Template";
                lblHeader.Text = "Add New Article Template";
            }
        }
        private void RefreshAuthorList()
        {
            // Binding fires gvAssociatedAuthors_RowDataBound for each author, which fills the
            // verification checkbox in edit mode.
            gvAssociatedAuthors.DataSource = ArticleAuthors;
            gvAssociatedAuthors.DataBind();
        }

        /// <summary>
        /// Shows the stored fixed URL, its preview link and the values of the keys "Password",
        /// "RedirectEnabled" and "RedirectUrl"; other keys are ignored. Each shown setting's Id
        /// lands in a hidden field so that SetFixedUrl updates the same setting rows. When the
        /// article has no fixed URL the controls are left as they were.
        /// </summary>
        private void LoadFixedUrl(int articleId)
        {
            var fixedUrlInformation = _fixedUrlService.GetFixedUrlInformation(ContentType.Article, articleId);

            if (fixedUrlInformation != null && fixedUrlInformation.FixedUrl != null)
            {
                var fixedUrl = fixedUrlInformation.FixedUrl;
                txtFixedUrl.Text = fixedUrl.Url;

                string previewUrl = _articleService.GetPublicPreviewUrl(fixedUrl);
                lnkPreviewUrl.NavigateUrl = previewUrl;
                lnkPreviewUrl.Text = previewUrl;

                var fixedUrlSettingCollection = fixedUrlInformation.FixedUrlSettingCollection;

                if (fixedUrlSettingCollection != null && fixedUrlSettingCollection.Any())
                {
                    foreach (var fixedUrlSetting in fixedUrlSettingCollection)
                    {
                        switch (fixedUrlSetting.FixedUrlSettingKey)
                        {
                            case "Password":
                                {
                                    ShowTextBoxSetting(fixedUrlSetting, txtFixedUrlPassword, fixedUrlPasswordHidden);
                                    break;
                                }

                            case "RedirectEnabled":
                                {
                                    ShowCheckBoxSetting(fixedUrlSetting, enableUrlRedirect, enableUrlRedirectHidden);
                                    break;
                                }

                            case "RedirectUrl":
                                {
                                    ShowTextBoxSetting(fixedUrlSetting, redirectUrl, redirectUrlHidden);
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the three fixed URL settings from the form back to storage. btnSave_Click calls
        /// it after the article save and before LoadFixedUrl, so the values just entered are saved
        /// and then read back along with their Ids. Nothing is saved when the site service returns
        /// no fixed URL.
        /// </summary>
        private void SetFixedUrl(int articleId)
        {
            var fixedUrl = _siteService.GetFixedUrl(ContentType.Article, articleId);

            if (fixedUrl != null)
            {
                txtFixedUrl.Text = fixedUrl.Url;

                string previewUrl = _articleService.GetPublicPreviewUrl(fixedUrl);
                lnkPreviewUrl.NavigateUrl = previewUrl;
                lnkPreviewUrl.Text = previewUrl;

                // Must be set before the settings below are built, because each of them copies
                // this field.
                _fixedUrlId = fixedUrl.Id;

                var settingCollection = new FixedUrlSettingCollection();

                var enableRedirectSetting = GetCheckBoxSetting("RedirectEnabled", enableUrlRedirect, enableUrlRedirectHidden);
                var redirectUrlSetting = GetTextBoxSetting("RedirectUrl", redirectUrl, redirectUrlHidden);
                var passwordSetting = GetTextBoxSetting("Password", txtFixedUrlPassword, fixedUrlPasswordHidden);

                settingCollection.Add(enableRedirectSetting);
                settingCollection.Add(redirectUrlSetting);
                settingCollection.Add(passwordSetting);

                _fixedUrlService.SaveFixedUrlSettings(settingCollection);
            }
        }



        /// <summary>
        /// An empty hidden field leaves Id at its default; a stored Id comes from the hidden field
        /// that ShowCheckBoxSetting filled. The value is "True" or "False", the same text
        /// ShowCheckBoxSetting compares against.
        /// </summary>
        private FixedUrlSetting GetCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl)
        {
            var setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlId;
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
            setting.Enabled = true;
            return setting;
        }

        /// <summary>
        /// Like GetCheckBoxSetting, but the value is the trimmed text of the box.
        /// </summary>
        private FixedUrlSetting GetTextBoxSetting(string settingKey, TextBox txtControl, HiddenField hdnControl)
        {
            var setting = new FixedUrlSetting();
            setting.FixedUrlId = _fixedUrlId;
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                setting.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }

            setting.FixedUrlSettingKey = settingKey;
            setting.FixedUrlSettingValue = txtControl.Text.Trim();
            setting.SiteId = AdminContext.Current.Site.Id;
            setting.Enabled = true;
            return setting;
        }

        /// <summary>
        /// Lighter checks used only as the template fallback in SaveArticle. Both messages are
        /// joined into one, so a blank title with no type selected gives "Please enter the 'Title'.
        /// Please select an article type."
        /// </summary>
        private bool IsArticleTypeAndTitleAvailable()
        {
            bool isValid = true;
            string emptyMessage = string.Empty;

            if (string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                emptyMessage = "Please enter the 'Title'. ";
                isValid = false;
            }
            var selectedValue = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
            if (selectedValue == -100)
            {
                emptyMessage += "Please select an article type.";
                isValid = false;
            }
            if (!String.IsNullOrEmpty(emptyMessage))
            {
                NotifyHelper.SetMessage(emptyMessage, "error");
            }

            return isValid;
        }

        /// <summary>
        /// GetArticles with true is the same call LoadTemplates uses to list templates, so any
        /// result means the type already has a template. Only new templates are refused; an edited
        /// one has an id and passes.
        /// </summary>
        private bool IsTemplateAlreadyDefined()
        {
            var articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
            if (!EditedArticleId.HasValue && _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true).Count > 0)
            {
                NotifyHelper.SetMessage("A template already defined for this article type.", "error");
                return true;
            }

            return false;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Nothing is saved unless the page validators and the custom property panel both pass.
            if (Page.IsValid && acpArticleProperty.IsValid(true))
            {
                int savedArticleId = -1;
                bool isError;
                bool isWarning;

                // Only a real template id, greater than 0, means the new article is built from a
                // template. The "-100" placeholder and the edit-mode values "-1" and "-2" take the
                // plain save path.
                if (!String.IsNullOrEmpty(ddlArticleTemplates.SelectedValue) && Int32.Parse(ddlArticleTemplates.SelectedValue, CultureInfo.InvariantCulture) > 0)
                {
                    savedArticleId = SaveArticle(IsPublished, true, out isError, out isWarning);

                    if (!isError)
                    {
                        // Storing the new id first puts the page into edit mode for
                        // LoadArticleDetails and for the fixed URL round trip that follows.
                        EditedArticleId = savedArticleId;
                        LoadArticleDetails(savedArticleId);
                        SetFixedUrl(savedArticleId);
                        LoadFixedUrl(savedArticleId);

                        if (!IsArticleTemplate && !chkExternalArticle.Checked)
                        {
                            fixedUrlRow.Visible = true;
                            passwordRow.Visible = true;
                            liPreviewUrl.Visible = true;
                            imgArticle.Visible = true;
                        }
                    }
                }
                else
                {
                    savedArticleId = SaveArticle(IsPublished, false, out isError, out isWarning);

                    if (!isError)
                    {
                        EditedArticleId = savedArticleId;
                        LoadArticleDetails(savedArticleId);
                        SetFixedUrl(savedArticleId);
                        LoadFixedUrl(savedArticleId);

                        if (!IsArticleTemplate && !chkExternalArticle.Checked)
                        {
                            fixedUrlRow.Visible = true;
                            passwordRow.Visible = true;
                            liPreviewUrl.Visible = true;
                        }

                        // Re-applies the content-based visibility rules for the saved article's
                        // type, since LoadArticleDetails ran before the fixed URL rows were
                        // switched on.
                        var article = _articleService.GetArticle(savedArticleId);
                        if (article != null)
                        {
                            InitializeContentBasedArticles(article.TypeId);
                        }
                    }
                }

                // Redirect priority: a vendor dashboard origin wins; otherwise a save without a
                // warning returns to the list. A warning keeps an internal article on the page so
                // the message stays visible, while an external article still returns to the list.
                // For example, an article whose type has no default article, saved without the
                // default box checked, stays on the page.
                if (!isError && _dashboardVendorId != 0)
                {
                    Response.Redirect(Navigation.GetVendorTabPageUrl(_dashboardVendorId));
                }

                else if (!isError && !isWarning)
                {
                    if (IsArticleTemplate)
                    {
                        Response.Redirect(Navigation.GetArticleTemplateListUrl());
                    }
                    else
                    {
                        Response.Redirect(Navigation.GetArticleListUrl());
                    }
                }
                else if (!isError && chkExternalArticle.Checked)
                {
                    if (IsArticleTemplate)
                    {
                        Response.Redirect(Navigation.GetArticleTemplateListUrl());
                    }
                    else
                    {
                        Response.Redirect(Navigation.GetArticleListUrl());
                    }
                }
            }
        }

        /// <summary>
        /// Runs each check in turn and stops at the first failure, setting one message. The date
        /// parsing checks are skipped for templates, but the start-after-end check applies in both
        /// modes whenever both dates parse.
        /// </summary>
        private bool ValidateData()
        {
            if (!Page.IsValid)
            {
                return false;
            }

            if (!acpArticleProperty.IsValid(true))
            {
                return false;
            }

            var articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);

            if (articleTypeId == -100)
            {
                NotifyHelper.SetMessage("Please select an article type.", "error");
                return false;
            }

            // Repeats IsTemplateAlreadyDefined so that a new template for a type that already has
            // one fails here too.
            if (IsArticleTemplate && ddlArticleType.Items.Count > 0)
            {
                var articleCollection = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);
                if (!EditedArticleId.HasValue && articleCollection.Count > 0)
                {
                    NotifyHelper.SetMessage("A template already defined for this article type.", "error");
                    return false;
                }
            }

            var shortTitleParameterValue = _articleService.GetArticleTypeParameter(articleTypeId, ParameterType.ArticleTypeSettingsIsShortTitleRequired);

            if (shortTitleParameterValue != null)
            {
                // The type parameter is a text boolean; when it is true, a blank or
                // whitespace-only short title fails.
                if (Convert.ToBoolean(shortTitleParameterValue.Value, CultureInfo.InvariantCulture) == true && txtShortTitle.Text.Trim() == string.Empty)
                {
                    NotifyHelper.SetMessage("The short title is mandatory for this article type.", "error");
                    txtShortTitle.Focus();
                    return false;
                }
            }

            var synopsisParameterValue = _articleService.GetArticleTypeParameter(articleTypeId, ParameterType.ArticleTypeSettingsIsSypnosisRequired);

            if (synopsisParameterValue != null)
            {
                if (Convert.ToBoolean(synopsisParameterValue.Value, CultureInfo.InvariantCulture) == true && txtSummary.Text.Trim() == string.Empty)
                {
                    NotifyHelper.SetMessage("The synopsis is mandatory for this article type.", "error");
                    txtSummary.Focus();
                    return false;
                }
            }
            
            if (chkExternalArticle.Checked && txtExternalUrl.Text.Trim() == string.Empty)
            {
                NotifyHelper.SetMessage("Please enter the external URL.", "error");
                txtExternalUrl.Focus();
                return false;
            }

            if (!String.IsNullOrEmpty(txtDatePublished.Text.Trim()) && !IsArticleTemplate)
            {
                DateTime result = new DateTime();

                bool isValid = DateTime.TryParse(@txtDatePublished.Text, out result);

                if (!isValid)
                {
                    NotifyHelper.SetMessage("Please enter a valid published date.", "error");

                    return false;
                }
            }

            if (!String.IsNullOrEmpty(txtStartDate.Text.Trim()) && !IsArticleTemplate)
            {
                DateTime result = new DateTime();

                bool isValid = DateTime.TryParse(@txtStartDate.Text, out result);

                if (!isValid)
                {
                    NotifyHelper.SetMessage("Please enter a valid start date.", "error");

                    return false;
                }
            }

            if (!String.IsNullOrEmpty(txtEndDate.Text.Trim()) && !IsArticleTemplate)
            {
                DateTime result = new DateTime();

                bool isValid = DateTime.TryParse(@txtEndDate.Text, out result);

                if (!isValid)
                {
                    NotifyHelper.SetMessage("Please enter a valid end date.", "error");

                    return false;
                }
            }

            if (!string.IsNullOrEmpty(txtStartDate.Text.Trim()) && !string.IsNullOrEmpty(txtEndDate.Text.Trim()))
            {
                DateTime startDate = new DateTime();
                DateTime endDate = new DateTime();

                if (DateTime.TryParse(@txtStartDate.Text, out startDate) && (DateTime.TryParse(@txtEndDate.Text, out endDate)))
                {
                    if (startDate > endDate)
                    {
                        NotifyHelper.SetMessage("Start date cannot be greater than end date.", "warning");
                        return false;
                    }
                }
            }

            // UploadImage uses the code as the file name, so a chosen file without a code is
            // refused.
            if (string.IsNullOrEmpty(txtThumbnailImageCode.Text.Trim()) && fuThumbnailImage.HasFile)
            {
                NotifyHelper.SetMessage("Thumbnail Image Name field is should not be empty.", "error");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the identifier as a bit mask: 4 selects the first option, 2 the second and 1 the
        /// third. For example, 6 selects the first two options and leaves the third as it was.
        /// Options are only ever selected here, never cleared.
        /// </summary>
        private void LoadFeaturedIdentifier(int identifier)
        {
            int home = identifier & 4;
            int landingpage = identifier & 2;
            int homesearch = identifier & 1;

            if (home == 4)
            {
                chklFeaturedSettings.Items[0].Selected = true;
            }

            if (landingpage == 2)
            {
                chklFeaturedSettings.Items[1].Selected = true;
            }

            if (homesearch == 1)
            {
                chklFeaturedSettings.Items[2].Selected = true;
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Uses the same destination order as after a save: vendor dashboard, then the template
            // list, then the article list.
            if (_dashboardVendorId != 0)
            {
                Response.Redirect(Navigation.GetVendorTabPageUrl(_dashboardVendorId));
            }
            else if (IsArticleTemplate)
            {
                Response.Redirect(Navigation.GetArticleTemplateListUrl());
            }
            else
            {
                Response.Redirect(Navigation.GetArticleListUrl());
            }                
        }

        protected void btnAssociateAuthor_Click(object sender, EventArgs e)
        {
            // The placeholder value "-100" is reported as an error, and the list is then reset and
            // the grid rebound as in every other case.
            var authorId = Convert.ToInt32(ddlAuthors.SelectedValue, CultureInfo.InvariantCulture);

            if (authorId == -100)
            {
                NotifyHelper.SetMessage("Please select an author to associate.", "error");
            }

            if (ddlAuthors.Items.Count > 0 && (authorId != -100))
            {
                // ddlAuthors.SelectedValue is authorId

                var author = _articleService.GetAuthor(authorId);

                // Duplicates are detected by author Id; a duplicate produces a warning and leaves
                // the list unchanged.
                var exists = false;

                foreach (var MyAuthor in ArticleAuthors)
                {
                    if (MyAuthor.Id == author.Id)
                    {
                        exists = true;
                        var authorExistsMessage = "The author '" +
                                                  MyAuthor.FirstName + " " + MyAuthor.LastName +
                                                  " ' has already been associated.";
                        NotifyHelper.SetMessage(authorExistsMessage, "warning");
                        break;
                    }
                }

                if (!exists)
                {
                    ArticleAuthors.Add(author);
                }
            }

            ddlAuthors.SelectedIndex = 0;
            RefreshAuthorList();
        }

        protected void lnkRemove_Click(object sender, EventArgs e)
        {
            // Walks from the clicked link to its cell and then to the grid row, relying on the
            // link sitting directly inside a data control cell.
            GridViewRow gvRow = (GridViewRow)((DataControlFieldCell)((LinkButton)sender).Parent).Parent;
            int authorId = Convert.ToInt32(gvRow.Cells[AuthorIdCellNumber].Text, CultureInfo.InvariantCulture);

            // Only the first matching author is removed, and the loop stops right after, so the
            // enumeration does not continue over the changed collection.
            foreach (var author in ArticleAuthors)
            {
                if (author.Id == authorId)
                {
                    ArticleAuthors.Remove(author);
                    break;
                }
            }

            RefreshAuthorList();
        }        

        /// <summary>
        /// Switches the form between external and internal article. Checking the box enables the
        /// URL and new-window fields, ticks new-window by default and hides section and fixed URL
        /// features. Unchecking shows the fixed URL row and preview again only for saved articles;
        /// a null EditedArticleId makes the greater-than-zero comparison false.
        /// </summary>
        protected void chkExternalArticle_CheckedChanged(object sender, EventArgs e)
        {
            // load custom properties
            if (!string.IsNullOrEmpty(ddlArticleType.SelectedValue))
            {
                acpArticleProperty.ArticleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
            }
            else
            {
                acpArticleProperty.ArticleTypeId = 0;
            }

            if (chkExternalArticle.Checked == true)
            {
                txtExternalUrl.Enabled = true;
                txtExternalUrl.Focus();
                chkNewWindow.Enabled = true;
                chkNewWindow.Checked = true;
                btnAddEditSections.Enabled = false;
                fixedUrlRow.Visible = false;
                passwordRow.Visible = false;
                liPreviewUrl.Visible = false;
                btnSaveAndEdit.Enabled = false;
                chkIsDefaultArticle.Enabled = false;
                acpArticleProperty.IsExternalArticle = true;
            }
            else
            {
                acpArticleProperty.IsExternalArticle = false;
                txtExternalUrl.Enabled = false;
                chkNewWindow.Enabled = false;
                if (EditedArticleId > 0)
                {
                    fixedUrlRow.Visible = true;
                    passwordRow.Visible = false;
                    liPreviewUrl.Visible = true;
                    btnAddEditSections.Enabled = true;
                }
                btnSaveAndEdit.Enabled = true;
                ddlAuthors.Enabled = true;
                btnAssociateAuthor.Enabled = true;

                chkIsDefaultArticle.Enabled = true;
            }
        }
        
        protected void btnAddEditSections_Click(object sender, EventArgs e)
        {
            // Section editing needs a saved article, so nothing happens before the first save.
            if (EditedArticleId.HasValue)
            {
                Response.Redirect(Navigation.GetAddArticleSections(EditedArticleId, IsArticleTemplate));
            }
        }

        /// <summary>
        /// Handles three cases. A publishable unpublished article is saved as published, with an
        /// empty published date filled with today. A published article gets today recorded as its
        /// disable date under the DateFormat key and is then saved as unpublished. Anything else,
        /// including an unsaved article, gets an error message. Both save paths pass useTemplate
        /// false, so SaveArticle keeps the stored template link.
        /// </summary>
        protected void btnPublish_Click(object sender, EventArgs e)
        {
            bool hasError;
            bool isWarning;

            if (IsArticleCanPublish(EditedArticleId) && IsPublished == false)
            {
                // If published date is empty save current date
                if (String.IsNullOrEmpty(txtDatePublished.Text.Trim()))
                {
                    txtDatePublished.Text = DateTime.Now.ToString(DateFormat, CultureInfo.CurrentCulture);
                }

                SaveArticle(true, false, out hasError, out isWarning);

                if (!hasError && EditedArticleId.HasValue)
                {
                    LoadArticleDetails(EditedArticleId.Value);
                }
            }
            else if (IsPublished)
            {
                var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article, EditedArticleId.Value, DateFormat);
                if (contentParameter != null)
                {
                    contentParameter.ContentParameterType = DateFormat;
                    contentParameter.ContentParameterValue = DateTime.Now.ToString(DateFormat, CultureInfo.CurrentCulture);
                    contentParameter.Enabled = true;
                    _contentService.SaveContentParameter(contentParameter);
                }
                else
                {
                    var parameter = new ContentParameter();
                    parameter.ContentId = EditedArticleId.Value;
                    parameter.ContentTypeId = ContentType.Article;
                    parameter.ContentParameterType = DateFormat;
                    parameter.ContentParameterValue = DateTime.Now.ToString(DateFormat, CultureInfo.CurrentCulture);
                    parameter.Enabled = true;
                    _contentService.SaveContentParameter(parameter);
                }

                SaveArticle(false, false, out hasError, out isWarning);

                if (!hasError && EditedArticleId.HasValue)
                {
                    LoadArticleDetails(EditedArticleId.Value);
                }
            }
            else
            {
                NotifyHelper.SetMessage("Can not publish article without sections", "error");
            }
        }

        protected void btnAddTag_Click(object sender, EventArgs e)
        {            
            // Tags stay only in the list box until a save, where PopulateArticleTags merges them
            // into ArticleTagInformation.
            if (!String.IsNullOrWhiteSpace(txtSelectArticleTags.Text))
            {
                var articleTag = new ListItem(txtSelectArticleTags.Text.Trim());

                // ListItem equality compares both Text and Value, and these items are created from
                // text alone, so the duplicate test is an exact, case-sensitive match on the
                // trimmed name.
                if (!lstArticleTags.Items.Contains(articleTag))
                {
                    lstArticleTags.Items.Add(articleTag);
                }
                else
                {
                    NotifyHelper.SetMessage("The tag already exists", "warning");
                }
            }

            txtSelectArticleTags.Text = string.Empty;
        }
        protected void btnRemoveTag_Click(object sender, EventArgs e)
        {
            if (lstArticleTags.SelectedItem != null)
            {
                lstArticleTags.Items.Remove(lstArticleTags.SelectedItem);
            }
        }

        /// <summary>
        /// Publishable only for a saved article that has a configuration entity and that is either
        /// marked external in the checkbox, has at least one section, or has a content-based type.
        /// A null id returns false.
        /// </summary>
        private bool IsArticleCanPublish(int? articleId)
        {
            bool validStatus = false;
            if (articleId != null)
            {
                var article = _articleService.GetArticleConfigurationEntity(articleId.Value);
                var articleTypeModel = _articleService.GetArticle(articleId.Value);
                var articleType = _articleService.GetArticleType(articleTypeModel.TypeId);
                if (article != null)
                {
                    if (chkExternalArticle.Checked)
                    {
                        validStatus = true;
                    }
                    else if (article.Sections.Count > 0)
                    {
                        validStatus = true;
                    }
                    else if (articleType.ContentBased)
                    {
                        validStatus = true;
                    }
                }
            }

            return validStatus;
        }

        /// <summary>
        /// Refreshes everything that depends on the type: the required short-title and synopsis
        /// flags, the template list, the content-based visibility and, for articles, the custom
        /// property panel.
        /// </summary>
        protected void ddlArticleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
            var shortTitleParameterValue = _articleService.GetArticleTypeParameter(articleTypeId, ParameterType.ArticleTypeSettingsIsShortTitleRequired);

            if (shortTitleParameterValue != null)
            {
                var shortTitleParameterValueBool = Convert.ToBoolean(shortTitleParameterValue.Value, CultureInfo.InvariantCulture);
                hdnSortTitleRequired.Value = shortTitleParameterValueBool.ToString();
            }

            var synopsisParameterValue = _articleService.GetArticleTypeParameter(articleTypeId, ParameterType.ArticleTypeSettingsIsSypnosisRequired);

            if (synopsisParameterValue != null)
            {
                var synopsisParameterValueBool = Convert.ToBoolean(synopsisParameterValue.Value, CultureInfo.InvariantCulture);
                hdnSynopsisRequired.Value = synopsisParameterValueBool.ToString();
            }

            LoadTemplates(articleTypeId);
            InitializeContentBasedArticles(articleTypeId);
            if (!IsArticleTemplate)
            {
                acpArticleProperty.ArticleTypeId = articleTypeId;
                acpArticleProperty.DisplayArticleTypeCustomProperties();
            }
        }

        /// <summary>
        /// Only articles can be based on a template, so in template mode the dropdown is left
        /// untouched. Each template is listed under its id, which btnSave_Click later parses and
        /// checks for being greater than 0.
        /// </summary>
        private void LoadTemplates(int articleTypeId)
        {
            if (!IsArticleTemplate)
            {
                ddlArticleTemplates.Items.Clear();
                ddlArticleTemplates.Items.Add(new ListItem("-Select Template-", "-100"));
                var articles = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);

                if (articles != null)
                {
                    foreach (var article in articles)
                    {
                        ddlArticleTemplates.Items.Add(new ListItem(article.Title, article.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
        }
        /// <summary>
        /// Saves with the same template rule as btnSave_Click and then goes straight to the section
        /// editor for the returned id. It relies on SaveArticle's own validation, since it does not
        /// check Page.IsValid first.
        /// </summary>
        protected void btnSaveAndEdit_Click(object sender, EventArgs e)
        {
            bool isError;
            int articleId;
            bool isWarning;

            if (!String.IsNullOrEmpty(ddlArticleTemplates.SelectedValue) && Int32.Parse(ddlArticleTemplates.SelectedValue, CultureInfo.InvariantCulture) > 0)
            {
                articleId = SaveArticle(IsPublished, true, out isError, out isWarning);
            }
            else
            {
                articleId = SaveArticle(IsPublished, false, out isError, out isWarning);
            }

            if (!isError)
            {
                Response.Redirect(Navigation.GetAddArticleSections(articleId, IsArticleTemplate));
            }
        }

        /// <summary>
        /// Reuses a stored Url whose name matches the entered text. Otherwise it builds one named
        /// after the article title, with the previous ExternalUrlId as its Id so that record is
        /// targeted. It passes no fixed URL or settings and false for template use, template flag
        /// and default article, then copies url.Id into the article after the save.
        /// </summary>
        private void SaveExternalArticle(Article article)
        {
            Url url = _urlService.GetUrlByUrlName(txtExternalUrl.Text);
            if (url == null)
            {
                url = new Url();
                if (article.ExternalUrlId.HasValue)
                {
                    url.Id = Convert.ToInt32(article.ExternalUrlId, CultureInfo.InvariantCulture);
                }

                url.UrlName = article.Title;
                url.UrlText = txtExternalUrl.Text.Trim();
                url.UrlTypeId = UrlType.External;
            }

            var customPropertyCollection = acpArticleProperty.GetArticleCustomPropertyCollection();
            PopulateArticleTags(article.Id);
            _articleService.SaveArticle(article, ArticleAuthors, url, null, false, false, AdminContext.Current.Site.Id, null, false, customPropertyCollection, ArticleLocation, ArticleTagInformation);
            article.ExternalUrlId = url.Id;
        }

        /// <summary>
        /// Returns null for ordinary articles. Templates always get exactly two settings,
        /// LockedSections and EnableSectionReordering, each carrying the Id saved in its hidden
        /// field, or 0 when that field is empty.
        /// </summary>
        private ArticleSettingCollection GetArticleSettings(Article article)
        {
            ArticleSettingCollection articleSettings = null;

            if (article.IsArticleTemplate)
            {
                int savedLockedSettingSavedId = 0;
                int savedReorderSettingSavedId = 0;

                if (!string.IsNullOrEmpty(hdnIsLockedSections.Value))
                {
                    savedLockedSettingSavedId = int.Parse(hdnIsLockedSections.Value, CultureInfo.InvariantCulture);
                }

                if (!string.IsNullOrEmpty(hdnIsSectionReorderEnable.Value))
                {
                    savedReorderSettingSavedId = int.Parse(hdnIsSectionReorderEnable.Value, CultureInfo.InvariantCulture);
                }

                articleSettings = new ArticleSettingCollection();

                if (chkIsLockedSections.Checked == true)
                {
                    articleSettings.Add(GetArticleSetting("True", "LockedSections", article, savedLockedSettingSavedId));
                }
                else
                {
                    articleSettings.Add(GetArticleSetting("False", "LockedSections", article, savedLockedSettingSavedId));
                }

                if (chkIsSectionReorderEnable.Checked == true)
                {
                    articleSettings.Add(GetArticleSetting("True", "EnableSectionReordering", article, savedReorderSettingSavedId));
                }
                else
                {
                    articleSettings.Add(GetArticleSetting("False", "EnableSectionReordering", article, savedReorderSettingSavedId));
                }
            }

            return articleSettings;
        }

        /// <summary>
        /// TemplateArticleId is taken from the article as it is when the setting is built.
        /// </summary>
        private ArticleSetting GetArticleSetting(string value, string key, Article article, int settingId)
        {
            ArticleSetting setting = new ArticleSetting();
            setting.Id = settingId;
            setting.ArticleSettingName = key;
            setting.ArticleSettingValue = value;
            setting.TemplateArticleId = article.Id;
            setting.Enabled = true;

            return setting;
        }

        /// <summary>
        /// Central save used by every save and publish handler. It returns the saved article id, or
        /// 0 when validation fails, in which case isError is set. isWarning reports that an
        /// article's type has no default article; the warning text is added to the success message.
        /// The thumbnail upload runs after the save so that the id can be put into the image code.
        /// </summary>
        private int SaveArticle(bool isPublish, bool useTemplate, out bool isError, out bool isWarning)
        {
            int articleId = default(int);
            isError = false;
            isWarning = false;

            var warningMessage = string.Empty;
            var selectedValue = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);

            if (!IsArticleTemplate)
            {
                // A selected value of 0 skips the default-article check; the placeholder "-100"
                // does not.
                if (selectedValue != 0 && !chkIsDefaultArticle.Checked)
                {
                    if (!_articleService.IsDefaultArticleAssociatedWithArticleType(selectedValue))
                    {
                        isWarning = true;
                        warningMessage += " Warning..! This article type doesn't have a default article.";
                    }
                }
            }

            if (!isError)
            {
                // Templates that fail the full validation get a second chance with only the title,
                // type and one-template-per-type checks, so the full date and required-field rules
                // do not block them.
                if (ValidateData() || (IsArticleTemplate && IsArticleTypeAndTitleAvailable() && !IsTemplateAlreadyDefined()))
                {
                    Article article = new Article();
                    if (EditedArticleId.HasValue)
                    {
                        article.Id = Convert.ToInt32(EditedArticleId, CultureInfo.InvariantCulture);
                    }

                    article.Title = txtTitle.Text.Trim();
                    article.SubTitle = subTitleText.Text.Trim();
                    article.ShortTitle = txtShortTitle.Text.Trim();
                    article.SiteId = AdminContext.Current.Site.Id;
                    article.ThumbnailImageCode = txtThumbnailImageCode.Text.Trim().ToLower();
                    article.Summary = StringHelper.FixHtmlTagErrors(txtSummary.Text.Trim());
                    article.TypeId = Int32.Parse(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
                    article.IsExternal = chkExternalArticle.Checked;
                    article.IsArticleTemplate = IsArticleTemplate;
                    article.OpenInNewWindow = chkNewWindow.Checked;
                    article.ExcludeFromSearch = chkExcludeFromSearch.Checked;
                    article.SearchContentModified = true;

                    if (useTemplate)
                    {
                        article.ArticleTemplateId = Int32.Parse(ddlArticleTemplates.SelectedValue, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Keeps an existing template link when no new template is chosen; for a
                        // new article the lookup uses Id 0 and a template id is set only if the
                        // service returns an article.
                        Article editedArticle = _articleService.GetArticle(article.Id);
                        if (editedArticle != null)
                        {
                            article.ArticleTemplateId = editedArticle.ArticleTemplateId;
                        }
                    }
                    article.Published = isPublish;

                    string datePublished = txtDatePublished.Text.Trim();
                    if (!string.IsNullOrEmpty(datePublished))
                    {
                        // An empty published date becomes the current time, while empty start and
                        // end dates are left unset on the article.
                        article.DatePublished = Convert.ToDateTime(datePublished, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        article.DatePublished = DateTime.Now;
                    }

                    string startDate = txtStartDate.Text.Trim();
                    if (!string.IsNullOrEmpty(startDate))
                    {
                        article.StartDate = Convert.ToDateTime(startDate, CultureInfo.InvariantCulture);
                    }

                    string endDate = txtEndDate.Text.Trim();
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        article.EndDate = Convert.ToDateTime(endDate, CultureInfo.InvariantCulture);
                    }

                    // Computed after the dates are set, since the enabled status is derived from
                    // the filled-in article.
                    article.Enabled = _articleService.CheckArticleEnabledStatus(article);

                    int featuredIdentifier = _articleService.GetFeaturedIdentifier(false, chklFeaturedSettings.Items[0].Selected, chklFeaturedSettings.Items[1].Selected, chklFeaturedSettings.Items[2].Selected);
                    // When none of the three featured options is selected, the identifier is taken
                    // from the service's default call with the first flag true instead of 0.
                    if (featuredIdentifier == 0)
                    {
                        featuredIdentifier = _articleService.GetFeaturedIdentifier(true, false, false, false);
                    }
                    article.FeaturedIdentifier = featuredIdentifier;

                    if (article.IsExternal)
                    {
                        SaveExternalArticle(article);
                    }
                    else
                    {
                        // The tags are reconciled before the service save, using article.Id as it
                        // stands at that point.
                        var customPropertyCollection = acpArticleProperty.GetArticleCustomPropertyCollection();
                        PopulateArticleTags(article.Id);
                        var articleSettings = GetArticleSettings(article);
                        _articleService.SaveArticle(article, ArticleAuthors, null, articleSettings, useTemplate, IsArticleTemplate, AdminContext.Current.Site.Id, txtFixedUrl.Text.Trim(),
                                                    chkIsDefaultArticle.Checked, customPropertyCollection, ArticleLocation, ArticleTagInformation);

                        // The display logic result replaces the enabled status computed before the
                        // save.
                        article.Enabled = _articleService.ApplyArticleDisplayLogic(article, false);

                        // Queues a search update that names this article as the changed content
                        // and collections as the affected type; this happens only for internal
                        // articles, as does the success message.
                        var modifiedArticle = new ModifiedSearchContentDataInformation();
                        modifiedArticle.AffectedContentType = ContentType.Collection;
                        modifiedArticle.ChangedContentType = ContentType.Article;
                        modifiedArticle.ChangedContentId = article.Id;
                        _messagingService.QueueSearchableDataModifiedContent(modifiedArticle);

                        if (IsArticleTemplate)
                        {
                            NotifyHelper.SetMessage("Article Template '" + txtTitle.Text.Trim() + "' is saved.", "ok");
                        }
                        else
                        {
                            var articleMessage = "Article '" + txtTitle.Text.Trim() + "' is saved.";
                            if (isWarning)
                            {
                                articleMessage += warningMessage;
                            }

                            NotifyHelper.SetMessage(articleMessage, "ok");

                        }
                    }

                    // Callers store this as EditedArticleId and use it for redirects, so for a new
                    // article the saved id must be on the object after the service call.
                    articleId = article.Id;
                }
                else
                {
                    isError = true;
                }
            }

            UploadImage(articleId);
            return articleId;
        }

        /// <summary>
        /// An article is the default when its type's default-article parameter holds its id as
        /// text; for example, the value "42" matches only article 42.
        /// </summary>
        private bool IsDefaultArticle(Article article)
        {
            var defaultArticleTypeSetting = _articleService.GetArticleTypeParameter(article.TypeId, ParameterType.ArticleTypeSettingsIsDefaultArticle);

            bool isDefaultValue = false;
            if (article != null && defaultArticleTypeSetting != null)
            {
                string articleIdStr = article.Id.ToString(CultureInfo.InvariantCulture);
                if (defaultArticleTypeSetting.Value == articleIdStr)
                {
                    isDefaultValue = true;
                }
            }

            return isDefaultValue;
        }

        /// <summary>
        /// Content-based types have no sections or fixed URL, so those rows and both section
        /// buttons are hidden. Other types show both buttons, but section editing stays disabled
        /// until the article has an id.
        /// </summary>
        private void InitializeContentBasedArticles(int articleTypeId)
        {
            ArticleType articleType = _articleService.GetArticleType(articleTypeId);
            if (articleType != null && articleType.ContentBased)
            {
                fixedUrlRow.Visible = false;
                passwordRow.Visible = false;
                liPreviewUrl.Visible = false;
                btnSaveAndEdit.Visible = false;
                btnAddEditSections.Visible = false;
            }
            else
            {
                if (EditedArticleId.HasValue)
                {
                    btnSaveAndEdit.Visible = true;
                    btnAddEditSections.Visible = true;
                }
                else
                {
                    btnSaveAndEdit.Visible = true;
                    btnAddEditSections.Visible = true;
                    btnAddEditSections.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Stores the service's tag information in ViewState so that PopulateArticleTags can
        /// compare the saved tags with the list box later.
        /// </summary>
        private void LoadArticleTags(int articleId)
        {
            ArticleTagInformation = _tagService.GetTagInformation(ContentType.Article, articleId);

            lstArticleTags.Items.Clear();
            foreach (var articleTag in ArticleTagInformation.Tags)
            {
                lstArticleTags.Items.Add(new ListItem(articleTag.TagName));
            }
        }

        /// <summary>
        /// Brings ArticleTagInformation in line with the list box and does nothing when both are
        /// empty. Saved tags missing from the list are removed, a ContentTag is created when none
        /// exists, and list names not yet present are added as new tags owned by the logged-in
        /// user.
        /// </summary>
        private void PopulateArticleTags(int articleId)
        {
            var articleTags = ArticleTagInformation;
            if (lstArticleTags.Items.Count > 0 || articleTags.Tags.Count > 0)
            {
                if (articleTags.Content != null)
                {
                    for (int i = 0; i < articleTags.Tags.Count; i++)
                    {
                        ListItem item = new ListItem(articleTags.Tags[i].TagName);
                        if (!lstArticleTags.Items.Contains(item))
                        {
                            // Stepping i back after RemoveAt re-checks the element that moved into
                            // slot i. With tags a, b, c and only c in the list, a and b are both
                            // removed at index 0 and c is kept.
                            articleTags.Tags.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    var contentTag = new ContentTag();
                    contentTag.SiteId = SiteId;
                    contentTag.ContentType = ContentType.Article;
                    contentTag.ContentId = articleId;
                    contentTag.Enabled = true;
                    articleTags.Content = contentTag;
                }

                foreach (ListItem lstItem in lstArticleTags.Items)
                {
                    string articleTagName = lstItem.Text;
                    if (!string.IsNullOrEmpty(articleTagName) && articleTags.Tags.FirstOrDefault(t => t.TagName == articleTagName) == null)
                    {
                        var user = _userService.GetUser(AdminContext.Current.LoggedUser.AspnetUserId.Value);
                        var tag = new VerticalPlatform.Core.Data.Entities.Tag();
                        tag.IsPublicUser = false;
                        tag.TagName = articleTagName;
                        tag.Enabled = true;
                        tag.UserId = user.Id;
                        // A ContentTag created just above has not been saved here, so its Id is
                        // whatever a new ContentTag starts with.
                        tag.ContentTagId = articleTags.Content.Id;
                        articleTags.Tags.Add(tag);
                    }
                }
            }
            ArticleTagInformation = articleTags;
        }

        /// <summary>
        /// Does nothing without a chosen file. The lowercased code becomes the file name, with
        /// "[articleid]" replaced by the id, so "img-[articleid]" for article 15 becomes "img-15".
        /// The extension comes from the uploaded file's name, and the using block disposes the
        /// media service proxy after the single upload.
        /// </summary>
        private void UploadImage(int articleId)
        {
            if (fuThumbnailImage.HasFile)
            {
                var imageCode = txtThumbnailImageCode.Text.Trim().ToLower();
                if (imageCode.Contains("[articleid]"))
                {
                    imageCode = imageCode.Replace("[articleid]", articleId.ToString(CultureInfo.InvariantCulture));
                }

                Authentication authentication = new Authentication();
                authentication.Token = Helpers.Configuration.GetMediaSiteAuthToken();                
                var service = new VpMediaService();
                service.AuthenticationValue = authentication;

                using (service)
                {
                    string siteCode = AdminContext.Current.Site.Code;
                    string ext = System.IO.Path.GetExtension(fuThumbnailImage.FileName);
                    int contentType = (int)ContentType.Article;

                    service.UploadContentImageWithFileNameAndExtension(siteCode, contentType, fuThumbnailImage.FileBytes, imageCode, ext, true);
                }
            }
        }

        /// <summary>
        /// True when the site defines at least one review type for the article's type;
        /// LoadArticleDetails then offers the review popup instead of direct publishing.
        /// </summary>
        private bool ReviewTypeArticle(int articleTypeId)
        {
            bool hasReviews = false;
            
            var articleType = _articleService.GetArticleType(articleTypeId);
            ReviewTypeCollection reviews = _articleService.GetReviewTypeBySiteIdArticleType(base.SiteId, articleType);

            if (reviews.Count > 0)
            {
                hasReviews = true;
            }

            return hasReviews;
        }

        protected void gvAssociatedAuthors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped. In edit mode each row shows the stored
            // article-author link id and its verified state, and "0" stands for an author that has
            // no stored link yet, which is always the case for a new article.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkVerified = e.Row.FindControl("chkVerified") as CheckBox;

                if (EditedArticleId.HasValue && chkVerified != null)
                {
                    Author author = e.Row.DataItem as Author;

                    var articleAuthor = _articleService.GetArticleAuthor((int)EditedArticleId, (int)author.Id);
                    var lblArticleAuthorId = e.Row.FindControl("lblArticleAuthorId") as Label;

                    if (articleAuthor != null)
                    {
                        lblArticleAuthorId.Text = articleAuthor.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lblArticleAuthorId.Text = "0";
                    }

                    chkVerified.Checked = ((articleAuthor != null) && articleAuthor.Verified);
                }
                else
                {
                    var lblArticleAuthorId = e.Row.FindControl("lblArticleAuthorId") as Label;
                    lblArticleAuthorId.Text = "0";
                }
            }
        }

        /// <summary>
        /// The setting's Id goes into the hidden field so that GetCheckBoxSetting sends it back on
        /// the next save; only the exact text "True" checks the box.
        /// </summary>
        private void ShowCheckBoxSetting(FixedUrlSetting setting, CheckBox chkControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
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
        /// As with ShowCheckBoxSetting, the hidden field keeps the Id for the next save, and the
        /// stored text is shown unchanged.
        /// </summary>
        private void ShowTextBoxSetting(FixedUrlSetting setting, TextBox txtControl, HiddenField hdnControl)
        {
            hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            txtControl.Text = setting.FixedUrlSettingValue;
        }

        /// <summary>
        /// Reads the selection before DataBind replaces the items, then restores it. In both
        /// branches the "-100" placeholder is inserted after binding so that it sits at index 0; a
        /// real selection stays on its item when the placeholder shifts it down.
        /// </summary>
        private void LoadAuthorsDropDownList()
        {
            //keep the selected index
            var authorId = Convert.ToInt32(ddlAuthors.SelectedValue, CultureInfo.InvariantCulture);

            var authors = _articleService.GetEnabledAuthors(AdminContext.Current.Site.Id);
            ddlAuthors.DataSource = authors;
            ddlAuthors.DataBind();

            if (authorId != -100)
            {
                ddlAuthors.SelectedValue = authorId.ToString();
                ddlAuthors.Items.Insert(0, new ListItem("-Select Author-", "-100"));
            }
            else
            {
                ddlAuthors.Items.Insert(0, new ListItem("-Select Author-", "-100"));
                ddlAuthors.SelectedIndex = 0;
            }
        }
    }
}
