/*
 * Lists a site's archived articles in an admin control, filters them, and toggles each article's
 * restore flag. OnInit sizes the grid and pager, fills the type drop-down and binds the list. A
 * search only runs after Filter_Click sets the session flag HasSearched, and Reset_Click clears
 * it. The filter and restore handlers do a single-article lookup when the id box has text, and a
 * paged search otherwise. Row binding sets up each restore button, DataBound swaps type ids for
 * names, and pager clicks store the page number in view state and rebind.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArchivedArticleList : ControlBase
    {
        #region Protected & Private Members

        /// <summary>
        /// Both services are created once per control instance and used by every handler below.
        /// </summary>
        private ArchivedArticleService _archivedArticleService = ServiceFactory.CreateService<ArchivedArticleService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        protected DropDownList ddlArticleType;

        protected TextBox txtArticleTitle;
        protected TextBox txtArticleId;
        protected CompareValidator cvArticleId;
        protected TextBox txtArticleAuthor;

        protected Button btnArchivedfilter;
        protected GridView gvArticles;
        protected Button btnReset;
        protected Pager pagerArticleList;

        public static bool HasSearched
        {
            // Stored in session, so the flag outlives postbacks. It reads false when the key is
            // missing or holds something other than a bool.
            get { return HttpContext.Current.Session["ArchivedArticleListHasSearched"] is bool && (bool)HttpContext.Current.Session["ArchivedArticleListHasSearched"]; }
            set { HttpContext.Current.Session["ArchivedArticleListHasSearched"] = value; }
        }
        /// <summary>
        /// The disable image marks an article whose IsRestore is false, and the enable image marks
        /// one whose IsRestore is true.
        /// </summary>
        private const string InactiveButton = @"~/Images/disable.png";
        private const string ActiveButton = @"~/Images/enable.png";
        /// <summary>
        /// Zero-based index of the grid cell that holds the numeric article type id, which
        /// Articles_DataBound turns into a name.
        /// </summary>
        private const int ArticleTypeColumn = 1;

        private int PageSize
        {
            get
            {
                int pageSize = 20;
                string appSetting = ConfigurationManager.AppSettings["DefaultPageSize"];
                // TryParse leaves pageSize at 0 when it fails, so a missing or non-numeric setting
                // falls through to the explicit 20. A parsed "0" or a negative value is returned
                // unchanged.
                if (int.TryParse(appSetting, out pageSize))
                {
                    return pageSize;
                }
                return 20;
            }
        }

        private int PageIndex
        {
            get
            {
                // An empty stored value is read as page 1. Otherwise the value is converted with
                // the invariant culture.
                if (string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        #endregion PageProperties

        #region EventHandlers
        /// <summary>
        /// This method will be called when the Web server control is initialized.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            gvArticles.PageSize = PageSize;
            pagerArticleList.RecordsPerPage = PageSize;
            LoadArticleTypes();
            // PageIndex is set here so that DisplayArticleList reads a stored value on the first
            // request.
            PageIndex = 1;
            // Runs on every request, postbacks included. When HasSearched is still true in
            // session, the earlier search is queried again.
            DisplayArticleList();
        }

        #endregion EventHandlers

        #region PrivateMethods

        /// <summary>
        /// Load the all article types in drop down.
        /// </summary>
        private void LoadArticleTypes()
        {
            // Only the current site's types are loaded. Because the value field is Id,
            // SelectedValue is the type id as a string.
            ArticleTypeCollection types = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            ddlArticleType.DataTextField = "ArticleTypeName";
            ddlArticleType.DataValueField = "Id";
            ddlArticleType.DataSource = types;
            ddlArticleType.DataBind();
        }

        /// <summary>
        /// Fetch and display the all article details.
        /// </summary>
        private void DisplayArticleList()
        {
            int articleTypeId = -1;
            string articleTitle = null;
            string articleAuthor = null;

            // When SelectedValue is not an integer, for example an empty string, TryParse sets
            // articleTypeId to 0, not the -1 above.
            int.TryParse(ddlArticleType.SelectedValue, out articleTypeId);

            // Blank or whitespace-only input becomes null rather than an empty string when passed
            // to the service.
            if (!string.IsNullOrEmpty(txtArticleTitle.Text.Trim()))
            {
                articleTitle = txtArticleTitle.Text.Trim();
            }

            if (!string.IsNullOrEmpty(txtArticleAuthor.Text.Trim()))
            {
                articleAuthor = txtArticleAuthor.Text.Trim();
            }

            // An empty collection with TotalCount 0 lets the grid and pager bind to nothing before
            // any search.
            ArchivedArticleCollection articleCollection = new ArchivedArticleCollection();
            articleCollection.TotalCount = 0;

            gvArticles.EmptyDataText = "Please Enter Search Criteria";

            // The service is queried only after Filter; the empty text then changes from a prompt
            // to a no-results message.
            if (HasSearched)
            {
                gvArticles.EmptyDataText = "No Archived Articles Found";
                articleCollection = _archivedArticleService.GetArchivedArticles(AdminContext.Current.Site.Id, articleTypeId,
                    articleTitle, articleAuthor, PageIndex, PageSize);
            }

            gvArticles.DataSource = articleCollection;
            gvArticles.DataBind();
            // The pager gets the total across all pages, not the row count of this page. With a
            // total of 45 and 20 rows per page, that makes three pages.
            pagerArticleList.TotalRecords = (int)articleCollection.TotalCount;
            pagerArticleList.CreatePager();
        }

        /// <summary>
        /// Fetch and display article details based on Id.
        /// </summary>
        private void DisplayArticle()
        {
            // Parses the trimmed id text with the invariant culture; the text must be an integer.
            int articleId = int.Parse(txtArticleId.Text.Trim(), CultureInfo.InvariantCulture);
            ArchivedArticle article = _archivedArticleService.GetArchivedArticleByArticleId(articleId);
            ArchivedArticleCollection articleCollection = new ArchivedArticleCollection();

            // An article is shown only if it belongs to the current site. Another site's article
            // gives an info message, and a null result gives "No records found".
            if (article != null && article.SiteId == AdminContext.Current.Site.Id)
            {
                articleCollection.Add(article);
            }
            else if (article != null && article.SiteId != AdminContext.Current.Site.Id)
            {
                NotifyHelper.SetMessage("This Article has been removed from this list", "info");
            }
            else
            {
                NotifyHelper.SetMessage("No records found", "info");
            }

            gvArticles.DataSource = articleCollection;
            gvArticles.DataBind();
            // The pager total here is either 0 or 1.
            pagerArticleList.TotalRecords = articleCollection.Count;
            pagerArticleList.CreatePager();
        }

        #endregion

        #region InternalEvents

        /// <summary>
        /// Filter the article
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event args.</param>
        protected void Filter_Click(object sender, EventArgs e)
        {
            // Setting HasSearched makes later list binds query the service, and a new search
            // always starts at page 1.
            HasSearched = true;
            PageIndex = 1;
            pagerArticleList.ResetCurrentPage();

            // A filled id box takes precedence, and the type, title and author filters are then
            // ignored.
            if (string.IsNullOrEmpty(txtArticleId.Text.Trim()))
            {
                DisplayArticleList();
            }
            else
            {
                DisplayArticle();
            }
        }

        /// <summary>
        /// Reset the all fields to default
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event args.</param>
        protected void Reset_Click(object sender, EventArgs e)
        {
            // Clearing the flag returns the grid to the search prompt with no rows.
            HasSearched = false;
            ddlArticleType.SelectedIndex = 0;
            txtArticleAuthor.Text = string.Empty;
            txtArticleTitle.Text = string.Empty;
            txtArticleId.Text = string.Empty;
            PageIndex = 1;
            pagerArticleList.ResetCurrentPage();
            DisplayArticleList();
        }

        /// <summary>
        /// Method event to restore the article
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">event args.</param>
        protected void ArticleRestore_Click(object sender, ImageClickEventArgs e)
        {
            // Two Parent hops lead from the image button, through its cell, to the containing row.
            GridViewRow grdarticle = (GridViewRow)((ImageButton)sender).Parent.Parent;

            ImageButton ibtnArticle = sender as ImageButton;
            ArchivedArticle article = null;

            if (ibtnArticle != null)
            {
                // Parsed with the current culture to match the ToString(CurrentCulture) call in
                // Articles_RowDataBound that wrote the argument.
                int articleId = int.Parse(ibtnArticle.CommandArgument.Trim(), CultureInfo.CurrentCulture);
                article = _archivedArticleService.GetArchivedArticle(articleId);
            }

            if (article != null)
            {
                ImageButton ibtnArticleRestore = (ImageButton)(grdarticle.FindControl("ibtnArticleRestore"));
                // Flips IsRestore and sets the image and tooltip to the new state before saving.
                if (article.IsRestore)
                {
                    article.IsRestore = false;
                    ibtnArticleRestore.ImageUrl = ArchivedArticleList.InactiveButton;
                    ibtnArticleRestore.ToolTip = "Restore Article";
                }
                else
                {
                    article.IsRestore = true;
                    ibtnArticleRestore.ImageUrl = ArchivedArticleList.ActiveButton;
                    ibtnArticleRestore.ToolTip = "Disable Restore Article";
                }

                _archivedArticleService.SaveArchivedArticle(article);

                // Rebinds through the same branch Filter_Click uses, so the grid keeps showing the
                // same search. RowDataBound then resets every button from saved data.
                if (string.IsNullOrEmpty(txtArticleId.Text.Trim()))
                {
                    DisplayArticleList();
                }
                else
                {
                    DisplayArticle();
                }
            }
        }

        /// <summary>
        /// Display the article data.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event args.</param>
        protected void Articles_DataBound(object sender, EventArgs e)
        {
            // Types are fetched again on each bind. A row whose type cell is "3" gets the name of
            // the type with Id 3, and a cell with no matching id keeps its number. The cell text
            // must parse as an integer.
            ArticleTypeCollection types = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            foreach (GridViewRow gr in gvArticles.Rows)
            {
                foreach (ArticleType type in types)
                {
                    if (int.Parse(gr.Cells[ArchivedArticleList.ArticleTypeColumn].Text, CultureInfo.InvariantCulture) == type.Id)
                    {
                        gr.Cells[ArchivedArticleList.ArticleTypeColumn].Text = type.ArticleTypeName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when a row is bound to data in a GridView control.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">Event args.</param>
        protected void Articles_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and other non-data rows have no restore button and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ArchivedArticle article = e.Row.DataItem as ArchivedArticle;

                ImageButton ibtnArticleRestore = (ImageButton)(e.Row.FindControl("ibtnArticleRestore"));

                // The command argument carries the article id for ArticleRestore_Click. The
                // onclick confirm returns false on cancel, so no postback happens.
                if (article.IsRestore)
                {
                    ibtnArticleRestore.ImageUrl = ArchivedArticleList.ActiveButton;
                    ibtnArticleRestore.CommandArgument = article.Id.ToString(CultureInfo.CurrentCulture);
                    ibtnArticleRestore.ToolTip = "Disable Restore Article";
                    ibtnArticleRestore.Attributes.Add("onclick", "return confirm('Are you sure you want to undo restore of Article')");
                }
                else
                {
                    ibtnArticleRestore.ImageUrl = ArchivedArticleList.InactiveButton;
                    ibtnArticleRestore.CommandArgument = article.Id.ToString(CultureInfo.CurrentCulture);
                    ibtnArticleRestore.ToolTip = "Restore Article";
                    ibtnArticleRestore.Attributes.Add("onclick", "return confirm('Are you sure you want to restore the Article')");
                }
            }
        }

        /// <summary>
        /// Pager callback: it stores the chosen page, then always runs the list search, even when
        /// the id box is filled.
        /// </summary>
        protected void ArticleList_PageIndexClick()
        {
            PageIndex = pagerArticleList.CurrentPageNumber;
            DisplayArticleList();
        }

        #endregion EventHandler
    }
}
