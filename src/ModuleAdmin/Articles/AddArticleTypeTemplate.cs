/*
 * Runs a dialog that links an article type to a template article and, optionally, to an article
 * detail page. On first load it registers a client script and fetches the site's ArticleDetail
 * pages. It drops pages that other templates already use and pages with a predefined id, binds the
 * rest, then fills the template list. When atypeid and aid in the query string match an existing
 * link, the dialog switches to edit mode and preselects that link's values. OnSave loads or
 * creates the record for the chosen pair, checks whether the page selection differs from the
 * stored one before overwriting it, saves, and rewrites the template article's fixed URL only when
 * the page changed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class AddArticleTypeTemplate : DialogBase
    {
        /// <summary>
        /// Starts as the add title; SetArticleTypeTemplateDetails switches it to the edit title
        /// when an existing record is found, so Title depends on that method having run in the same
        /// request.
        /// </summary>
        private string _popupTitle = "Add Article Type Template";

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        private const string ArticleDetailModuleName = "ArticleDetail";

        /// <summary>
        /// Value of the placeholder items in both drop-downs; GetAssociatedPage and
        /// AssociatedPageChanged compare against it to mean that no page is chosen.
        /// </summary>
        private const string EmptyPageValue = "-1";

        protected Label articleTypeName;

        protected DropDownList articleTypeTemplates;

        protected RequiredFieldValidator templateValidator;

        protected DropDownList articleDetailPages;

        protected CheckBox enabled;

        public override string Title
        {
            get
            {
                return this._popupTitle;
            }
        }

        /// <summary>
        /// Holds the list index of the page placeholder across postbacks; LoadPages stores it right
        /// after inserting the placeholder at position 0, so on a normal load it is "0". Empty
        /// stored text falls back to EmptyPageValue.
        /// </summary>
        private string EmptyPageSelectionIndex
        {
            get
            {
                if (string.IsNullOrEmpty(this.ViewState["EmptyPageSelectionIndex"].ToString()))
                {
                    return AddArticleTypeTemplate.EmptyPageValue;
                }
                else
                {
                    return this.ViewState["EmptyPageSelectionIndex"].ToString();
                }
            }
            set
            {
                this.ViewState["EmptyPageSelectionIndex"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs only on the first request; on postback the drop-downs are restored from view
            // state, so the user's selections reach OnSave intact.
            if (!base.IsPostBack)
            {
                // The key check stops the same script tag from being emitted twice within one
                // page.
                if (!this.Page.ClientScript.IsStartupScriptRegistered("RegisterJavaScript"))
                {
                    this.Page.ClientScript.RegisterStartupScript(typeof(string), "RegisterJavaScript", "<script type=\"text/javascript\" src=\"" + base.ResolveUrl("~/Js/ArticleTemplatePageSelection.js") + "\"></script>");
                }
                // The same collection is filtered in place by LoadPages and then handed to
                // SetArticleTypeTemplateDetails, so the edit-mode page preselection can only match
                // pages that survived filtering.
                VerticalPlatform.Core.Data.Collections.PageCollection pages = this._pageService.GetPages(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id, "ArticleDetail");
                this.LoadPages(pages);
                this.SetArticleTypeTemplateDetails(pages);
            }
        }

        /// <summary>
        /// Binds only when pages remain, then always inserts and selects the placeholder at index
        /// 0, so a site with no usable pages still shows a single "- Select Page -" option.
        /// </summary>
        private void LoadPages(VerticalPlatform.Core.Data.Collections.PageCollection pages)
        {
            this.FilterPages(pages);
            if (pages.Count > 0)
            {
                this.articleDetailPages.DataSource = pages;
                this.articleDetailPages.DataValueField = "Id";
                this.articleDetailPages.DataTextField = "Title";
                this.articleDetailPages.DataBind();
            }
            ListItem listItem = new ListItem("- Select Page -", AddArticleTypeTemplate.EmptyPageValue);
            listItem.Selected = true;
            this.articleDetailPages.Items.Insert(0, listItem);
            // After the insert the selected index is 0, so "0" is stored and written into both
            // arguments of the client onchange handler.
            this.EmptyPageSelectionIndex = Convert.ToString(this.articleDetailPages.SelectedIndex, CultureInfo.InvariantCulture);
            this.articleDetailPages.Attributes.Add("onchange", "return ConfirmPageChange(this, " + this.EmptyPageSelectionIndex + ", " + this.EmptyPageSelectionIndex + ");");
        }

        /// <summary>
        /// Mutates the given collection. It removes pages with a predefined page id, and pages
        /// already used by any template on the site except the page held by the record named by
        /// atypeid and aid, so that page stays selectable. Example: templates sit on pages 5 and 7
        /// and the one on 7 is being edited; page 5 is removed and page 7 is kept.
        /// </summary>
        private void FilterPages(VerticalPlatform.Core.Data.Collections.PageCollection pagesToFilter)
        {
            VerticalPlatform.Core.Data.Collections.ArticleTypeTemplateCollection articleTypeTemplates = this._articleService.GetArticleTypeTemplatesForSite(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id);
            // Stays 0 in add mode or when the edited record has no page, so every page used by a
            // template is removed.
            int currentAssignedPageId = 0;
            if (!string.IsNullOrEmpty(base.Request.QueryString["atypeid"]) && !string.IsNullOrEmpty(base.Request.QueryString["aid"]))
            {
                int articleTypeId = int.Parse(base.Request.QueryString["atypeid"], CultureInfo.InvariantCulture);
                int templateId = int.Parse(base.Request.QueryString["aid"], CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate = this._articleService.GetArticleTypeTemplate(articleTypeId, templateId);
                if (articleTypeTemplate != null && articleTypeTemplate.PageId.HasValue)
                {
                    currentAssignedPageId = articleTypeTemplate.PageId.Value;
                }
            }
            VerticalPlatform.Core.Data.Collections.PageCollection pagesToRemove = new VerticalPlatform.Core.Data.Collections.PageCollection();
            VerticalPlatform.Core.Data.Collections.PageCollection systemPages = new VerticalPlatform.Core.Data.Collections.PageCollection();
            // Matches are collected into separate collections first; AddRange fully enumerates the
            // lazy Where queries before the loops below remove items, so pagesToFilter is never
            // changed while it is being enumerated.
            pagesToRemove.AddRange(
                pagesToFilter.Where(p =>
                    articleTypeTemplates.FirstOrDefault(at => at.PageId == p.Id) != null &&
                    p.Id != currentAssignedPageId));
            systemPages.AddRange(
                pagesToFilter.Where(p => p.PredefinedPageId.HasValue));

            foreach (VerticalPlatform.Core.Data.Entities.Page predefinedPage in systemPages)
            {
                pagesToFilter.Remove(predefinedPage);
            }
            foreach (VerticalPlatform.Core.Data.Entities.Page pageToRemove in pagesToRemove)
            {
                pagesToFilter.Remove(pageToRemove);
            }
        }

        /// <summary>
        /// Fills the template drop-down and, in edit mode, the stored template, page and enabled
        /// state. Template articles come from GetArticles(siteId, templateSiteId), which start as
        /// the current site and the article type id. If the type has a content-to-content link of
        /// article type to article type, the first linked type's site id and id are used instead,
        /// so the templates are read from that linked type.
        /// </summary>
        private void SetArticleTypeTemplateDetails(VerticalPlatform.Core.Data.Collections.PageCollection pages)
        {
            int templateId = 0;
            int siteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;
            int articleTypeId = int.Parse(base.Request.QueryString["atypeid"], CultureInfo.InvariantCulture);
            int templateSiteId = articleTypeId;
            this.articleTypeName.Text = this._articleService.GetArticleType(articleTypeId).ArticleTypeName;
            VerticalPlatform.Core.Data.Collections.ContentToContentCollection c2cData = ServiceFactory.CreateService<ContentService>().GetContentToContentByContentTypes(siteId, ContentType.ArticleType, new ContentType?(ContentType.ArticleType), new int?(articleTypeId));
            if (c2cData.Count > 0)
            {
                var c2c = c2cData.First();
                var articleType = _articleService.GetArticleType(c2c.AssociatedContentId);

                siteId = articleType.SiteId;
                templateSiteId = articleType.Id;
            }

            // Added before binding, with AppendDataBoundItems on, so DataBind keeps this
            // placeholder at index 0 instead of clearing it.
            this.articleTypeTemplates.Items.Add(new ListItem("-Select Template-", AddArticleTypeTemplate.EmptyPageValue));
            this.articleTypeTemplates.AppendDataBoundItems = true;
            VerticalPlatform.Core.Data.Collections.ArticleCollection articles = this._articleService.GetArticles(siteId, templateSiteId, true);
            VerticalPlatform.Core.Data.Collections.ArticleTypeTemplateCollection articleTypeTemplateCollection = this._articleService.GetArticleTypeTemplates(articleTypeId);
            // Without a numeric aid this is add mode, and only articles not yet used as a template
            // for this article type are offered. Example: with articles 1, 2 and 3 and existing
            // templates for 1 and 3, only 2 is listed. If none remain, a failure dialog event is
            // raised and binding is skipped.
            if (!int.TryParse(base.Request.QueryString["aid"], out templateId))
            {
                var articlesToShow = articles.Where(t => articleTypeTemplateCollection.FirstOrDefault(at => at.TemplateId == t.Id) == null);
                if (articlesToShow == null || articlesToShow.Count() == 0)
                {
                    OnDialogEvent(this, DialogEventResult.Failure, "No templates associated with article type or all the associated templates already have an article type template.", true);
                    return;
                }
                this.articleTypeTemplates.DataSource = articlesToShow;
            }
            else
            {
                this.articleTypeTemplates.DataSource = articles;
            }
            this.articleTypeTemplates.DataTextField = "Title";
            this.articleTypeTemplates.DataValueField = "Id";
            this.articleTypeTemplates.DataBind();
            // A numeric aid alone does not make edit mode; the record must also exist. Otherwise
            // the full article list stays bound and the add title is kept.
            if (int.TryParse(base.Request.QueryString["aid"], out templateId))
            {
                VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate = this._articleService.GetArticleTypeTemplate(articleTypeId, templateId);
                if (articleTypeTemplate != null)
                {
                    this._popupTitle = "Edit Article Type Template";
                    // Locks the drop-down on the stored template so the atypeid/aid pair that
                    // OnSave looks up cannot change while editing. If that article is not in the
                    // list, nothing is selected and the list stays enabled.
                    if (articles.FirstOrDefault(a => a.Id == templateId) != null)
                    {
                        this.articleTypeTemplates.SelectedValue = templateId.ToString(CultureInfo.InvariantCulture);
                        this.articleTypeTemplates.Enabled = false;
                    }
                    // Preselects the stored page only when it survived FilterPages, because
                    // setting a SelectedValue that is not in the list throws; otherwise the
                    // placeholder stays selected.
                    if (articleTypeTemplate.PageId.HasValue && pages.FirstOrDefault(p => p.Id == articleTypeTemplate.PageId) != null)
                    {
                        this.articleDetailPages.SelectedValue = articleTypeTemplate.PageId.Value.ToString(CultureInfo.InvariantCulture);
                    }
                    this.enabled.Checked = articleTypeTemplate.Enabled;
                }
            }
        }

        /// <summary>
        /// Looks up the record by the query-string article type and the currently selected
        /// template. If that pair already exists, even in add mode, the existing record is updated
        /// rather than a second one being created.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();
            int articleTypeId = int.Parse(base.Request.QueryString["atypeid"], CultureInfo.InvariantCulture);
            int templateId = int.Parse(this.articleTypeTemplates.SelectedValue, CultureInfo.InvariantCulture);
            VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate = this._articleService.GetArticleTypeTemplate(articleTypeId, templateId);
            if (articleTypeTemplate == null)
            {
                articleTypeTemplate = new VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate();
                articleTypeTemplate.ArticleTypeId = articleTypeId;
                articleTypeTemplate.TemplateId = templateId;
                articleTypeTemplate.SiteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;
            }
            // Must run before PageId is overwritten on the next line, because it compares the
            // stored page with the drop-down selection.
            bool pageAssociationChanged = this.AssociatedPageChanged(articleTypeTemplate);
            articleTypeTemplate.PageId = this.GetAssociatedPage();
            articleTypeTemplate.Enabled = this.enabled.Checked;
            this._articleService.SaveArticleTypeTemplate(articleTypeTemplate);
            // Acts only when the page selection changed and uses the new PageId set above.
            this.ChangeArticleDetails(pageAssociationChanged, articleTypeTemplate);
            base.OnDialogEvent(this, DialogEventResult.Success, "Saved successfully.", true);
        }

        private void ChangeArticleDetails(bool pageAssociationChaged, VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate)
        {
            if (pageAssociationChaged)
            {
                VerticalPlatform.Core.Data.Entities.Article template = this._articleService.GetArticle(articleTypeTemplate.TemplateId);
                this.ChangeAllArticleFixedUrls(articleTypeTemplate, template);
            }
        }

        /// <summary>
        /// Chooses the target page: the selected page, or, when none is chosen, the id the site
        /// service returns for the ArticleDetail name. The fixed URL is changed only for the
        /// template article itself, and only when that article's type is this article type.
        /// </summary>
        private void ChangeAllArticleFixedUrls(VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate, VerticalPlatform.Core.Data.Entities.Article template)
        {
            int? articleDetailsPageId = articleTypeTemplate.PageId;
            VerticalPlatform.Core.Services.SiteService siteService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<VerticalPlatform.Core.Services.SiteService>();

            if (!articleTypeTemplate.PageId.HasValue)
            {
                articleDetailsPageId = siteService.GetPageIdForSiteByName(AdminContext.Current.Site.Id, ArticleDetailModuleName);
            }
            if (template.TypeId == articleTypeTemplate.ArticleTypeId)
            {
                siteService.ChangeArticleFixedUrlByPageIdSiteId(articleDetailsPageId.Value, AdminContext.Current.Site.Id, template.Id);
            }
        }

        /// <summary>
        /// Returns false only when the stored and selected pages agree: the same id, or no stored
        /// page with the placeholder selected. Example: stored null with "-1" selected gives false;
        /// stored 4 with "-1" selected gives true. A newly created record has no PageId, so
        /// choosing any real page counts as a change.
        /// </summary>
        private bool AssociatedPageChanged(VerticalPlatform.Core.Data.Entities.ArticleTypeTemplate articleTypeTemplate)
        {
            bool associatedPageChanged = true;
            int selectedPageId = int.Parse(this.articleDetailPages.SelectedValue, CultureInfo.InvariantCulture);
            if ((articleTypeTemplate.PageId.HasValue && articleTypeTemplate.PageId == selectedPageId) ||
                (!articleTypeTemplate.PageId.HasValue && this.articleDetailPages.SelectedValue == AddArticleTypeTemplate.EmptyPageValue))
            {
                associatedPageChanged = false;
            }
            return associatedPageChanged;
        }

        /// <summary>
        /// Maps the placeholder value to null and any other selection to its integer page id.
        /// </summary>
        private int? GetAssociatedPage()
        {
            int? pageId = null;
            if (this.articleDetailPages.SelectedValue != AddArticleTypeTemplate.EmptyPageValue)
            {
                pageId = new int?(int.Parse(this.articleDetailPages.SelectedValue, CultureInfo.InvariantCulture));
            }
            return pageId;
        }
    }
}
