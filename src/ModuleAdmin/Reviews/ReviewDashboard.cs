/*
 * Lists review articles for the current site in a paged grid, filtered by title, article id,
 * author and date range and sorted by a chosen column. Paging state is kept in ViewState as a
 * 1-based PageIndex, while the service is called with a 0-based start index and an end index of
 * start plus page size. OnInit sets the page size before OnLoad runs the first query, so the order
 * of those two overrides matters. The filter, pager and delete handlers all go through
 * FilterReviews, which rereads the filter controls on every postback; reset clears them and
 * reloads the first page unfiltered. RowDataBound fills each row and hides the edit and delete
 * links the current admin is not authorized to use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Reviews
{
    public partial class ReviewDashboard : PageBase
    {
        #region Fields

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// Set in OnInit from the configured default page size; it is both the pager's records per
        /// page and the factor that turns PageIndex into a start offset.
        /// </summary>
        private int _pageSize;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the PageIndex
        /// </summary>
        private int PageIndex
        {
            get
            {
                // An empty stored value falls back to page 1.
                if (String.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }
            set { ViewState["PageIndex"] = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Finds the first parameter of type ReviewArticleStatus, parses its value as an integer
        /// ReviewStatus and shows that status's display text; the enum name becomes the CSS class
        /// so styling can follow the status. With no such parameter the label is left as the markup
        /// set it.
        /// </summary>
        private void SetReviewStatus(Label statusLabel, ContentParameterCollection reviewParameters)
        {
            ContentParameter statusParameter = reviewParameters.FirstOrDefault(r => r.ContentParameterType == "ReviewArticleStatus");
            if (statusParameter != null)
            {
                ReviewStatus reviewStatus = (ReviewStatus)(Int32.Parse(statusParameter.ContentParameterValue, CultureInfo.InvariantCulture));
                statusLabel.Text = EnumHelper.GetReviewStatusDisplayText(reviewStatus);
                statusLabel.CssClass = reviewStatus.ToString();
            }
        }

        /// <summary>
        /// Queries one page of review information with the selected sort column; for example,
        /// startIndex 20 with page size 10 passes start 20 and end 30 to the service.
        /// </summary>
        private void LoadReviews(int startIndex, DateTime? startDate, DateTime? endDate, string title, int? authorId, int? articleId)
        {
            int endIndex = startIndex + _pageSize;
            reviewListPager.RecordsPerPage = _pageSize;
            ReviewInformationCollection reviewArticles = _articleService.GetReviewInformation(SiteId, sortByColumnList.SelectedValue, startIndex, endIndex, startDate, endDate, title, authorId, articleId);
            reviewArticleList.DataSource = reviewArticles;
            reviewArticleList.DataBind();

            // Without a total count the pager is not rebuilt and keeps the totals it already had.
            if (reviewArticles.TotalCount.HasValue)
            {
                reviewListPager.TotalRecords = reviewArticles.TotalCount.Value;
                reviewListPager.CreatePager();
            }
        }

        /// <summary>
        /// Reads every filter control afresh and loads the page beginning at startIndex. A blank
        /// title becomes null, and article id text that does not parse as an integer, including
        /// empty text, becomes null so that it does not filter.
        /// </summary>
        private void FilterReviews(int startIndex)
        {
            DateTime startDate;
            DateTime endDate;
            int? ouathorID = null;

            string title = string.IsNullOrEmpty(reviewTitle.Text.Trim()) ? null : reviewTitle.Text.Trim();
            int parsedArticleId;
            int? articleID = int.TryParse(article_Id.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedArticleId) ? parsedArticleId : (int?)null;

            // A selected value of -1 leaves the author filter off; any other value filters by that
            // author id.
            if (int.Parse(authorList.SelectedValue, CultureInfo.InvariantCulture) != -1)
            {
                ouathorID = int.Parse(authorList.SelectedValue, CultureInfo.InvariantCulture);
            }

            // The date range is applied only when both boxes parse. If either is blank or invalid,
            // both boxes are cleared and the query runs with no date limits, so a valid from date
            // with an empty to date is discarded.
            if (DateTime.TryParse(fromDate.Text.Trim(), out startDate) && DateTime.TryParse(toDate.Text.Trim(), out endDate))
            {
                LoadReviews(startIndex, startDate, endDate, title, ouathorID, articleID);
            }
            else
            {
                fromDate.Text = string.Empty;
                toDate.Text = string.Empty;
                LoadReviews(startIndex, null, null, title, ouathorID, articleID);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only on the first request does this set page 1, load the unfiltered first page and fill
        /// the author list; postbacks leave reloading to the event handlers below.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                this.PageIndex = 1;
                LoadReviews(0, null, null, null, null, null);
                LoadAuthors();
            }
        }

        /// <summary>
        /// OnInit runs before OnLoad, so _pageSize is already set when the first load computes its
        /// end index.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Number of reviews to display per page.
            _pageSize = (Int32)Configuration.GetDefaultPageSize();
            this.reviewListPager.RecordsPerPage = _pageSize;  
        }

        #endregion

        #region AdminControlBase Overrides

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ReviewManagement; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.List; }
        }

        #endregion

        /// <summary>
        /// Converts the pager's 1-based page number to a 0-based offset and reapplies the current
        /// filters; for example, page 3 with size 10 gives start 20.
        /// </summary>
        protected void ReviewListPager_PageIndexClick()
        {
            this.PageIndex = reviewListPager.CurrentPageNumber;
            FilterReviews((this.PageIndex - 1) * _pageSize);
        }

        /// <summary>
        /// Only rows whose DataItem is a ReviewInformation get filled, which leaves out header and
        /// footer rows; each control is looked up by id and skipped if it is absent.
        /// </summary>
        protected void reviewArticleList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //Check that it is a data row.
            ReviewInformation reviewInformation = e.Row.DataItem as ReviewInformation;
            if (reviewInformation != null)
            {
                Label articleIdLabel = (e.Row.FindControl("articleIdLabel") as Label);
                if (articleIdLabel != null)
                {
                    articleIdLabel.Text = reviewInformation.ReviewArticle.Id.ToString();
                }

                Label createdDatelabel = (e.Row.FindControl("createdDateLabel") as Label);
                if (createdDatelabel != null)
                {
                    createdDatelabel.Text = reviewInformation.ReviewArticle.Created.ToShortDateString();
                }

                // Verification is shown only through the CSS class, and a missing author counts as
                // not verified.
                Label emailVerifiedLabel = (e.Row.FindControl("emailVerified") as Label);
                if (emailVerifiedLabel != null)
                {
                    string cssClass = "emailNotVerified";
                    if (reviewInformation.ReviewAuthor != null && reviewInformation.ReviewAuthor.Verified)
                    {
                        cssClass = "emailVerified";
                    }
                    emailVerifiedLabel.CssClass = cssClass;
                }

                Label statusLabel = (e.Row.FindControl("reviewStatus") as Label);
                if (statusLabel != null)
                {
                    SetReviewStatus(statusLabel, reviewInformation.ReviewParameters);
                }

                Label reviewArticleTypeLabel = (e.Row.FindControl("reviewArticleType") as Label);
                if (reviewArticleTypeLabel != null)
                {
                    // The article type is looked up per row, so each bound row makes its own
                    // service call.
                    ArticleType articleType = _articleService.GetArticleType(reviewInformation.ReviewArticle.TypeId);
                    reviewArticleTypeLabel.Text = articleType.ArticleTypeName;
                }

                Label reviewAuthorLabel = (e.Row.FindControl("reviewAuthor") as Label);
                if (reviewAuthorLabel != null && reviewInformation.ReviewAuthor != null)
                {
                    // Label.Text is rendered without encoding, so the author's name here and the
                    // title below are HTML-encoded before assignment.
                    Author reviewAuthor = _articleService.GetAuthorByArticleAuthorId(reviewInformation.ReviewAuthor.Id);
                    reviewAuthorLabel.Text = HttpUtility.HtmlEncode(reviewAuthor.FirstName + " " + reviewAuthor.LastName);
                }

                Label titleLabel = (e.Row.FindControl("titleLabel") as Label);
                if (reviewAuthorLabel != null)
                {
                    titleLabel.Text = HttpUtility.HtmlEncode(reviewInformation.ReviewArticle.Title);
                }

                HyperLink editButton = (e.Row.FindControl("editButton") as HyperLink);
                if (editButton != null)
                {
                    // The edit link gets the review edit URL only if the admin may modify reviews;
                    // otherwise it is hidden.
                    if (AdminContext.IsAuthorized(AdminSubsystem.ReviewManagement, AdminOperation.Modify))
                    {
                        //edit url
                        string url = Navigation.GetReviewArticleEditUrl(reviewInformation.ReviewArticle.Id);
                        editButton.NavigateUrl = url;
                    }
                    else
                    {
                        editButton.Visible = false;
                    }
                }

                LinkButton deleteButton = (e.Row.FindControl("deleteReviewButton") as LinkButton);
                if (deleteButton != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.ReviewManagement, AdminOperation.Delete))
                    {
                        // The article id is stored as the command argument, and RowCommand parses
                        // it back to choose the article to remove.
                        deleteButton.CommandArgument = reviewInformation.ReviewArticle.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        deleteButton.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every filter box, sets the sort to Created and selects the first author entry,
        /// then resets the pager and loads the first unfiltered page, which matches the state of
        /// the first request.
        /// </summary>
        protected void RestButton_Click(object sender, EventArgs e)
        {
            //set PageIndex to 1
            article_Id.Text = string.Empty;
            reviewTitle.Text = string.Empty;
            fromDate.Text = string.Empty;
            toDate.Text = string.Empty;
            PageIndex = 1;
            sortByColumnList.SelectedValue = "Created";
            authorList.SelectedIndex = 0;

            reviewListPager.ResetCurrentPage();
            LoadReviews(0, null, null, null, null, null);
        }

        protected void FilterButton_Click(object sender, EventArgs e)
        {
            FilterReviews(0);
        }

        /// <summary>
        /// Handles DeleteReview commands by removing the article whose id was stored as the command
        /// argument, then reloading the current page with the current filters. Other command names
        /// and arguments that do not parse are ignored.
        /// </summary>
        protected void reviewArticleList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteReview")
            {
                int reviewId;
                if (int.TryParse(e.CommandArgument.ToString(), out reviewId))
                {
                    _articleService.RemoveArticle(reviewId);
                    FilterReviews((this.PageIndex - 1) * _pageSize);
                }
            }
        }

        /// <summary>
        /// Binds the authors of the current admin site, showing FullName and using Id as the value,
        /// which FilterReviews later parses as the author id.
        /// </summary>
        private void LoadAuthors()
        {
            AuthorCollection authorCollection = _articleService.GetAuthors(AdminContext.Current.Site.Id);
            authorList.DataTextField = "FullName";
            authorList.DataValueField = "Id";
            authorList.DataSource = authorCollection;
            authorList.DataBind();
        }
    }
}
