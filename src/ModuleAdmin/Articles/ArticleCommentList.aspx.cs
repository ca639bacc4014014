/*
 * Lists article comments for the current admin site and lets an admin page through them or delete
 * them. The comments can be fetched in three ways: for one article chosen through the type and
 * article drop-downs, by a single comment id, or by a date range across articles. Every fetch goes
 * through DisplayArticleComments, which binds the grid and then calls ShowPaging to set the pager
 * links. OnPreRender re-runs the fetch on each request whenever a filter is active. The
 * _currentPageIndex field carries the requested page from a paging click into the later binds of
 * the same request.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleCommentList : PageBase
    {
        /// <summary>
        /// Rows per grid page; used both to compute the row window sent to the service and to work
        /// out the page count in ShowPaging.
        /// </summary>
        private const int _PageSize = 20;
        /// <summary>
        /// Dates whose year is below this are rejected by ValidateDateRange.
        /// </summary>
        private const int MinimumYear = 1800;
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// The current page, counted from 1. It is a plain instance field, not kept in ViewState,
        /// so each request starts at page 1 unless a paging click sets it.
        /// </summary>
        private int _currentPageIndex = 1;

        protected override AdminSubsystem Subsystem => AdminSubsystem.Rich;
        protected override AdminOperation Operation => AdminOperation.View;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Title = "Article Comments";

            // Runs only on the first load. After that, ViewState keeps the drop-down items and the
            // hidden paging links.
            if (!IsPostBack)
            {
                ArticleTypeCollection articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);

                ddlArticleType.DataTextField = "ArticleTypeName";
                ddlArticleType.DataValueField = "Id";
                ddlArticleType.DataSource = articleTypes;
                ddlArticleType.DataBind();

                // Stays disabled until an article type is chosen, because the article list is only
                // filled by ddlArticleType_SelectedIndexChanged.
                ddlArticleList.Enabled = false;

                lbtnEnd.Visible = false;
                lbtnNext.Visible = false;
                lbtnPrev.Visible = false;
                lbtnStart.Visible = false;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Index 0 of the article list is the "--Select Article--" placeholder, so a non-zero
            // index means a real article is chosen. With any filter active, the grid is rebound
            // late in every postback, after click handlers such as a delete have run.
            if ((ddlArticleList.SelectedIndex != 0 || chkCommentById.Checked) || chkTimeDuration.Checked)
            {
                showComments();
            }
        }

        /// <summary>
        /// Clears the grid and refills the article list for the chosen type. It always ends with
        /// the placeholder at index 0, which the SelectedIndex != 0 checks elsewhere depend on.
        /// </summary>
        protected void ddlArticleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            clearGrid();
            ddlArticleList.Items.Clear();
            this.gvArticleComment.Visible = false;
            if (!string.IsNullOrEmpty(ddlArticleType.SelectedValue))
            {
                ddlArticleList.Enabled = true;
            }
            else
            {
                ((System.Web.UI.IPostBackDataHandler)this.ddlArticleList).RaisePostDataChangedEvent();
                this.ddlArticleList.Enabled = false;
            }

            if (!string.IsNullOrEmpty(ddlArticleType.SelectedValue))
            {
                ArticleCollection articles = _articleService.GetArticles(AdminContext.Current.Site.Id, int.Parse(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture), false);
                ddlArticleList.DataTextField = "Title";
                ddlArticleList.DataValueField = "Id";
                ddlArticleList.DataSource = articles;
                ddlArticleList.DataBind();
            }
            // Inserted after DataBind so the placeholder is not wiped by the binding and always
            // sits at index 0, even when the type is empty and no articles were loaded.
            this.ddlArticleList.Items.Insert(0, new ListItem("--Select Article--", String.Empty));
        }

        protected void btnRetrieveComments_Click(object sender, EventArgs e)
        {
            showComments();
            this.ddlArticleType.Enabled = true;
        }

        private void showComments()
        {
            clearGrid();
            // Uses the same filter test as OnPreRender. If no filter is active, it reports which
            // drop-down still needs a choice.
            if ((ddlArticleList.SelectedIndex != 0 || chkCommentById.Checked) || chkTimeDuration.Checked)
            {
                this.DisplayArticleComments();
                this.gvArticleComment.Visible = true;
                // Reset only after the display, so a page index set earlier in this request is
                // still used for the bind that just ran.
                this._currentPageIndex = 1;
            }
            else
            {
                if (ddlArticleType.SelectedIndex != 0)
                {
                    NotifyHelper.SetMessage("Please select an article", "error");
                }
                else
                {
                    NotifyHelper.SetMessage("Please select an article type", "error");
                }
            }
        }

        /// <summary>
        /// Builds a 1-based row window for the current page and fetches comments by one of three
        /// exclusive routes. The by-id checkbox takes priority over a chosen article. A date range
        /// alone searches by date with no article. Validation failures set errMsg; otherwise the
        /// result is bound and the pager refreshed.
        /// </summary>
        private void DisplayArticleComments()
        {
            int startRowIndex = 1;
            bool showError = false;
            string errMsg = String.Empty;
            ArticleCommentInformationCollection comments = new ArticleCommentInformationCollection();

            if (this._currentPageIndex > 1)
            {
                // Example: page 3 gives (3 - 1) * 20 + 1 = 41, and the next line makes the end row
                // 60.
                startRowIndex = ((this._currentPageIndex - 1) * _PageSize) + 1;
            }
            int endRowIndex = startRowIndex + _PageSize - 1;
            // An article is used only when the by-id checkbox is off. If the date checkbox is also
            // on, the date range narrows that article's comments.
            if (!chkCommentById.Checked && ddlArticleList.SelectedIndex != 0)
            {
                int articleId = int.Parse(ddlArticleList.SelectedValue, CultureInfo.InvariantCulture);

                if (chkTimeDuration.Checked)
                {
                    DateTime validStDate = default(DateTime);
                    DateTime validEnDate = default(DateTime);
                    if (ValidateDateRange(this.txtStartDate.Text, this.txtEndDate.Text, ref validStDate, ref validEnDate))
                    {
                        comments = _articleService.GetArticleComments(articleId, startRowIndex, endRowIndex, validStDate, validEnDate);
                    }
                    else
                    {
                        errMsg = "Please enter a valid date range";
                        showError = true;
                    }
                }
                else
                {
                    comments = _articleService.GetArticleComments(articleId, startRowIndex, endRowIndex, null, null);
                }
            }
            else if (chkCommentById.Checked)
            {
                int articleID = 0;
                // The text must be non-empty and parse as an int before the lookup. Otherwise the
                // "Enter Article Comment ID" message is shown.
                if (!string.IsNullOrEmpty(txtCommentId.Text) && int.TryParse(txtCommentId.Text, out articleID))
                {
                    ArticleCommentInformation articleComment = this._articleService.GetArticleComment(Convert.ToInt32(txtCommentId.Text, CultureInfo.InvariantCulture));
                    // If either part is null, no error is set here and the empty collection falls
                    // through to "No Comments Found" below.
                    if (articleComment.Article != null && articleComment.Comment != null)
                    {
                        // A comment is shown only when its article belongs to the current admin
                        // site. Otherwise it is reported as an invalid id.
                        if (articleComment.Article.SiteId == AdminContext.Current.Site.Id)
                        {
                            if (articleComment.Article != null)
                            {
                                // The type must be selected and its change event raised first.
                                // That handler refills the article list, and only then can the
                                // comment's article be selected on the next line.
                                ddlArticleType.SelectedValue = Convert.ToString(articleComment.Article.TypeId, CultureInfo.InvariantCulture);
                                ((System.Web.UI.IPostBackDataHandler)this.ddlArticleType).RaisePostDataChangedEvent();
                                ddlArticleList.SelectedValue = Convert.ToString(articleComment.Article.Id, CultureInfo.InvariantCulture);
                                ((System.Web.UI.IPostBackDataHandler)this.ddlArticleList).RaisePostDataChangedEvent();
                            }

                            comments.Add(articleComment);
                        }
                        else
                        {
                            showError = true;
                            errMsg = "Invalid comment Id";
                        }
                    }
                }
                else
                {
                    showError = true;
                    errMsg = "Enter Article Comment ID";
                }
            }
            else if (chkTimeDuration.Checked)
            {
                DateTime validStDate = default(DateTime);
                DateTime validEnDate = default(DateTime);
                if (ValidateDateRange(this.txtStartDate.Text, this.txtEndDate.Text, ref validStDate, ref validEnDate))
                {
                    comments = _articleService.GetArticleCommentByDate(validStDate, validEnDate);

                }
                else
                {
                    showError = true;
                    errMsg = "Please enter a valid date range";
                }
            }

            // Paging uses TotalCount, the full match count from the service, rather than the
            // number of rows on this page.
            if (!showError)
            {
                if (comments.Count > 0)
                {
                    gvArticleComment.DataSource = comments;
                    gvArticleComment.DataBind();
                    ShowPaging(comments.TotalCount.Value);
                }
                else
                {
                    gvArticleComment.DataSource = null;
                    gvArticleComment.DataBind();
                    showError = true;
                    errMsg = "No Comments Found";
                    // Passing 0 hides the paging panel.
                    ShowPaging(0);
                }
            }

            if (showError)
            {
                NotifyHelper.SetMessage(errMsg, "error");
            }
        }

        /// <summary>
        /// Returns true only when both texts parse as dates with a year of at least MinimumYear and
        /// the end is not before the start. Equal dates pass. Parsing uses the current culture. The
        /// start must be valid before the end is parsed, and the parsed values come back through
        /// the ref parameters.
        /// </summary>
        private bool ValidateDateRange(string startDateText, string endDateText, ref DateTime startDate, ref DateTime endDate)
        {
            bool isValid = true;
            if (DateTime.TryParse(startDateText, out startDate))
            {
                if (startDate.Year < ArticleCommentList.MinimumYear)
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            if (isValid && DateTime.TryParse(endDateText, out endDate))
            {
                if (endDate.Year < ArticleCommentList.MinimumYear)
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            if (isValid)
            {
                if (endDate.CompareTo(startDate) < 0)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// The comment id comes from the CommandArgument set on the row's delete button in
        /// gvArticleComment_RowDataBound. The grid is rebound right after the delete so the removed
        /// row disappears.
        /// </summary>
        protected void gvArticleComment_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteComment")
            {
                int articleCommentId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                this._articleService.DeleteArticleComment(articleCommentId);
                DisplayArticleComments();
            }
        }

        /// <summary>
        /// Shows the pager only when the rows fill more than one page. totalPages is the ceiling of
        /// rows divided by _PageSize: 45 rows give 45 / 20 + 1 = 3 pages, while 40 rows give
        /// exactly 2.
        /// </summary>
        private void ShowPaging(int numberOfRows)
        {
            if (numberOfRows > _PageSize)
            {
                int totalPages = 1;
                if (numberOfRows % _PageSize == 0)
                {
                    totalPages = numberOfRows / _PageSize;
                }
                else
                {
                    totalPages = (numberOfRows / _PageSize) + 1;
                }

                pnlPaging.Visible = true;

                // Start is shown only from page 3 on, because on page 2 Prev already leads to page
                // 1.
                if (this._currentPageIndex > 2)
                {
                    lbtnStart.CommandArgument = "1";
                    lbtnStart.Visible = true;
                }
                else
                {
                    lbtnStart.Visible = false;
                }

                if (this._currentPageIndex > 1)
                {
                    lbtnPrev.CommandArgument = Convert.ToString((this._currentPageIndex - 1), CultureInfo.InvariantCulture);
                    lbtnPrev.Visible = true;
                }
                else
                {
                    lbtnPrev.Visible = false;
                }

                lblCurrent.Text = "Page " + this._currentPageIndex.ToString() + " of " + totalPages.ToString();

                if (this._currentPageIndex < totalPages)
                {
                    lbtnNext.CommandArgument = Convert.ToString((this._currentPageIndex + 1), CultureInfo.InvariantCulture);
                    lbtnNext.Visible = true;
                }
                else
                {
                    lbtnNext.Visible = false;
                }

                // End appears only when it differs from Next. Example: on page 1 of 3, Next goes
                // to 2 and End goes to 3, while on page 2 of 3 only Next is shown.
                if (this._currentPageIndex < totalPages - 1)
                {
                    lbtnEnd.CommandArgument = Convert.ToString(totalPages, CultureInfo.InvariantCulture);
                    lbtnEnd.Visible = true;
                }
                else
                {
                    lbtnEnd.Visible = false;
                }
            }
            else
            {
                pnlPaging.Visible = false;
            }
        }

        /// <summary>
        /// All four paging handlers read the target page from the CommandArgument that ShowPaging
        /// set on the clicked link.
        /// </summary>
        protected void lbtnStart_Click(object sender, EventArgs e)
        {
            this._currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, CultureInfo.InvariantCulture);
            this.DisplayArticleComments();
        }

        protected void lbtnPrev_Click(object sender, EventArgs e)
        {
            this._currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, CultureInfo.InvariantCulture);
            this.DisplayArticleComments();
        }

        protected void lbtnNext_Click(object sender, EventArgs e)
        {
            this._currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, CultureInfo.InvariantCulture);
            this.DisplayArticleComments();
        }

        protected void lbtnEnd_Click(object sender, EventArgs e)
        {
            this._currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, CultureInfo.InvariantCulture);
            this.DisplayArticleComments();
        }

        /// <summary>
        /// Fills the row's template controls from the comment and its article. Each part is skipped
        /// when it is null, and each control is skipped when the template lacks it. The comment
        /// text, email and nickname are HTML-encoded before display.
        /// </summary>
        protected void gvArticleComment_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ArticleCommentInformation articleCommentInfo = e.Row.DataItem as ArticleCommentInformation;
            if (articleCommentInfo != null)
            {
                if (articleCommentInfo.Comment != null)
                {
                    Literal ltrlId = e.Row.FindControl("ltrlId") as Literal;
                    if (ltrlId != null)
                    {
                        ltrlId.Text = articleCommentInfo.Comment.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    Literal ltrlCmtText = e.Row.FindControl("ltrlComment") as Literal;
                    if (ltrlCmtText != null)
                    {
                        ltrlCmtText.Text = Server.HtmlEncode(articleCommentInfo.Comment.Comment);
                    }

                    Literal ltrlUserId = e.Row.FindControl("ltrlUserId") as Literal;
                    if (ltrlUserId != null)
                    {
                        ltrlUserId.Text = articleCommentInfo.Comment.UserId.ToString();
                    }

                    Literal ltrlEmail = e.Row.FindControl("ltrlUserEmail") as Literal;
                    if (ltrlEmail != null)
                    {
                        ltrlEmail.Text = Server.HtmlEncode(articleCommentInfo.Comment.Email);
                    }

                    Literal ltrlName = e.Row.FindControl("ltrlUserName") as Literal;
                    if (ltrlName != null)
                    {
                        ltrlName.Text = Server.HtmlEncode(articleCommentInfo.Comment.Nickname);
                    }

                    Literal ltlrDate = e.Row.FindControl("ltrlDate") as Literal;
                    if (ltlrDate != null)
                    {
                        ltlrDate.Text = articleCommentInfo.Comment.Created.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.CurrentCulture);
                    }

                    HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                    if (lnkEdit != null)
                    {
                        System.Collections.Generic.Dictionary<string, string> queryString = new System.Collections.Generic.Dictionary<string, string>();
                        queryString.Add("acmtid", articleCommentInfo.Comment.Id.ToString(CultureInfo.InvariantCulture));
                        // The edit link opens the article comment popup with the comment id passed
                        // as "acmtid".
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleComment, queryString);
                    }

                    LinkButton lnkDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lnkDelete != null)
                    {
                        lnkDelete.CommandArgument = articleCommentInfo.Comment.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }

                if (articleCommentInfo.Article != null)
                {
                    Literal ltrlArticleId = e.Row.FindControl("ltrlArticleId") as Literal;
                    if (ltrlArticleId != null)
                    {
                        ltrlArticleId.Text = articleCommentInfo.Article.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    Literal ltrlArticle = e.Row.FindControl("ltrlArticle") as Literal;
                    if (ltrlArticle != null)
                    {
                        ltrlArticle.Text = articleCommentInfo.Article.Title;
                    }
                }
            }
        }

        /// <summary>
        /// Binding null empties the grid rows left over from the previous bind.
        /// </summary>
        private void clearGrid()
        {
            this.gvArticleComment.DataSource = null;
            this.gvArticleComment.DataBind();
        }
    }
}
