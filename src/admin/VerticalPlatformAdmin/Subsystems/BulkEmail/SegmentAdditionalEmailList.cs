/*
 * Lists the extra email addresses attached to one segment in a paged, sortable grid, with an add
 * link and a per-row delete link. The segment id is read from the "segid" query value on the first
 * request and kept in a hidden field, so postbacks read it from the form. The segment name is kept
 * in session for the page title. Sort column and direction live in ViewState. The grid is rebound
 * on every load, and the sorting, paging and delete handlers each bind it again with the updated
 * state.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    #endregion

    /// <summary>
    /// SegmentAdditionalEmail List Page
    /// </summary>
    public class SegmentAdditionalEmailList : PageBase
    {
        #region Constants and (private) fields

        /// <summary>
        /// ViewState keys for the stored sort direction and sort column.
        /// </summary>
        const string SortByKey = "SortBy";
        const string SortExpressionKey = "SortExpression";

        /// <summary>
        /// The only two direction values that NextSortOrder recognises and toggles between; they
        /// are passed as given to the email query.
        /// </summary>
        const string AscendingSortOrderKey = "asc";
        const string DescendingSortOrderKey = "desc";

        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        protected Label lblPageTitle;
        protected HyperLink lnkAddEmails;
        protected GridView gvEmails;
        protected Pager emailsPager;
        protected HyperLink lnkBack;
        protected HiddenField hdnSegmentId;

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmail; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Select; }
        }
        #endregion

        #region Properites
        /// <summary>
        /// Gets the current sort order.  Asc or Desc
        /// </summary>
        /// <value>the current sort order</value>
        private string CurrentSortOrder
        {
            get
            {
                // With nothing stored the order is reported as ascending, but nothing is written
                // to ViewState.
                if (ViewState[SortByKey] == null)
                    return AscendingSortOrderKey;
                else return (string)ViewState[SortByKey];
            }
        }

        /// <summary>
        /// Gets the next sort order.  Asc or Desc
        /// </summary>
        /// <value>the next sort order</value>
        private string NextSortOrder
        {
            get
            {
                // Reading this property also writes ViewState, so every read flips the stored
                // direction. The first read with nothing stored gives "desc", because the unstored
                // default already counts as ascending.
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }

                string currentOrder = (string)ViewState[SortByKey];

                // "asc" becomes "desc" and "desc" becomes "asc", and the new value is stored for
                // CurrentSortOrder to return on later requests.
                if (currentOrder == AscendingSortOrderKey)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                else if (currentOrder == DescendingSortOrderKey)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }

                // Any other stored value returns "asc" but is left in ViewState unchanged.
                return AscendingSortOrderKey;
            }
        }

        /// <summary>
        /// Gets or sets the current sort expression.
        /// </summary>
        /// <value>The current sort expression.</value>
        private string CurrentSortExpression
        {
            get
            {
                // Sorting falls back to the "email" column until a header is clicked.
                if (ViewState[SortExpressionKey] == null)
                    return "email";
                else return (string)ViewState[SortExpressionKey];
            }
            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Gets the page size.
        /// </summary>
        /// <value>The page size.</value>
        private int PageSize
        {
            // The page size comes from configuration on each read and is used by both the pager
            // and the index range.
            get { return Configuration.GetDefaultPageSize(); }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raises the System.Web.UI.Control.Load event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The pager's page size is set on every request, before LoadAdditionalEmails reads its
            // current page number.
            emailsPager.RecordsPerPage = PageSize;

            // The segment id and add link are set up once; the hidden field and the link's
            // properties carry them across postbacks.
            if (!IsPostBack)
            {
                InitializeSegmentId();
                SetAddEmailsPopupUrl();
            }

            // Rebinds on every request with the stored sort direction. Event handlers that run
            // later in the same postback bind again with their changes.
            LoadAdditionalEmails(false);
        }
        #endregion

        #region Methods

        private void SetAddEmailsPopupUrl()
        {
            // The add link is enabled only with Insert permission and a numeric segment id;
            // otherwise it is disabled.
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Insert))
            {
                var queryParameters = new Dictionary<string, string>();
                int segmentId;
                // The hidden field filled by InitializeSegmentId is the segment id source here,
                // not the query string.
                bool isInt = Int32.TryParse(hdnSegmentId.Value, out segmentId);

                if (isInt)
                {                
                    queryParameters.Add("segid", segmentId.ToString(CultureInfo.InvariantCulture));

                    // The popup receives the segment id as "segid".
                    this.lnkAddEmails.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSegmentAdditionalEmailAddresses, queryParameters);
                }
                else
                {
                    this.lnkAddEmails.Enabled = false;
                }
            }
            else
            {
                this.lnkAddEmails.Enabled = false;
            }
        }

        /// <summary>
        /// Initializes the segment id.
        /// </summary>
        private void InitializeSegmentId()
        {
            // Remove current segment info from the session
            Session.Remove("CurrentSegmentName");

            // The cached segment name is removed first, so a missing or non-numeric "segid" never
            // leaves another segment's name in the title.
            string qsid = Request.QueryString["segid"];
            int id = 0;
            if (Int32.TryParse(qsid, out id))
            {
                hdnSegmentId.Value = id.ToString(CultureInfo.InvariantCulture);
                Segment segment = this._bulkEmailService.GetSegment(id);
                // The name goes to session because the title is rebuilt on every postback, while
                // the segment itself is fetched only once.
                Session["CurrentSegmentName"] = segment.Name;
            }
        }

        /// <summary>
        /// Loads the additional emails.
        /// </summary>
        /// <param name="isSorting">if set to <c>true</c> [is sorting].</param>
        private void LoadAdditionalEmails(bool isSorting)
        {
            // The range is 1-based and inclusive. For example, page 3 with a page size of 20 gives
            // start 41 and end 60.
            int startIndex = ((emailsPager.CurrentPageNumber - 1) * PageSize) + 1;
            int endIndex = startIndex + PageSize - 1;
            string sortExpression = string.Empty;
            string sortDirection = string.Empty;

            sortExpression = this.CurrentSortExpression;

            // Only a sort request advances the direction; paging, deleting and plain loads reuse
            // the stored one.
            if (isSorting)
            {
                sortDirection = this.NextSortOrder;
            }
            else
            {
                sortDirection = this.CurrentSortOrder;
            }

            int segmentId;
            // If the hidden field does not hold an integer, nothing is bound and the title and
            // pager keep their earlier state.
            bool isInt = Int32.TryParse(hdnSegmentId.Value, out segmentId);

            if (isInt)
            {
                // The service returns one page of rows together with the total number of matches
                // for the segment.
                SegmentAdditionalEmailCollection emails = _bulkEmailService.GetSegmentAdditionalEmails(
                    segmentId,
                    startIndex,
                    endIndex,
                    sortExpression,
                    sortDirection);               

                // TotalCount is read with .Value, so the service must supply a total. The title
                // shows the session segment name and that total.
                lblPageTitle.Text = "Segment Additional Email List - '" + Convert.ToString(Session["CurrentSegmentName"], CultureInfo.InvariantCulture) + "'" + " (" + emails.TotalCount.Value + ")";
                gvEmails.DataSource = emails;
                gvEmails.DataBind();

                // The pager is rebuilt from the full total, not from the number of rows on this
                // page.
                emailsPager.TotalRecords = emails.TotalCount.Value;
                emailsPager.CreatePager();
            }
        }

        #endregion

        #region Controls' events

        /// <summary>
        /// Pages the index_ click.
        /// </summary>
        protected void pageIndex_Click()
        {
            // Paging keeps both the sort column and the sort direction as they are.
            LoadAdditionalEmails(false);
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvEmails control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs" /> instance containing the event data.</param>
        protected void gvEmails_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                SegmentAdditionalEmail segmentAdditionalEmail = (SegmentAdditionalEmail)e.Row.DataItem;
                if (segmentAdditionalEmail != null)
                {
                    Literal lit = e.Row.FindControl("ltlEmail") as Literal;
                    if (lit != null)
                    {
                        // The address is HTML-encoded before it goes into the Literal, so markup
                        // in an address is shown as text.
                        lit.Text = Server.HtmlEncode(segmentAdditionalEmail.Email);
                    }

                    LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                        {
                            // JavaScriptStringEncode escapes quotes in the address so it cannot
                            // end the quoted confirm text early.
                            string confirmScript = "return confirm('Are you sure to remove {0}?');";
                            string script = string.Format(CultureInfo.InvariantCulture, confirmScript, System.Web.HttpUtility.JavaScriptStringEncode(segmentAdditionalEmail.Email));
                            lbtnDelete.Attributes.Add("onclick", script);

                            // The delete link carries the row id and a confirm prompt only with
                            // Delete permission; otherwise it is disabled.
                            lbtnDelete.CommandArgument = segmentAdditionalEmail.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnDelete.Enabled = false;
                        }
                    }
                }
            }
        }      

         /// <summary>
        /// Handles the Sorting event of the gvEmails control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewSortEventArgs" /> instance containing the event data.</param>
        protected void gvEmails_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The new column is stored, and the direction still flips from the stored value even
            // when switching to a different column.
            CurrentSortExpression = e.SortExpression;
            // Sorting returns to the first page, so the start index is computed from page 1.
            emailsPager.ResetCurrentPage();
            // Passing true makes LoadAdditionalEmails read NextSortOrder and flip the stored
            // direction.
            this.LoadAdditionalEmails(true);
        }

        /// <summary>
        /// Handles the RowCommand event of the gvEmails control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void gvEmails_RowCommand(object source, CommandEventArgs e)
        {
            int id = 0;
            // A non-numeric argument, or an id that no longer matches a record, deletes nothing.
            if (Int32.TryParse(e.CommandArgument.ToString(), out id))
            {
                SegmentAdditionalEmail segmentAdditionalEmail = _bulkEmailService.GetSegmentAdditionalEmail(id);

                if (segmentAdditionalEmail != null)
                {
                    // The email is deleted and a success message queued only for the "DeleteEmail"
                    // command.
                    if (e.CommandName == "DeleteEmail")
                    {
                        _bulkEmailService.DeleteSegmentAdditionalEmail(id);
                        NotifyHelper.SetMessage("Email deleted successfully", "ok");
                    }
                }
            }

            // The grid is reloaded whatever the command outcome, so the page and total count
            // reflect any deletion.
            this.LoadAdditionalEmails(false);
        }
        #endregion
    }
}
