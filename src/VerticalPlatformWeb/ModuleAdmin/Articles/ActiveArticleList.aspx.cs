/*
 * Lists a site's articles, or article templates when the query string flag iat is true, in a paged
 * and sortable admin grid. The list can be filtered by type, title, date range, featured levels
 * and author, or narrowed to one article by id. Page_Load runs on every request: it binds the type
 * and author lists and shows page 1. Button, pager and sort handlers then rebuild the list through
 * DisplayArticleList, which reads the filter controls and the sort state kept in ViewState and
 * binds the grid and pager. Row events turn type ids into names and featured bits into checkboxes,
 * and show edit, clone and delete controls according to admin permissions. Deleting flags an
 * article deleted, unpublished and disabled before passing it to the service, unless campaigns,
 * review types or articles still depend on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using System.Globalization;
namespace EvlaRix.ModuleAdmin.Articles {

    public partial class ActiveArticleList: VerticalPlatform.Admin.Web.UI.ControlBase {

        /// <summary>
        /// Keys under which the sort column and direction persist in ViewState across postbacks;
        /// the "asc" and "desc" tokens are also what the service receives as the sort direction.
        /// </summary>
        const string SortExpressionKey = "SortExpression";
        const string DefaultSortExpressionKey = "modified";
        const string SortByKey = "SortBy";
        const string AscendingSortOrderKey = "asc";
        const string DescendingSortOrderKey = "desc";
        /// <summary>
        /// Used for both the grid page size and the pager's records per page, so the two agree on
        /// how many rows make a page.
        /// </summary>
        const int PageSize = 20;
        /// <summary>
        /// Grid column positions. In template mode the created, featured, published and enabled
        /// columns are hidden by these indexes, and the type and id columns are read back from cell
        /// text in the DataBound handler, so reordering the grid's columns means updating these
        /// values.
        /// </summary>
        const int CreatedColumn = 5;
        const int FeaturedLevelColumn = 4; //Featured level is the 5th column
        const int PublishedColumn = 7;
        const int EnabledColumn = 8;
        const int ArticleTypeColumn = 1;
        const int ArticleIdColumn = 0;
        /// <summary>
        /// Item indexes within the featured filter checkbox list, with the "no levels" option last
        /// at index 3.
        /// </summary>
        private const int Level1 = 0;
        private const int Level2 = 1;
        private const int Level3 = 2;
        private const int NoLevels = 3;

        protected DropDownList ddlArticleType;
        protected TextBox txtArticleTitle;
        protected TextBox txtStartDate;
        protected TextBox txtEndDate;
        protected TextBox txtArticleId;
        protected CompareValidator cvArticleId;
        protected DropDownList authorList;
        protected CheckBoxList chklFeaturedSettingsFilter;
        protected Button btnfilter;
        protected Button btnReset;
        protected HtmlAnchor lnkAddArticle;
        protected HtmlAnchor lnkAssociate;
        protected GridView gvArticles;
        protected Label lblMessage;
        protected Pager pagerArticleList;

        /// <summary>
        /// Page number passed to the service; an empty stored value reads as page 1.
        /// </summary>
        private int PageIndex {
            get {
                if ( string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()) ) {
                    return 1;
                } else {
                    return Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }
            set {
                this.ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Direction last stored in ViewState, or empty before any sort has happened.
        /// </summary>
        private string CurrentSortOrder {
            get {
                if ( this.ViewState[SortByKey] == null ) {
                    return string.Empty;
                } else {
                    return (string)this.ViewState[SortByKey];
                }
            }
        }

        private string CurrentSortExpression {
            get {
                if ( this.ViewState[SortExpressionKey] == null ) {
                    return string.Empty;
                } else {
                    return (string)this.ViewState[SortExpressionKey];
                }
            }
            set {
                this.ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Reading this property flips the stored direction as a side effect: nothing stored
        /// becomes desc, asc becomes desc, desc becomes asc, and any other stored text returns asc
        /// without change. Every read counts, including the one inside the condition in
        /// DisplayArticleList.
        /// </summary>
        private string NextSortOrder {
            get {
                if ( this.ViewState[SortByKey] == null ) {
                    this.ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                } else {
                    string currentSortOrder = (string)this.ViewState[SortByKey];
                    if ( currentSortOrder == AscendingSortOrderKey ) {
                        this.ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    } else if ( currentSortOrder == DescendingSortOrderKey ) {
                        this.ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }

                    return AscendingSortOrderKey;
                }
            }
        }

        /// <summary>
        /// Not persisted; recomputed from the iat query string on every request in Page_Load.
        /// </summary>
        private bool IsArticleTemplate {
            get;
            set;
        }

        /// <summary>
        /// Service instances created with the control and shared by all handlers below.
        /// </summary>
        ArticleService _articleService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<ArticleService>();
        BulkEmailService _bulkEmailService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<BulkEmailService>();

        #region Page Event/UI Event Handlers
        /// <summary>
        /// Runs before any control event handler. It binds the lists and shows page 1, and a
        /// handler that fires afterwards rebinds the grid with its own page, filters and sort.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            gvArticles.PageSize = PageSize;
            pagerArticleList.RecordsPerPage = PageSize;

            // Clears any message left over from the previous request.
            this.lblMessage.Text = string.Empty;

            this.SetPermissions();

            // Only the value "true", in any letter case, switches to template mode.
            if ( !string.IsNullOrEmpty(Request.QueryString["iat"]) ) {
                if ( Request.QueryString["iat"].ToLowerInvariant() == "true") {
                    IsArticleTemplate = true;
                }
            }

            // In template mode the add link targets the template form, and the associate link and
            // four grid columns are hidden.
            if ( IsArticleTemplate ) {
                lnkAddArticle.InnerText = "Add new article template";
                lnkAddArticle.HRef = "AddArticle.aspx?iat=true";
                gvArticles.Columns[CreatedColumn].Visible = false;
                lnkAssociate.Visible = false;
                gvArticles.Columns[FeaturedLevelColumn].Visible = false;
                gvArticles.Columns[PublishedColumn].Visible = false;
                gvArticles.Columns[EnabledColumn].Visible = false;
            }

            ArticleTypeCollection articleTypeCollection = this._articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            ddlArticleType.DataTextField = "ArticleTypeName";
            ddlArticleType.DataValueField = "Id";
            ddlArticleType.DataSource = articleTypeCollection;
            ddlArticleType.DataBind();

            this.LoadAuthors();

            // Starts at the first page; the pager handler runs after Load and sets the requested
            // page again.
            PageIndex = 1;
            this.DisplayArticleList(false);
        }

        /// <summary>
        /// The add link is shown only to users allowed to create articles.
        /// </summary>
        private void SetPermissions() {
            if ( AdminContext.IsAuthorized(AdminSubsystem.Articles, AdminOperation.Create) ) {
                this.lnkAddArticle.Visible = true;
            } else {
                this.lnkAddArticle.Visible = false;
            }
        }

        /// <summary>
        /// Collects and validates the filters, then binds one page of results. Any validation error
        /// posts a message and returns before binding, so the grid and pager keep what they last
        /// showed. isSorting is true only when called from the Sorting handler, and it makes this
        /// call advance the sort direction.
        /// </summary>
        private void DisplayArticleList(bool isSorting) {
            ArticleCollection articleCollection = null;
            int? articleTypeId = null;
            string articleTitle = null;
            DateTime? startDate = null;
            DateTime? endDate = null;
            // A parsed date must have a year above this value; a year of 1753 or earlier is
            // rejected with a message.
            const int minYear = 1753;
            int? featuredIdentifier = null;
            int? authorId = null;

            // The type list's value -1 means no type filter; any other value is passed as the type
            // id.
            if ( int.Parse(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture) != -1 ) {
                articleTypeId = int.Parse(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
            }

            if ( !string.IsNullOrEmpty(txtArticleTitle.Text.Trim()) ) {
                articleTitle = txtArticleTitle.Text.Trim();
            }

            // Dates are applied only as a pair. Text that fails to parse leaves its bound null
            // without any message, and with either bound null the order check below compares false
            // and passes.
            if ( !string.IsNullOrEmpty(txtStartDate.Text) && !string.IsNullOrEmpty(txtEndDate.Text) ) {
                DateTime date;

                if ( DateTime.TryParse(txtStartDate.Text, out date) ) {
                    if ( date.Year > minYear ) {
                        startDate = date;
                    } else {
                        NotifyHelper.SetMessage("Invalid start date.", "error");
                        return;
                    }
                }

                if ( DateTime.TryParse(txtEndDate.Text, out date) ) {
                    if ( date.Year > minYear ) {
                        endDate = date;
                    } else {
                        NotifyHelper.SetMessage("Invalid end date.", "error");
                        return;
                    }
                }

                if ( startDate > endDate ) {
                    NotifyHelper.SetMessage("End date must be greater than start date.", "error");
                    return;
                }
            } else if ( ( string.IsNullOrEmpty(txtStartDate.Text.Trim()) && !string.IsNullOrEmpty(txtEndDate.Text.Trim()) ) || ( !string.IsNullOrEmpty(txtStartDate.Text.Trim()) && string.IsNullOrEmpty(txtEndDate.Text.Trim()) ) ) {
                NotifyHelper.SetMessage("Please enter both start and end dates.", "error");
                return;
            } else {
                // Both boxes are blank or whitespace only, so they are cleared and no date filter
                // applies.
                txtStartDate.Text = string.Empty;
                txtEndDate.Text = string.Empty;
            }

            // "No levels" means unfeatured, so ticking it together with any level is contradictory
            // and is refused before the identifier is built.
            if ( chklFeaturedSettingsFilter.Items[NoLevels].Selected && ( chklFeaturedSettingsFilter.Items[Level1].Selected || chklFeaturedSettingsFilter.Items[Level2].Selected || chklFeaturedSettingsFilter.Items[Level3].Selected ) ) {
                NotifyHelper.SetMessage("'No Levels' filter cannot be combined with other filters. Please redefine the filter.", "error");
                return;
            }
            // All three levels ticked asks for an identifier covering every level, and "No levels"
            // alone asks for the unfeatured identifier. Any other mix passes exactly the ticked
            // levels, and with nothing ticked the featured filter stays off.
            if ( chklFeaturedSettingsFilter.Items[Level1].Selected && chklFeaturedSettingsFilter.Items[Level2].Selected && chklFeaturedSettingsFilter.Items[Level3].Selected ) {
                featuredIdentifier = this._articleService.GetFeaturedIdentifier(noLevels: false, level1: true, level2: true, level3: true);
            } else if ( chklFeaturedSettingsFilter.Items[NoLevels].Selected ) {
                featuredIdentifier = this._articleService.GetFeaturedIdentifier(noLevels: true, level1: false, level2: false, level3: false);
            } else if ( chklFeaturedSettingsFilter.Items[Level1].Selected || chklFeaturedSettingsFilter.Items[Level2].Selected || chklFeaturedSettingsFilter.Items[Level3].Selected ) {
                featuredIdentifier = this._articleService.GetFeaturedIdentifier(noLevels: false, level1: chklFeaturedSettingsFilter.Items[Level1].Selected, level2: chklFeaturedSettingsFilter.Items[Level2].Selected, level3: chklFeaturedSettingsFilter.Items[Level3].Selected);
            } else {
                featuredIdentifier = null;
            }

            // The author value -1 means no author filter.
            if ( int.Parse(authorList.SelectedValue, CultureInfo.InvariantCulture) != -1 ) {
                authorId = int.Parse(authorList.SelectedValue, CultureInfo.InvariantCulture);
            }

            string sortExpression = string.Empty;
            string sortDirection = string.Empty;

            // Order matters because NextSortOrder flips state when read. On the first header click
            // nothing is stored, so CurrentSortOrder is empty and the condition reads
            // NextSortOrder, storing desc; the isSorting branch then reads it again and gets asc.
            // On the next click the stored asc short-circuits the condition, and the single read
            // turns it into desc. Without a stored sort column the list falls back to modified,
            // descending.
            if ( !string.IsNullOrEmpty(CurrentSortExpression) && ( !string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder) ) ) {
                sortExpression = CurrentSortExpression;

                if ( isSorting ) {
                    sortDirection = NextSortOrder;
                } else {
                    sortDirection = CurrentSortOrder;
                }
            } else {
                sortExpression = DefaultSortExpressionKey;
                sortDirection = DescendingSortOrderKey;
            }

            bool isHistory = false;
            // Deleted and published are passed as null and history is off; paging is done by the
            // service with PageIndex and PageSize.
            articleCollection = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, IsArticleTemplate, articleTitle, startDate, endDate, featuredIdentifier, authorId, PageIndex, PageSize, deleted: null, published: null, sortColumn: sortExpression, sortDirection: sortDirection, isHistory: isHistory);

            if ( articleCollection.Count == 0 ) {
                NotifyHelper.SetMessage("No records found", "info");
            }
            gvArticles.DataSource = articleCollection;
            gvArticles.DataBind();

            // The total across all pages comes from the collection's TotalCount, from which the
            // pager builds its page links.
            pagerArticleList.TotalRecords = ( (EntityCollection<Article>)articleCollection ).TotalCount.Value;
            pagerArticleList.CreatePager();
        }

        /// <summary>
        /// Stores the clicked column, then redisplays with isSorting true so the direction toggles.
        /// Clicking a different column keeps toggling the same stored direction rather than
        /// starting fresh.
        /// </summary>
        protected void gvArticles_Sorting(object sender, GridViewSortEventArgs e) {
            CurrentSortExpression = e.SortExpression;
            DisplayArticleList(true);
        }
        /// <summary>
        /// Runs after the grid binds. Type-column cells arrive holding the numeric type id, which
        /// is replaced with the matching type name; an id with no match stays numeric. Each row's
        /// delete link gets the id cell's text as its command argument, or is hidden for users
        /// without delete permission.
        /// </summary>
        protected void gvArticles_DataBound(object sender, EventArgs e) {
            ArticleTypeCollection articleTypeCollection = this._articleService.GetArticleTypes(AdminContext.Current.Site.Id);

            foreach ( GridViewRow row in gvArticles.Rows ) {
                foreach ( ArticleType articleType in articleTypeCollection ) {
                    if ( int.Parse(row.Cells[ArticleTypeColumn].Text, CultureInfo.InvariantCulture) == articleType.Id ) {
                        row.Cells[ArticleTypeColumn].Text = articleType.ArticleTypeName;
                        break;
                    }
                }

                LinkButton btn = row.FindControl("lbtnDelete") as LinkButton;
                if ( btn != null ) {
                    if ( AdminContext.IsAuthorized(AdminSubsystem.Articles, AdminOperation.Delete) ) {
                        btn.CommandArgument = row.Cells[ArticleIdColumn].Text;
                    } else {
                        btn.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the delete command. Every command, whether or not it deletes, ends by
        /// redisplaying the current page with the current filters and sort.
        /// </summary>
        protected void gvArticles_RowCommand(object sender, CommandEventArgs e) {
            int articleId = 0;

            if ( e.CommandName == "DeleteArticle" ) {
                try {
                    articleId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

                    // Articles still referenced by campaign content are refused before any other
                    // check.
                    CampaignContentDataCollection campaignContentCollection = _bulkEmailService.GetCampaignContentDataByContentIdContentType(articleId, ContentType.Article);

                    Article article = this._articleService.GetArticle(articleId);

                    if ( campaignContentCollection != null && campaignContentCollection.Count > 0 ) {
                        NotifyHelper.SetMessage("Article is associated to campaigns. Article delete failed", "error");
                    } else if ( article.IsArticleTemplate ) {
                        ArticleType articleType = this._articleService.GetArticleType(article.TypeId);
                        ArticleTypeTemplate articleTypeTemplate = this._articleService.GetArticleTypeTemplate(article.TypeId, article.Id);
                        ArticleCollection articleCollections = this._articleService.GetArticleTypeByArticleTemplateId(articleId);

                        if ( articleTypeTemplate != null ) {
                            var item = this._articleService.GetReviewTypeBySiteIdArticleType(SiteId, articleType).Where(rt => rt.ArticleTypeTemplateId == articleTypeTemplate.Id).FirstOrDefault();
                            if ( item != null ) {
                                NotifyHelper.SetMessage("This article template is associated to a review type.", "error");
                            } else if ( articleCollections.Count > 0 ) {
                                NotifyHelper.SetMessage("This article template is associated to articles.", "error");
                            } else {
                                // The article is fetched again and flagged deleted, unpublished
                                // and disabled before being passed to RemoveArticle.
                                Article objArticle = this._articleService.GetArticle(articleId);
                                objArticle.Deleted = true;
                                objArticle.Published = false;
                                objArticle.Enabled = false;
                                this._articleService.RemoveArticle(objArticle);
                            }

                        }
                    } else {
                        // Ordinary articles are flagged the same way and removed once the campaign
                        // check has passed.
                        Article objArticle = this._articleService.GetArticle(articleId);
                        objArticle.Deleted = true;
                        objArticle.Published = false;
                        objArticle.Enabled = false;
                        this._articleService.RemoveArticle(objArticle);
                    }
                }
                catch ( ExhibitionArticleException ex ) {
                    // The exception's own message is shown here, while data failures get a generic
                    // message and are logged with the article id.
                    NotifyHelper.SetMessage(ex.Message, "error");
                }
                catch ( DataException dataException ) {
                    NotifyHelper.SetMessage("Article delete failed.", "error");
                    Log.Information(@"Deleting article " + articleId.ToString() + " failed");
                    Log.Error(dataException);
                }
            }

            DisplayArticleList(false);
        }
        #endregion Page Event/UI Event Handlers

        /// <summary>
        /// A filled article id box overrides every other filter and shows just that article.
        /// Otherwise the list restarts at page one with the current filters.
        /// </summary>
        protected void btnfilter_Click(object sender, EventArgs e) {
            if ( string.IsNullOrEmpty(this.txtArticleId.Text.Trim()) ) {
                PageIndex = 1;
                this.pagerArticleList.ResetCurrentPage();
                this.DisplayArticleList(false);
            } else {
                DisplayArticle();
            }

        }

        /// <summary>
        /// Returns every filter to its default and goes back to the first page; the CSS classes
        /// restore the date boxes' original styling.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e) {
            this.ddlArticleType.SelectedIndex = 0;
            this.txtArticleTitle.Text = string.Empty;
            this.txtStartDate.Text = string.Empty;
            this.txtEndDate.Text = string.Empty;
            this.txtArticleId.Text = string.Empty;
            this.authorList.SelectedIndex = 0;
            PageIndex = 1;
            this.pagerArticleList.ResetCurrentPage();
            this.chklFeaturedSettingsFilter.Items[Level1].Selected = false;
            this.chklFeaturedSettingsFilter.Items[Level2].Selected = false;
            this.chklFeaturedSettingsFilter.Items[Level3].Selected = false;
            this.chklFeaturedSettingsFilter.Items[NoLevels].Selected = false;
            this.txtEndDate.CssClass = "txtEndDate";
            this.txtStartDate.CssClass = "txtStartDate";
            this.DisplayArticleList(false);
        }

        /// <summary>
        /// Called by the pager; the page number it reports replaces the stored one before the list
        /// is rebuilt.
        /// </summary>
        protected void pagerArticleList_PageIndexClick() {
            PageIndex = this.pagerArticleList.CurrentPageNumber;
            DisplayArticleList(false);
        }

        /// <summary>
        /// For each data row this shows the featured levels and an edit link (only with update
        /// permission). It also shows the first listed author's name and a popup clone link
        /// carrying the article id as aid and the title as an.
        /// </summary>
        protected void gvArticles_RowDataBound(object sender, GridViewRowEventArgs e) {
            Article article = e.Row.DataItem as Article;

            if ( article != null ) {
                CheckBoxList chklFeaturedSettings = e.Row.FindControl("chklFeaturedSettings") as CheckBoxList;

                if ( chklFeaturedSettings != null ) {
                    this.LoadFeaturedIdentifier(article.FeaturedIdentifier, chklFeaturedSettings);
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if ( lnkEdit != null ) {
                    if ( AdminContext.IsAuthorized(AdminSubsystem.Articles, AdminOperation.Update) ) {
                        lnkEdit.NavigateUrl = Navigation.GetArticleEditUrl(article.Id, article.IsArticleTemplate);
                    } else {
                        lnkEdit.Visible = false;
                    }
                }

                // Get authors for each article.
                Label authorName = e.Row.FindControl("authorName") as Label;
                if ( authorName != null ) {
                    // One service call per row; only the first returned author is shown, and the
                    // label is left unchanged when there are none.
                    AuthorCollection authorCollection = this._articleService.GetAuthorsByArticle(article.Id);
                    if ( authorCollection.Count > 0 ) {
                        authorName.Text = authorCollection.First().FullName;
                    }
                }

                HyperLink hyperlinkClone = e.Row.FindControl("lbtnClone") as HyperLink;
                if ( hyperlinkClone != null ) {
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("aid", article.Id.ToString(CultureInfo.InvariantCulture));
                    queryString.Add("an", article.Title.ToString(CultureInfo.InvariantCulture));
                    hyperlinkClone.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleTypePopUp, queryString);
                }
            }
        }

        /// <summary>
        /// Shows one article looked up by the id box, listed only if it belongs to the current site
        /// and is not deleted. A deleted one gets a message pointing to the deleted list, and a
        /// missing or other-site article reads as no records. The pager total becomes 0 or 1
        /// accordingly.
        /// </summary>
        private void DisplayArticle() {
            // Precondition: the box holds an integer, since int.Parse throws on any other text.
            int articleId = int.Parse(txtArticleId.Text.Trim(), CultureInfo.InvariantCulture);
            Article article = this._articleService.GetArticle(articleId);

            ArticleCollection articles = new ArticleCollection();

            if ( article != null && article.SiteId == AdminContext.Current.Site.Id && !article.Deleted ) {
                articles.Add(article);
            } else if ( article != null && article.SiteId == AdminContext.Current.Site.Id && article.Deleted ) {
                NotifyHelper.SetMessage(@"This Article has been deleted and added to the Deleted Article List", "info");
            } else {
                NotifyHelper.SetMessage("No records found", "info");
            }
            gvArticles.DataSource = articles;
            gvArticles.DataBind();

            pagerArticleList.TotalRecords = articles.Count;
            pagerArticleList.CreatePager();
        }
        /// <summary>
        /// Reads the identifier as bit flags: 4 ticks item 0, 2 ticks item 1 and 1 ticks item 2.
        /// Example: identifier 6 has bits 4 and 2 set, so items 0 and 1 are ticked and item 2 is
        /// not. The list is then disabled so it only displays the levels.
        /// </summary>
        private void LoadFeaturedIdentifier(int identifier, CheckBoxList chklFeaturedSettings) {
            const int noLevel = 4;
            const int levelOne = 2;
            const int levelTwo = 1;

            int NoLevel = identifier & noLevel;
            int LevelOne = identifier & levelOne;
            int LevelTwo = identifier & levelTwo;

            if ( NoLevel == noLevel ) {
                chklFeaturedSettings.Items[0].Selected = true;
            }

            if ( LevelOne == levelOne ) {
                chklFeaturedSettings.Items[1].Selected = true;
            }

            if ( LevelTwo == levelTwo ) {
                chklFeaturedSettings.Items[2].Selected = true;
            }

            chklFeaturedSettings.Enabled = false;
        }

        /// <summary>
        /// Fills the author filter with the site's authors, showing full names and posting ids that
        /// DisplayArticleList parses as integers.
        /// </summary>
        private void LoadAuthors() {
            AuthorCollection authorCollection = _articleService.GetAuthors(AdminContext.Current.Site.Id);
            this.authorList.DataTextField = "FullName";
            this.authorList.DataValueField = "Id";
            this.authorList.DataSource = authorCollection;
            this.authorList.DataBind();
        }
        /// <summary>
        /// Current site's id, used for the review type lookup when a template is deleted.
        /// </summary>
        public int SiteId {
            get {
                return AdminContext.Current.Site.Id;
            }
        }
    }
}
