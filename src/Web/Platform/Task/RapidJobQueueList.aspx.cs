/*
 * Shows the Rapid consumer job queue as a sorted, paged grid, with filters for vendor id and
 * action. LoadQueue is the single path to the data: it builds a query from the pager's row range,
 * the filters and the sort state kept in ViewState, binds the grid, and gives the pager the total
 * count. Every event handler changes some state and then calls LoadQueue. As each row binds, it
 * gets a status CSS class, the vendor name, a shortened error text and, for finished jobs, a link
 * to a popup that lists that job's logs by queue id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.ModuleAdmin;

namespace EvlaRix.Platform.Task
{
    public partial class RapidJobQueueList : PageBase
    {
        private const string AscendingString = "ASC";
        private const string DescendingString = "DESC";
        /// <summary>
        /// Error descriptions longer than this many characters are cut in the grid and shown whole
        /// in a tooltip.
        /// </summary>
        private const int ErrorDescriptionLength = 150;

        private readonly RapidService _rapidService = ServiceFactory.CreateService<RapidService>();
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Rapid; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// Stored in ViewState so it survives postbacks. An empty value is replaced by "DESC", so
        /// the first listing shows the highest job ids first.
        /// </summary>
        private string SortOrder
        {
            get
            {
                if (ViewState["SortOrder"] == null || string.IsNullOrEmpty(ViewState["SortOrder"].ToString()))
                {
                    ViewState["SortOrder"] = DescendingString;
                }

                return ViewState["SortOrder"].ToString();
            }
            set { ViewState["SortOrder"] = value; }
        }

        /// <summary>
        /// Defaults to the "job_queue_id" column whenever ViewState holds no value or an empty one.
        /// </summary>
        private string SortExpression
        {
            get
            {
                if (ViewState["SortExpression"] == null || string.IsNullOrEmpty(ViewState["SortExpression"].ToString()))
                {
                    ViewState["SortExpression"] = "job_queue_id";
                }

                return ViewState["SortExpression"].ToString();
            }
            set { ViewState["SortExpression"] = value; }
        }

        /// <summary>
        /// Read back from ViewState, with 1 as the default. ViewState holds an int here, so it
        /// converts with the invariant culture.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if (ViewState["PageIndex"] == null || string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }

                return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
            }
            set { ViewState["PageIndex"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, postbacks included, so the row range LoadQueue reads from the
            // pager always uses the configured page size.
            queueListPager.RecordsPerPage = Configuration.GetDefaultPageSize();

            if (!IsPostBack)
            {
                Title = "Rapid Consumer Job Queue";

                // Actions are added only on the first request; ViewState keeps them across
                // postbacks, so adding them again would duplicate the items.
                LoadActions();

                LoadQueue();
            }
        }

        /// <summary>
        /// Loads the Rapid Job Queue.
        /// </summary>
        private void LoadQueue()
        {
            int vendorIdValue;
            RapidJobQueueQueryParameter rapidJobQueueParameter = new RapidJobQueueQueryParameter();
            rapidJobQueueParameter.StartIndex = queueListPager.StartingRowNumber;
            rapidJobQueueParameter.EndIndex = queueListPager.EndingRowNumber;
            // A vendor id that is empty or not a number becomes 0, and "-1" in the action list
            // becomes an empty action.
            rapidJobQueueParameter.VendorId = int.TryParse(vendorId.Text, out vendorIdValue) ? vendorIdValue : 0;
            rapidJobQueueParameter.Action = actionList.SelectedValue != "-1" ? actionList.SelectedValue : string.Empty;
            rapidJobQueueParameter.SortExpression = SortExpression;
            rapidJobQueueParameter.SortOrder = SortOrder;

            // Variable that will be used for querying on database.
            RapidJobQueueCollection rapidJobQueueCollection = _rapidService.GetRapidJobQueueCollection(rapidJobQueueParameter);
            
            jobQueueList.DataSource = rapidJobQueueCollection;
            jobQueueList.DataBind();

            // The pager needs the total number of matching rows, not just this page's, to build
            // its page links.
            queueListPager.TotalRecords = rapidJobQueueCollection.TotalCount.Value;
            queueListPager.CreatePager();
        }

        /// <summary>
        /// Entry point for changing the list to next or previous page.
        /// </summary>
        protected void QueueListPager_PageIndexClick()
        {
            PageIndex = queueListPager.CurrentPageNumber;
            LoadQueue();
        }

        /// <summary>
        /// Gets the taskstatus for display.
        /// </summary>
        /// <param name="jobQueue">Object that contains Queue properties.</param>
        /// <returns>Returns the display item enum Task Status .</returns>
        public static string GetStatusCode(RapidJobQueue jobQueue)
        {
            // Completion is checked before errors. A job with Completed = true and HasErrors =
            // true is "Successful". One with Completed = null and HasErrors = false stays "New".
            string code = TaskStatusCode.New.ToString();
            if (jobQueue.Completed.HasValue && jobQueue.Completed.Value)
            {
                code = TaskStatusCode.Successful.ToString();
            }
            else if (jobQueue.HasErrors.HasValue && jobQueue.HasErrors.Value)
            {
                code = TaskStatusCode.Failed.ToString();
            }

            return code;
        }

        /// <summary>
        /// Event called on every row action.
        /// </summary>
        protected void JobQueueList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry a RapidJobQueue
            // item.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The dataitem.
                RapidJobQueue jobQueue = (RapidJobQueue)e.Row.DataItem;

                // Set the Row CssClass for highlighting.
                e.Row.CssClass = "taskTableRow status" + GetStatusCode(jobQueue);

                // Update the vendor's name.
                Label vendorName = e.Row.FindControl("vendorName") as Label;
                // Runs one vendor lookup per bound row. When no vendor is found, the label keeps
                // its template text.
                Vendor feedVendor = _productService.GetVendor(jobQueue.VendorId);

                if (feedVendor != null)
                {
                    vendorName.Text = feedVendor.Name;
                }

                // Truncate Description.
                Label errorDescription = e.Row.FindControl("errorDescription") as Label;
                // A 200-character description is shown as its first 150 characters plus "..." with
                // the full text as a tooltip. One of exactly 150 characters is shown whole with no
                // tooltip.
                if (jobQueue.ErrorDescription.Length > ErrorDescriptionLength)
                {
                    // Update Data
                    errorDescription.Text = jobQueue.ErrorDescription.Substring(0, ErrorDescriptionLength) + "...";
                    errorDescription.ToolTip = jobQueue.ErrorDescription;
                }
                else
                {
                    errorDescription.Text = jobQueue.ErrorDescription;
                }

                // Only completed or failed jobs get a log link. The link is hidden by default, so
                // new jobs show none.
                if ((jobQueue.Completed.HasValue && jobQueue.Completed.Value) ||
                    (jobQueue.HasErrors.HasValue && jobQueue.HasErrors.Value))
                {
                    // Queue Id in the dialog box parameters
                    Dictionary<string, string> controlParameters = new Dictionary<string, string>();
                    // The popup reads this queue id from the "rqid" query-string key.
                    controlParameters.Add("rqid", jobQueue.Id.ToString(CultureInfo.InvariantCulture));

                    // Set Log action link
                    HyperLink jobLog = e.Row.FindControl("jobLog") as HyperLink;
                    jobLog.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.RapidJobQueueLog, controlParameters);

                    jobLog.Visible = true;
                }
            }
        }

        /// <summary>
        /// Refresh click event.
        /// </summary>
        protected void refresh_Click(object sender, EventArgs e)
        {
            // Resetting the pager makes the reload start from the first page, since the old page
            // number may not exist under the new results.
            queueListPager.ResetPager = true;
            LoadQueue();
        }

        /// <summary>
        /// Filter click event.
        /// </summary>
        protected void filter_Click(object sender, EventArgs e)
        {
            queueListPager.ResetPager = true;
            LoadQueue();
        }

        /// <summary>
        /// Reset filter parameters.
        /// </summary>
        protected void reset_Click(object sender, EventArgs e)
        {
            // Clears both vendor boxes and selects the "-1" item, which LoadQueue treats as no
            // action filter.
            vendorId.Text = string.Empty;
            vendorName.Text = string.Empty;
            actionList.SelectedValue = "-1";

            queueListPager.ResetPager = true;
            LoadQueue();
        }

        /// <summary>
        /// Load Actions.
        /// </summary>
        private void LoadActions()
        {
            // Load actions.
            foreach (string action in _rapidService.GetRapidJobQueueActionList())
            {
                // The visible text is title-cased, but the item value keeps the service's raw
                // action string, which is what LoadQueue sends as the filter.
                actionList.Items.Add(new ListItem(StringHelper.GetTitleCaseText(action), action));
            }
        }

        /// <summary>
        /// Sort job queue.
        /// </summary>
        protected void jobQueueList_Sorting(object sender, GridViewSortEventArgs e)
        {
            SortExpression = e.SortExpression;
            // The order is flipped on every sort click, even when a different column is chosen.
            // From the default "DESC", the first click on any column gives "ASC", and the next
            // gives "DESC".
            SortOrder = SortOrder == AscendingString ? DescendingString : AscendingString;

            LoadQueue();
        }
    }
}
