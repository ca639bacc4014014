/*
 * Drives the admin page that lists bulk email campaigns in a paged, sortable repeater with
 * filtering and per-row actions. The Apply button packs the filters into a single pipe-delimited f
 * query-string value, and the GET that follows unpacks it, both restoring the filter controls and
 * feeding the service query. Sort column, sort direction, page index and filter-pane visibility
 * live in ViewState, while permission checks and the query-string campaign type are cached in
 * fields for the current request. Each bound row gets its labels, template links and action
 * buttons enabled or disabled from the campaign's status and the user's permissions. Repeater
 * commands call the service and then rebind the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Campaign main list page
    /// </summary>
    public class CampaignList : PageBase
    {
        #region Private Members
        /// <summary>
        /// Single service instance used for every query and command on this page; it is created
        /// with the page object, so there is one per request.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Status dropdown values that stand for groups of statuses rather than one status;
        /// LoadCampaignGrid expands each into a comma-separated list of five status codes.
        /// </summary>
        private const string ActiveCampaignStatus = "Active";
        private const string InactiveCampaignStatus = "Inactive";
        /// <summary>
        /// Visibility dropdown values; the inner LoadCampaignGrid maps Private to isPrivate true,
        /// Public to false and anything else, including the -1 placeholder, to null.
        /// </summary>
        private const string PrivateVisibility = "Private";
        private const string PublicVisibility = "Public";
        /// <summary>
        /// Filled lazily from the cmptypeid query-string value by CampaignTypeId; stays null when
        /// the value is missing or not an integer.
        /// </summary>
        private int? _campaignTypeId = null;
        /// <summary>
        /// Year filter handed straight to the service query; set only when the decoded filter
        /// carries a year above zero, otherwise null is passed.
        /// </summary>
        private int? _campaignYear = null;
        /// <summary>
        /// Per-request caches of the EditTemplate and Edit permission checks, so binding many rows
        /// in ItemDataBound does not repeat the authorization call for each one.
        /// </summary>
        private bool? _editTemplate;
        private bool? _hasEditPermssion;
        #endregion

        #region Private Properties
        #region Sorting
        /// <summary>
        /// Sort direction used when the grid is rebound without a header or page click; defaults to
        /// desc when nothing is stored yet.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState["SortBy"] == null)
                {
                    return "desc";
                }
                else
                {
                    return (string)ViewState["SortBy"];
                }
            }
        }

        /// <summary>
        /// Getter with a side effect: each read flips the stored direction and returns the new one.
        /// Trace: nothing stored gives store and return desc; asc gives desc; desc gives asc; any
        /// other stored string returns asc without changing the store. Because the first read on a
        /// fresh page yields desc, the same as CurrentSortOrder's default, the first header click
        /// keeps descending order. One direction is shared by all columns, so switching to another
        /// column also flips it.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState["SortBy"] == null)
                {
                    ViewState["SortBy"] = "desc";
                    return "desc";
                }
                else
                {
                    string sortOrder = (string)ViewState["SortBy"];

                    if (sortOrder == "asc")
                    {
                        ViewState["SortBy"] = "desc";
                        return "desc";
                    }
                    else if (sortOrder == "desc")
                    {
                        ViewState["SortBy"] = "asc";
                        return "asc";
                    }
                    else
                    {
                        return "asc";
                    }
                }
            }
        }

        /// <summary>
        /// Column key sent to the service for ordering; defaults to created when no header has been
        /// clicked in this page's ViewState.
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState["SortExpression"] == null)
                {
                    return "created";
                }
                else
                {
                    return (string)ViewState["SortExpression"];
                }
            }
            set
            {
                ViewState["SortExpression"] = value;
            }
        }
        #endregion

        private int PageSize
        {
            get
            {
                // Read from configuration on every access; both the service query and the pager's
                // RecordsPerPage use it, so the query's page slice and the pager arithmetic agree.
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// Stored as a bool in ViewState but read back through its string form; a missing or
        /// unparsable entry reads as false.
        /// </summary>
        private bool ShowFilter
        {
            get
            {
                bool showFilter = false;

                if (ViewState["ShowFilter"] != null)
                {
                    bool.TryParse(ViewState["ShowFilter"].ToString(), out showFilter);
                }

                return showFilter;
            }
            set
            {
                ViewState["ShowFilter"] = value;
            }
        }

        #region For Campaign Types Links


        /// <summary>
        /// Campaign type fixed by the cmptypeid query-string parameter. A parsed value is cached in
        /// _campaignTypeId; a missing or non-numeric value leaves the cache null, so the query
        /// string is read again on every access. When present it locks the type dropdown and is
        /// carried into the add, edit and status popup URLs.
        /// </summary>
        private int? CampaignTypeId
        {
            get
            {
                if (!_campaignTypeId.HasValue)
                {
                    int id = 0;
                    string strKey = Request.QueryString["cmptypeid"];

                    if (int.TryParse(strKey, out id))
                    {
                        _campaignTypeId = id;
                    }
                }

                return _campaignTypeId;
            }
        }

        #endregion

        #region readonly mode for users
        /// <summary>
        /// Whether the user may edit campaign templates; gates the HTML and text content links in
        /// each row.
        /// </summary>
        private bool EditTemplate
        {
            get
            {
                if (!_editTemplate.HasValue)
                {
                    _editTemplate = AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.EditTemplate);
                }
                return _editTemplate.Value;
            }
        }

        /// <summary>
        /// Whether the user may edit campaigns; gates the owners, recipients, recipient preview,
        /// status, content data, edit, deploy and resend controls.
        /// </summary>
        private bool EditPermission
        {
            get
            {
                if (!_hasEditPermssion.HasValue)
                {
                    _hasEditPermssion = AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Edit);
                }
                return _hasEditPermssion.Value;
            }
        }

        /// <summary>
        /// One-based page number kept in ViewState; reads as 1 when nothing or an empty string is
        /// stored.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }
        #endregion

        #region Filter
        /// <summary>
        /// Filter controls; GetFilterString serializes their values, and LoadCampaignGrid restores
        /// them from the query string on a filtered GET.
        /// </summary>
        protected TextBox txtCampaignId;
        protected DropDownList ddlCampaignType;
        protected TextBox txtCampaignName;
        protected DropDownList ddlStatus;
        protected DropDownList ddlCampaignYear;
        protected DropDownList ddlVisibility;
        protected TextBox associatedArticleSearch;
        protected TextBox scheduledDateTxt;
        protected RegularExpressionValidator campaignScheduleDateRev;
        protected TextBox vendorTxt;
        protected Button btnApply;
        protected Button btnRestFilter;

        /// <summary>
        /// True whenever the query string has a non-empty f parameter, whether or not it decodes
        /// into nine valid fields.
        /// </summary>
        private bool IsFilterApplied
        {
            get
            {
                bool isApplied = false;
                if (!string.IsNullOrEmpty(Request.QueryString["f"]))
                {
                    isApplied = true;
                }

                return isApplied;
            }
        }
        #endregion

        protected HyperLink lnkAddCampaign;

        // Campaign list
        protected Repeater rptCampaignList;
        protected Pager pagerCampaign;
        protected Literal ltlNoCampaigns;
        /// <summary>
        /// Number of pipe-separated fields GetFilterString writes and GetFilterValues requires; any
        /// other count makes every filter value fall back to its default.
        /// </summary>
        private const int FilterParameterCount = 9;
        private const string SortByKey = "SortBy";
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        private const char FilterDelimiter = '|';
        private const int NumberOfDaysToRetriveStatisticsAfterDeployment = 3;
        #endregion

        #region Page Overrides
        /// <summary>
        /// Subsystem and operation reported to the base page; View is the baseline here, while Add,
        /// Edit, EditTemplate and Delete are checked separately per control below.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.BulkEmailCampaignEntity;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }
        #endregion

        #region Page events
        /// <summary>
        /// On the first GET this fills the dropdowns and sets up the add link; the grid itself
        /// binds on every request, before postback event handlers run.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Dropdowns must be populated before LoadCampaignGrid so that FindByValue can
                // select restored filter values.
                this.PopulateCampaignFilter();
                // Default status selection is the Active group; on a filtered GET,
                // LoadCampaignGrid overrides it with the decoded status when that value exists in
                // the list.
                this.ddlStatus.SelectedValue = ActiveCampaignStatus;

                if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Add))
                {
                    // Campaign id 0 is passed for the add link, whereas rows pass their own id for
                    // their edit link.
                    this.SetCampaignPopupUrl(lnkAddCampaign, 0);
                }
                else
                {
                    this.lnkAddCampaign.Visible = false;
                }
            }

            // Runs on every request, including postbacks; sort clicks, page clicks and item
            // commands run later in the lifecycle and bind again with their own parameters.
            this.LoadCampaignGrid(false);
            // RecordsPerPage follows PageSize so the pager's page count matches the slice size
            // sent to the service.
            this.pagerCampaign.RecordsPerPage = this.PageSize;
            this.pagerCampaign.PostBackPager = false;

            this.ShowFilterPane();
        }

        /// <summary>
        /// Registers the client flag once per request under a fixed key, and only when ShowFilter
        /// is true; otherwise no script is emitted.
        /// </summary>
        private void ShowFilterPane()
        {
            if (this.ShowFilter)
            {
                if (!ClientScript.IsStartupScriptRegistered("ShowFilterPane"))
                {
                    ClientScript.RegisterStartupScript(typeof(string), "ShowFilterPane", "VP.Campaign.ShowFilter = true;", true);
                }
            }
        }
        #endregion

        #region Page Methods
        /// <summary>
        /// Builds the add/edit popup URL from cmpid and, when the page was opened with a campaign
        /// type, cmptypeid. Example: type 4 and campaign 12 give the parameters cmptypeid=4 and
        /// cmpid=12.
        /// </summary>
        private void SetCampaignPopupUrl(HyperLink lnkCampaign, int campaignId)
        {
            Dictionary<string, string> queryParams = new Dictionary<string, string>();

            if (CampaignTypeId.HasValue)
            {
                queryParams.Add("cmptypeid", CampaignTypeId.Value.ToString(CultureInfo.InvariantCulture));
            }

            queryParams.Add("cmpid", campaignId.ToString(CultureInfo.InvariantCulture));

            lnkCampaign.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCampaign, queryParams);
        }

        /// <summary>
        /// Same parameter set as SetCampaignPopupUrl, but targets the status-update popup.
        /// </summary>
        private void SetCampaignStatusPopupUrl(HyperLink lnkStatus, int campaignId)
        {
            Dictionary<string, string> queryParams = new Dictionary<string, string>();

            if (CampaignTypeId.HasValue)
            {
                queryParams.Add("cmptypeid", CampaignTypeId.Value.ToString(CultureInfo.InvariantCulture));
            }

            queryParams.Add("cmpid", campaignId.ToString(CultureInfo.InvariantCulture));

            lnkStatus.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.UpdateCampaignStatus, queryParams);
        }

        #region Grid
        /// <summary>
        /// Resolves filter inputs into service arguments, then calls the overload that queries and
        /// binds. With an f parameter the decoded values are used, and on a GET they are also
        /// written back into the controls. Without one, the grid shows the five active statuses,
        /// limited to the query-string campaign type if there is one. isSorting is passed through
        /// so that only sort and page clicks advance the sort direction.
        /// </summary>
        private void LoadCampaignGrid(bool isSorting)
        {
            if (IsFilterApplied)
            {
                string filterCampaignStatus = string.Empty;
                string filterCampaignName = string.Empty;
                string filterVisibilityStatus = string.Empty;
                string scheduledDate = string.Empty;
                int filterCampaignTypeId = 0;
                int filterCampaignYear = 0;
                int filterCampaignId = 0;
                int filterAssociatedArticle = 0;
                int filterVendorId = 0;

                // Out values stay as empty strings and zeros when the filter cannot be decoded.
                GetFilterValues(out filterCampaignStatus, out filterCampaignTypeId, out filterVisibilityStatus,
                    out filterCampaignName, out filterCampaignYear, out filterCampaignId, out filterAssociatedArticle, out scheduledDate, out filterVendorId);

                // Kept in a field rather than passed as an argument; the inner LoadCampaignGrid
                // reads _campaignYear directly.
                if (filterCampaignYear > 0)
                {
                    _campaignYear = filterCampaignYear;
                }

                // Controls are restored only on a GET; on postbacks they already carry their
                // posted values, and CssClass persists in ViewState, so appending ' active' again
                // would repeat the class.
                if (!IsPostBack)
                {
                    // FindByValue guards against values missing from the list, because assigning
                    // an unknown SelectedValue throws.
                    if (ddlCampaignType.Items.FindByValue(filterCampaignTypeId.ToString(CultureInfo.InvariantCulture)) != null)
                    {
                        ddlCampaignType.SelectedValue = filterCampaignTypeId.ToString(CultureInfo.InvariantCulture);
                    }

                    // When the type came from cmptypeid, PopulateCampaignTypes already added '
                    // active', so it is not appended a second time.
                    if (!CampaignTypeId.HasValue && filterCampaignTypeId > 0)
                    {
                        this.ddlCampaignType.CssClass += " active";
                    }

                    // The year is highlighted even when it lies outside the five-year list and
                    // cannot be selected; the query still uses it through _campaignYear.
                    if (filterCampaignYear > 0)
                    {
                        this.ddlCampaignYear.CssClass += " active";
                        if (ddlCampaignYear.Items.FindByValue(filterCampaignYear.ToString(CultureInfo.InvariantCulture)) != null)
                        {
                            this.ddlCampaignYear.SelectedValue = filterCampaignYear.ToString(CultureInfo.InvariantCulture);
                        }
                        _campaignYear = filterCampaignYear;
                    }

                    if (ddlStatus.Items.FindByValue(filterCampaignStatus) != null)
                    {
                        ddlStatus.SelectedValue = filterCampaignStatus;
                    }


                    // Any non-empty status, including the -1 placeholder, gets the active class.
                    if (!string.IsNullOrEmpty(filterCampaignStatus))
                    {
                        ddlStatus.CssClass += " active";
                    }

                    // An empty visibility resets the dropdown to the -1 placeholder.
                    if (!string.IsNullOrEmpty(filterVisibilityStatus))
                    {
                        ddlVisibility.SelectedValue = filterVisibilityStatus;
                        ddlVisibility.CssClass += " active";
                    }
                    else
                    {
                        ddlVisibility.SelectedValue = "-1";
                    }

                    txtCampaignName.Text = filterCampaignName;

                    if (!string.IsNullOrEmpty(filterCampaignName))
                    {
                        txtCampaignName.CssClass += " active";
                    }

                    // Zero means no id filter, so the textbox stays empty rather than showing 0.
                    if (filterCampaignId > 0)
                    {
                        txtCampaignId.Text = filterCampaignId.ToString(CultureInfo.InvariantCulture);
                        txtCampaignId.CssClass += " active";
                    }

                    if (filterAssociatedArticle > 0)
                    {
                        associatedArticleSearch.Text = filterAssociatedArticle.ToString(CultureInfo.InvariantCulture);
                        associatedArticleSearch.CssClass += " active";
                    }

                    // The scheduled date stays a raw string and is passed to the service unparsed.
                    if (!string.IsNullOrEmpty(scheduledDate))
                    {
                        scheduledDateTxt.Text = scheduledDate;
                        scheduledDateTxt.CssClass = " active";
                    }

                    if (filterVendorId > 0)
                    {
                        vendorTxt.Text = filterVendorId.ToString(CultureInfo.InvariantCulture);
                        vendorTxt.CssClass = " active";
                    }
                }

                // Zero and negative ids become null; the -1 placeholder parses to -1 and so also
                // becomes null.
                int? campaignTypeId = null;

                if (filterCampaignTypeId > 0)
                {
                    campaignTypeId = filterCampaignTypeId;
                }

                int? campaignIdAssociatedAsset = null;

                if (filterAssociatedArticle > 0)
                {
                    campaignIdAssociatedAsset = filterAssociatedArticle;
                }

                string filterCampaignStatusText = string.Empty;

                // Expands the group values into comma lists of status codes: Active covers Ready,
                // Waiting, Verifying, Sending and NeedsApproval, and Inactive covers Cancelled,
                // Sent, Deleted, Sending_Cancelled and Sending_Error. Any other value is a single
                // status code from the dropdown and is passed as it is.
                if (filterCampaignStatus == ActiveCampaignStatus)
                {
                    filterCampaignStatusText = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
                        (int)CampaignStatus.Ready,
                        (int)CampaignStatus.Waiting,
                        (int)CampaignStatus.Verifying,
                        (int)CampaignStatus.Sending,
                        (int)CampaignStatus.NeedsApproval);
                }
                else if (filterCampaignStatus == InactiveCampaignStatus)
                {
                    filterCampaignStatusText = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
                        (int)CampaignStatus.Cancelled,
                        (int)CampaignStatus.Sent,
                        (int)CampaignStatus.Deleted,
                        (int)CampaignStatus.Sending_Cancelled,
                        (int)CampaignStatus.Sending_Error);
                }
                else
                {
                    filterCampaignStatusText = filterCampaignStatus;
                }
                // The -1 placeholder becomes null, while an empty status from an undecodable
                // filter stays an empty string.
                if (filterCampaignStatusText == "-1")
                {
                    filterCampaignStatusText = null;
                }
                LoadCampaignGrid(filterCampaignId, filterCampaignName,
                    filterCampaignStatusText, campaignTypeId, filterVisibilityStatus,
                    campaignIdAssociatedAsset, isSorting, scheduledDate, filterVendorId);
            }
            else
            {
                // Unfiltered view: the same five statuses as the Active group, with CampaignTypeId
                // from the query string and no other filters.
                string filterCampaignStatusText = string.Empty;

                filterCampaignStatusText = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
                        (int)CampaignStatus.Ready,
                        (int)CampaignStatus.Waiting,
                        (int)CampaignStatus.Verifying,
                        (int)CampaignStatus.Sending,
                        (int)CampaignStatus.NeedsApproval);

                LoadCampaignGrid(0, string.Empty, filterCampaignStatusText, CampaignTypeId, null, null, isSorting, string.Empty, 0);
            }
        }

        #region Filter
        /// <summary>
        /// All four lists must exist before LoadCampaignGrid tries to restore selections into them.
        /// </summary>
        private void PopulateCampaignFilter()
        {
            this.PopulateCampaignTypes();
            this.PopulateCampaignStatus();
            this.PopulateVisibilityStatus();
            this.PopulateCampaignYears();
        }

        /// <summary>
        /// Item values are the numeric status codes as strings, so a single selection can be passed
        /// straight through to the service. The Active and Inactive items use the one-argument
        /// ListItem constructor, which makes their value equal to their text and so matches the
        /// constants compared in LoadCampaignGrid.
        /// </summary>
        private void PopulateCampaignStatus()
        {
            ddlStatus.Items.Add(new ListItem("-Select-", "-1"));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Ready), ((int)CampaignStatus.Ready).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Waiting), ((int)CampaignStatus.Waiting).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Verifying), ((int)CampaignStatus.Verifying).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Sending), ((int)CampaignStatus.Sending).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.NeedsApproval), ((int)CampaignStatus.NeedsApproval).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Sent), ((int)CampaignStatus.Sent).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), ((int)CampaignStatus.Deleted).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Sending_Cancelled), ((int)CampaignStatus.Sending_Cancelled).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Sending_Error), ((int)CampaignStatus.Sending_Error).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(ActiveCampaignStatus));
            ddlStatus.Items.Add(new ListItem(InactiveCampaignStatus));
        }

        private void PopulateVisibilityStatus()
        {
            ddlVisibility.Items.Add(new ListItem("-Select-", "-1"));
            ddlVisibility.Items.Add(new ListItem(PrivateVisibility, PrivateVisibility));
            ddlVisibility.Items.Add(new ListItem(PublicVisibility, PublicVisibility));
        }

        /// <summary>
        /// Binds the types from the service with Id as the value, then appends the -Select- item
        /// (value -1) after the bound items and marks it selected. A cmptypeid in the query string
        /// then overrides the selection, locks the dropdown and opens the filter pane.
        /// </summary>
        private void PopulateCampaignTypes()
        {
            CampaignTypeCollection campaignTypeCollection = _bulkEmailService.GetCampaignTypes(SiteId);
            ddlCampaignType.DataSource = campaignTypeCollection;
            ddlCampaignType.DataTextField = "Name";
            ddlCampaignType.DataValueField = "Id";
            ddlCampaignType.DataBind();

            ListItem itemSelect = new ListItem("-Select-", "-1");
            itemSelect.Selected = true;
            ddlCampaignType.Items.Add(itemSelect);

            if (CampaignTypeId.HasValue)
            {
                ddlCampaignType.SelectedValue = CampaignTypeId.Value.ToString(CultureInfo.InvariantCulture);
                ddlCampaignType.Enabled = false;
                ddlCampaignType.CssClass += " active";
                ShowFilter = true;
            }
        }

        /// <summary>
        /// Offers the current year and the four before it, newest first, using the server clock.
        /// Example: in year Y the values are Y, Y-1, Y-2, Y-3 and Y-4, after the -1 placeholder.
        /// </summary>
        private void PopulateCampaignYears()
        {
            ddlCampaignYear.Items.Add(new ListItem("-Select-", "-1"));

            int year = DateTime.Now.Year;

            for (int i = year; i > year - 5; i--)
            {
                ddlCampaignYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture), i.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Turns the filter into a redirect to the same page with an f parameter, so the filtered
        /// state lives in the URL and is rebuilt on the following GET; ViewState sort and page
        /// settings do not survive the redirect.
        /// </summary>
        protected void btnApply_Click(object sender, System.EventArgs e)
        {
            string pageUrl = Request.AppRelativeCurrentExecutionFilePath + "?f=" + Server.UrlEncode(this.GetFilterString());
            Response.Redirect(pageUrl);
        }

        /// <summary>
        /// Field order is fixed and must match the indexes read in GetFilterValues: status, type,
        /// visibility, name, year, id, article, scheduled date, vendor. Example with only the name
        /// news typed and the status left on its Active default: Active|-1|-1|news|-1||||. A name
        /// containing the delimiter yields more than nine fields, and GetFilterValues then ignores
        /// the whole filter.
        /// </summary>
        private string GetFilterString()
        {
            char delimiter = FilterDelimiter;

            string campaignStatus = this.ddlStatus.SelectedValue;
            string campaignName = txtCampaignName.Text.Trim();
            string campaignType = this.ddlCampaignType.SelectedValue;
            string visibility = this.ddlVisibility.SelectedValue;
            string campaignYear = this.ddlCampaignYear.SelectedValue;
            string campaignId = txtCampaignId.Text.Trim();
            string associatedArticle = associatedArticleSearch.Text.Trim();
            string scheduledDate = scheduledDateTxt.Text.Trim();
            string vendorId = vendorTxt.Text.Trim();

            string filter = campaignStatus
                + delimiter + campaignType
                + delimiter + visibility
                + delimiter + campaignName
                + delimiter + campaignYear
                + delimiter + campaignId
                + delimiter + associatedArticle
                + delimiter + scheduledDate
                + delimiter + vendorId;

            return filter;
        }

        /// <summary>
        /// Assigns defaults to every out parameter first, so callers get empty strings and zeros
        /// when there is no filter, when the decoded text is empty or when the field count is not
        /// nine.
        /// </summary>
        private void GetFilterValues(out string campaignStatus, out int campaignTypeId, out string visibility,
            out string campaignName, out int campaignYear, out int campaignId, out int associatedArticle, out string scheduledDate, out int vendorId)
        {
            campaignStatus = string.Empty;
            visibility = string.Empty;
            campaignTypeId = 0;
            campaignName = string.Empty;
            campaignYear = 0;
            campaignId = 0;
            associatedArticle = 0;
            scheduledDate = string.Empty;
            vendorId = 0;

            if (IsFilterApplied)
            {
                string filter = Server.UrlDecode(Request.QueryString["f"]);

                if (!string.IsNullOrEmpty(filter))
                {
                    string[] filterParams = filter.Split(FilterDelimiter);

                    if (filterParams.Length == FilterParameterCount)
                    {
                        campaignStatus = filterParams[0];
                        int id;

                        // Numeric fields use TryParse, so empty or non-numeric parts keep their
                        // zero default; the -1 placeholders parse to -1, which callers treat as
                        // not set because they test for values above zero.
                        if (int.TryParse(filterParams[1], out id))
                        {
                            campaignTypeId = id;
                        }

                        visibility = filterParams[2];
                        campaignName = filterParams[3];
                        int filterCampaignYear;

                        if (int.TryParse(filterParams[4], out filterCampaignYear))
                        {
                            campaignYear = filterCampaignYear;
                        }

                        int filterCampaignId;

                        if (int.TryParse(filterParams[5], out filterCampaignId))
                        {
                            campaignId = filterCampaignId;
                        }

                        int associatedArticleId;

                        if (int.TryParse(filterParams[6], out associatedArticleId))
                        {
                            associatedArticle = associatedArticleId;
                        }

                        // Text fields are taken verbatim; status and visibility may hold the -1
                        // placeholder.
                        scheduledDate = filterParams[7];

                        int vendorIdsFilter;

                        if (int.TryParse(filterParams[8], out vendorIdsFilter))
                        {
                            vendorId = vendorIdsFilter;
                        }
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Queries one page of campaigns and binds the repeater and the pager. The sort direction
        /// comes from NextSortOrder when isSorting is true and from CurrentSortOrder otherwise. If
        /// the requested page comes back empty and is beyond the first page, it steps back one page
        /// and queries again.
        /// </summary>
        private void LoadCampaignGrid(
            int filterCampaignId, string filterCampaignName, string filterCampaignStatus, int? filterCampaignTypeId,
            string filterVisibilityStatus, int? associatedArticle
            , bool isSorting, string scheduledDate, int vendorId)
        {
            string CurrentSortExpression = string.Empty;
            string sortOrder = string.Empty;

            bool? isPrivate = null;

            if (filterVisibilityStatus == PrivateVisibility)
            {
                isPrivate = true;
            }
            else if (filterVisibilityStatus == PublicVisibility)
            {
                isPrivate = false;
            }

            CurrentSortExpression = this.CurrentSortExpression;

            // Only reads of NextSortOrder change the stored direction, so plain reloads keep the
            // current order.
            if (isSorting)
            {
                sortOrder = this.NextSortOrder;
            }
            else
            {
                sortOrder = this.CurrentSortOrder;
            }

            // The pager's current page number is taken as the source and copied into ViewState
            // before the query.
            PageIndex = this.pagerCampaign.CurrentPageNumber;

            CampaignCollection campaignCollection = _bulkEmailService.GetCampaigns(filterCampaignId, SiteId, filterCampaignName, filterCampaignStatus,
                filterCampaignTypeId, isPrivate, this.PageSize, this.PageIndex, CurrentSortExpression, sortOrder, scheduledDate, vendorId, _campaignYear
                , associatedArticle);

            // Recovery for a page that has become empty, for example after deleting the only row
            // on page 3: PageIndex drops to 2 and the query repeats once. It does not step back
            // further if page 2 is also empty.
            if (campaignCollection == null || campaignCollection.Count <= 0)
            {
                if (this.PageIndex > 1)
                {
                    this.PageIndex--;
                    campaignCollection = _bulkEmailService.GetCampaigns(filterCampaignId, SiteId, filterCampaignName, filterCampaignStatus,
                filterCampaignTypeId, isPrivate, this.PageSize, this.PageIndex, CurrentSortExpression, sortOrder, scheduledDate, vendorId
                                , _campaignYear, associatedArticle);
                }
            }

            rptCampaignList.DataSource = campaignCollection;
            rptCampaignList.DataBind();

            // TotalCount is optional; when it is absent the pager keeps whatever total it already
            // had.
            if (campaignCollection.TotalCount.HasValue)
            {
                this.pagerCampaign.TotalRecords = campaignCollection.TotalCount.Value;
            }

            // An empty result shows the no-campaigns literal and an info message and hides the
            // repeater.
            if (campaignCollection.Count < 1)
            {
                NotifyHelper.SetMessage("No Campaigns found.", "info");
                ltlNoCampaigns.Visible = true;
                rptCampaignList.Visible = false;
            }
            else
            {
                ltlNoCampaigns.Visible = false;
                rptCampaignList.Visible = true;
            }

            // Built last so that it reflects the TotalRecords just assigned.
            this.pagerCampaign.CreatePager();
        }

        /// <summary>
        /// Syncs PageIndex from the pager and rebinds; passing true routes the direction through
        /// NextSortOrder, so this click also flips the stored asc/desc value.
        /// </summary>
        protected void pagerCampaign_PageIndexClick()
        {
            this.PageIndex = this.pagerCampaign.CurrentPageNumber;
            this.LoadCampaignGrid(true);
        }

        /// <summary>
        /// Fills the HTML template column for one row, and sets nothing in it when the template
        /// lookup returns null. The content link works only with EditTemplate permission and a
        /// status that CheckForDisableStatus(campaign, false) allows; the test-email link is
        /// disabled only for Sending_Cancelled and Deleted.
        /// </summary>
        private void SetHtmlEmailTemplate(RepeaterItem row, Campaign campaign)
        {
            EmailTemplate htmlEmailTemplate = _bulkEmailService.GetEmailTemplate(campaign.HtmlTemplateId);

            if (htmlEmailTemplate != null)
            {
                Label lblHtmlEmailTemplate = row.FindControl("lblHtmlEmailTemplate") as Label;

                if (lblHtmlEmailTemplate != null)
                {
                    if (htmlEmailTemplate != null)
                    {
                        lblHtmlEmailTemplate.Text = htmlEmailTemplate.TemplateName;
                    }
                }

                // Set hyperlink
                HyperLink lnkCampaignHtmlContent = row.FindControl("lnkCampaignHtmlContent") as HyperLink;

                if (lnkCampaignHtmlContent != null)
                {
                    if (EditTemplate)
                    {
                        if (CheckForDisableStatus(campaign, false))
                        {
                            DisableHyperlinks(lnkCampaignHtmlContent);
                        }
                        else
                        {
                            lnkCampaignHtmlContent.NavigateUrl = Navigation.GetCampaignContentPageUrl(ContentType.BulkEmailCampaignContent, campaign.Id, _campaignTypeId, null, campaign.HtmlTemplateId, this.pagerCampaign.CurrentPageNumber);
                            pagerCampaign.PostBackPager = false;
                        }
                    }
                    else
                    {
                        DisableHyperlinks(lnkCampaignHtmlContent);
                    }
                }

                LinkButton lbtnHtmlPreview = row.FindControl("lbtnHtmlPreview") as LinkButton;

                if (lbtnHtmlPreview != null)
                {
                    // The campaign id travels as CommandArgument; rptCampaignList_ItemCommand
                    // parses it and registers the preview script for HtmlPreview.
                    lbtnHtmlPreview.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }

                HyperLink lnkTestHtmlEmail = row.FindControl("lnkTestHtmlEmail") as HyperLink;

                if (lnkTestHtmlEmail != null)
                {
                    string emailType = "html";

                    if (campaign.Status == CampaignStatus.Sending_Cancelled || campaign.Status == CampaignStatus.Deleted)
                    {
                        DisableHyperlinks(lnkTestHtmlEmail);
                    }
                    else
                    {
                        // The test popup gets the campaign id and ettype=html.
                        Dictionary<string, string> queryParams = new Dictionary<string, string>();

                        queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));
                        queryParams.Add("ettype", emailType);

                        lnkTestHtmlEmail.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.TestEmail, queryParams);
                    }
                }
            }
        }

        /// <summary>
        /// Text-template counterpart of SetHtmlEmailTemplate, keyed on the optional TextTemplateId.
        /// With no text template, the content, preview and test controls are hidden rather than
        /// disabled.
        /// </summary>
        private void SetTextEmailTemplate(RepeaterItem row, Campaign campaign)
        {
            HyperLink lnkCampaignTextContent = row.FindControl("lnkCampaignTextContent") as HyperLink;
            LinkButton lbtnTextPreview = row.FindControl("lbtnTextPreview") as LinkButton;
            HyperLink lnkTestTextEmail = row.FindControl("lnkTestTextEmail") as HyperLink;

            if (campaign.TextTemplateId.HasValue)
            {
                EmailTemplate textEmailTemplate = _bulkEmailService.GetEmailTemplate(campaign.TextTemplateId.Value);

                Label lblTextEmailTemplate = row.FindControl("lblTextEmailTemplate") as Label;

                if (lblTextEmailTemplate != null)
                {
                    lblTextEmailTemplate.Text = textEmailTemplate.TemplateName;
                }

                if (lnkCampaignTextContent != null)
                {
                    if (EditTemplate)
                    {
                        if (CheckForDisableStatus(campaign, false))
                        {
                            DisableHyperlinks(lnkCampaignTextContent);
                        }
                        else
                        {
                            if (campaign.TextTemplateId.HasValue)
                            {
                                lnkCampaignTextContent.NavigateUrl = Navigation.GetCampaignContentPageUrl(ContentType.BulkEmailCampaignContent, campaign.Id, _campaignTypeId, null
                                                                                                        , campaign.TextTemplateId.Value, this.pagerCampaign.CurrentPageNumber);
                            }
                        }
                    }
                    else
                    {
                        DisableHyperlinks(lnkCampaignTextContent);
                    }
                }

                if (lbtnTextPreview != null)
                {
                    lbtnTextPreview.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }

                if (lnkTestTextEmail != null)
                {
                    string emailType = "text";

                    if (campaign.Status == CampaignStatus.Sending_Cancelled || campaign.Status == CampaignStatus.Deleted)
                    {
                        DisableHyperlinks(lnkTestTextEmail);
                    }
                    else
                    {
                        // Same test popup as the HTML column, with ettype=text.
                        Dictionary<string, string> queryParams = new Dictionary<string, string>();

                        queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));
                        queryParams.Add("ettype", emailType);

                        lnkTestTextEmail.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.TestEmail, queryParams);
                    }
                }
            }
            else
            {
                lnkCampaignTextContent.Visible = false;
                lbtnTextPreview.Visible = false;
                lnkTestTextEmail.Visible = false;
            }
        }

        /// <summary>
        /// Clears every CSS class and disables the link; WebForms renders a disabled HyperLink
        /// without its href.
        /// </summary>
        private void DisableHyperlinks(HyperLink hyperlink)
        {
            hyperlink.CssClass = string.Empty;
            hyperlink.Enabled = false;
        }

        /// <summary>
        /// Decides from the status whether a row's link is disabled. With editableLink false,
        /// Sending, Sent, NeedsApproval, Sending_Error and Cancelled all disable it. With
        /// editableLink true, only Sending_Error and Cancelled do, so edit and status links stay
        /// usable for Sent, Sending and NeedsApproval. Example: a Sent campaign returns true for
        /// the owners link but false for the edit link.
        /// </summary>
        private bool CheckForDisableStatus(Campaign campaign, bool editableLink)
        {
            bool isDisablesTatus = false;

            if (campaign.Status == CampaignStatus.Sending || campaign.Status == CampaignStatus.Sent || campaign.Status == CampaignStatus.NeedsApproval || campaign.Status == CampaignStatus.Sending_Error
                                || campaign.Status == CampaignStatus.Cancelled)
            {
                if (editableLink)
                {
                    if (campaign.Status == CampaignStatus.Sending_Error || campaign.Status == CampaignStatus.Cancelled)
                    {
                        isDisablesTatus = true;
                    }
                }
                else
                {
                    isDisablesTatus = true;
                }
            }

            return isDisablesTatus;
        }
        #endregion

        /// <summary>
        /// Redirects to the bare page URL, dropping the f parameter; the next GET shows the
        /// unfiltered active list with the default sort and page.
        /// </summary>
        protected void btnRestFilter_Click(object sender, System.EventArgs e)
        {
            string pageUrl = Request.AppRelativeCurrentExecutionFilePath;
            Response.Redirect(pageUrl);
        }

        #region Grid Events
        /// <summary>
        /// Handles row commands using the campaign id from CommandArgument; a non-numeric argument
        /// or an unknown campaign does nothing. Data-changing commands rebind the grid and post a
        /// notification. Only DataException is caught, so other exceptions propagate. Preview and
        /// deploy commands only register client script.
        /// </summary>
        protected void rptCampaignList_ItemCommand(object source, CommandEventArgs e)
        {
            int campaignId = 0;

            if (int.TryParse(e.CommandArgument.ToString(), out campaignId))
            {
                Campaign campaign = _bulkEmailService.GetCampaign(campaignId);
                if (campaign != null)
                {
                    if (e.CommandName == "DeleteCampaign")
                    {
                        try
                        {
                            // Marks the campaign deleted through the status toggle, then logs the
                            // event; the log step runs only if the toggle did not throw.
                            _bulkEmailService.ToggleCampaignDeleteStatus(campaignId, StatusType.Deleted);
                            _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Deleted, string.Empty);
                            // Rebinds so the list reflects the change; under the default Active
                            // filter a deleted campaign drops out, and an emptied last page falls
                            // back one page.
                            this.LoadCampaignGrid(false);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' Deleted.", "ok");
                        }
                        catch (DataException dex)
                        {
                            Log.Error(dex);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' Delete failed.", "error");
                        }

                    }
                    else if (e.CommandName == "HtmlPreview")
                    {
                        // HtmlPreview and TextPreview share the Preview key, so at most one
                        // preview script is emitted per request.
                        if (!ClientScript.IsStartupScriptRegistered("Preview"))
                        {
                            string script = "VP.Campaign.Preview('" + campaignId.ToString(CultureInfo.InvariantCulture) + "','cmpid','ettype','html');";
                            ClientScript.RegisterStartupScript(typeof(string), "Preview", script, true);
                        }
                    }
                    else if (e.CommandName == "TextPreview")
                    {
                        if (!ClientScript.IsStartupScriptRegistered("Preview"))
                        {
                            string script = "VP.Campaign.Preview('" + campaignId.ToString(CultureInfo.InvariantCulture) + "','cmpid','ettype','text');";
                            ClientScript.RegisterStartupScript(typeof(string), "Preview", script, true);
                        }
                    }
                    else if (e.CommandName == "DuplicateCampaign")
                    {

                        try
                        {
                            // The service returns the new campaign, whose name goes into the
                            // success message.
                            Campaign copyCampaign = _bulkEmailService.DuplicateCampaign(campaignId);
                            this.LoadCampaignGrid(false);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy as '" + copyCampaign.Name + "'.", "ok");
                        }
                        catch (DataException dex)
                        {
                            Log.Error(dex);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy failed.", "error");
                        }
                    }
                    else if (e.CommandName == "CloneCampaignWithoutData")
                    {

                        try
                        {
                            Campaign copyCampaign = _bulkEmailService.CloneCampaignWithoutTheContentData(campaignId);
                            this.LoadCampaignGrid(false);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy as '" + copyCampaign.Name + "'.", "ok");
                        }
                        catch (DataException dex)
                        {
                            Log.Error(dex);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy failed.", "error");
                        }
                    }

                    else if (e.CommandName == "CloneCampaign")
                    {

                        try
                        {
                            Campaign copyCampaign = _bulkEmailService.CloneCampaign(campaignId);
                            this.LoadCampaignGrid(false);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy as '" + copyCampaign.Name + "'.", "ok");
                        }
                        catch (DataException dex)
                        {
                            Log.Error(dex);
                            NotifyHelper.SetMessage("Campaign '" + campaign.Name + "' copy failed.", "error");
                        }
                    }
                    else if (e.CommandName == "Deploy")
                    {
                        // Deploy only hands the id to client script; this server-side branch
                        // changes no data.
                        if (!ClientScript.IsStartupScriptRegistered("Deploy"))
                        {
                            string script = "VP.Campaign.Deploy('" + campaignId.ToString(CultureInfo.InvariantCulture) + "','cmpid');";
                            ClientScript.RegisterStartupScript(typeof(string), "Deploy", script, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one row. The campaign type is fetched from the service for each row. Labels come
        /// first, then the template columns, the enabled checkbox, and finally links and actions;
        /// each control is looked up by ID and skipped if the item template lacks it.
        /// </summary>
        protected void rptCampaignList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no Campaign as DataItem, so the as-cast
            // yields null and they are skipped.
            Campaign campaign = e.Item.DataItem as Campaign;

            if (campaign != null)
            {
                CampaignType campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);

                Label lblId = e.Item.FindControl("lblId") as Label;

                if (lblId != null)
                {
                    lblId.Text = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }

                HiddenField errorStatus = e.Item.FindControl("errorStatus") as HiddenField;

                if (errorStatus != null)
                {
                    // The hidden value carries the error state to the client as statusError or
                    // statusSuccess.
                    if (campaign.ErrorState)
                    {
                        errorStatus.Value = "statusError";
                    }
                    else
                    {
                        errorStatus.Value = "statusSuccess";
                    }
                }

                Label lblName = e.Item.FindControl("lblName") as Label;

                if (lblName != null)
                {
                    lblName.Text = campaign.Name;
                }

                Label lblCreated = e.Item.FindControl("lblCreated") as Label;

                if (lblCreated != null)
                {
                    // Invariant-culture formatting gives the same date layout whatever the server
                    // culture is.
                    lblCreated.Text = campaign.Created.ToString(CultureInfo.InvariantCulture);
                }

                Label lblModified = e.Item.FindControl("lblModified") as Label;

                if (lblModified != null)
                {
                    lblModified.Text = campaign.Modified.ToString(CultureInfo.InvariantCulture);
                }

                Label lblType = e.Item.FindControl("lblType") as Label;

                if (lblType != null)
                {
                    lblType.Text = campaignType.Name;
                }

                // A rescheduled date replaces the scheduled date in the label, but only when a
                // scheduled date exists; the g format with en-US gives a short date plus a short
                // time.
                if (campaign.CampaignScheduledDate.HasValue)
                {
                    Label lblScheduledDate = e.Item.FindControl("lblScheduledDate") as Label;

                    if (lblScheduledDate != null)
                    {
                        if (campaign.CampaignRescheduledDate.HasValue)
                        {
                            lblScheduledDate.Text = campaign.CampaignRescheduledDate.Value.ToString("g", CultureInfo.CreateSpecificCulture("en-us"));
                        }
                        else
                        {
                            lblScheduledDate.Text = campaign.CampaignScheduledDate.Value.ToString("g", CultureInfo.CreateSpecificCulture("en-us"));
                        }
                    }
                }

                Label lblCampaignType = e.Item.FindControl("lblCampaignType") as Label;

                if (lblCampaignType != null)
                {
                    if (campaignType != null)
                    {
                        lblCampaignType.Text = campaignType.Name;
                    }
                }

                SetHtmlEmailTemplate(e.Item, campaign);
                SetTextEmailTemplate(e.Item, campaign);

                CheckBox chkEnable = e.Item.FindControl("chkEnable") as CheckBox;

                if (chkEnable != null)
                {
                    chkEnable.Checked = campaign.Enabled;
                }

                SetCampaignListLinks(e, campaign);
                SetCampaignListActions(e, campaign);

            }
        }

        /// <summary>
        /// Public helper returning the Error or Success CSS suffix from the campaign's ErrorState.
        /// The direct cast throws InvalidCastException if dataItem is not a Campaign.
        /// </summary>
        public string GetCampaignStatusCode(object dataItem)
        {
            Campaign campaign = (Campaign)dataItem;

            string statusCssClass = "Success";

            if (campaign.ErrorState)
            {
                statusCssClass = "Error";
            }



            return statusCssClass;
        }

        /// <summary>
        /// Sets the per-row navigation links. Owners, recipients, recipient preview and content
        /// data need Edit permission and a status that passes CheckForDisableStatus(campaign,
        /// false), while the status link uses the looser editableLink true check. The logs link is
        /// set for every row.
        /// </summary>
        private void SetCampaignListLinks(RepeaterItemEventArgs e, Campaign campaign)
        {
            // Owners
            HyperLink lnkOwners = e.Item.FindControl("lnkOwners") as HyperLink;

            if (lnkOwners != null)
            {
                if (EditPermission && !CheckForDisableStatus(campaign, false))
                {
                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                    queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                    lnkOwners.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.MediaOwner, queryParams);
                }
                else
                {
                    DisableHyperlinks(lnkOwners);
                }
            }

            // Recipients (segments)
            HyperLink lnkRecipients = e.Item.FindControl("lnkRecipients") as HyperLink;

            if (lnkRecipients != null)
            {
                if (EditPermission && !CheckForDisableStatus(campaign, false))
                {
                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                    queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                    lnkRecipients.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SelectCampaignSegments, queryParams);
                }
                else
                {
                    DisableHyperlinks(lnkRecipients);
                }
            }

            // Preview Members Url
            HyperLink lnkRecipientsPreview = e.Item.FindControl("lnkRecipientsPreview") as HyperLink;

            if (lnkRecipientsPreview != null)
            {
                // Segments are fetched for every row that has this link, even when the permission
                // check then disables it.
                CampaignSegmentCollection campaignSegmentCollection = this._bulkEmailService.GetCampaignSegments(campaign.Id);
                // Previewing recipients also requires at least one segment; with none, the link is
                // disabled.
                if (EditPermission && !CheckForDisableStatus(campaign, false) && campaignSegmentCollection.Count > 0)
                {
                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                    queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                    lnkRecipientsPreview.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PreviewCampaignRecipients, queryParams);
                }
                else
                {
                    DisableHyperlinks(lnkRecipientsPreview);
                }
            }

            // Status
            HyperLink lnkStatus = e.Item.FindControl("lnkStatus") as HyperLink;

            if (lnkStatus != null)
            {
                // The status text is shown even when the link is disabled.
                lnkStatus.Text = EnumHelper.GetCampaignStatusName(campaign.Status);

                if (EditPermission && !CheckForDisableStatus(campaign, true))
                {
                    this.SetCampaignStatusPopupUrl(lnkStatus, campaign.Id);
                }
                else
                {
                    DisableHyperlinks(lnkStatus);
                }
            }

            // Content/Data
            HyperLink lnkCampaignContentData = e.Item.FindControl("lnkCampaignContentData") as HyperLink;

            if (lnkCampaignContentData != null)
            {
                if (EditPermission && !CheckForDisableStatus(campaign, false))
                {
                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                    queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                    lnkCampaignContentData.NavigateUrl = Navigation.GetCampaignContentDataPageUrl(campaign.Id);
                }
                else
                {
                    DisableHyperlinks(lnkCampaignContentData);
                }
            }

            // Logs
            HyperLink lnkLogs = e.Item.FindControl("lnkLogs") as HyperLink;

            if (lnkLogs != null)
            {
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                // Logs stay reachable regardless of permission or status.
                lnkLogs.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ViewCampaignLogs, queryParams);
            }
        }

        /// <summary>
        /// Sets the per-row action controls. Disabled buttons and links here keep their classes and
        /// gain ' disabled', unlike DisableHyperlinks, which clears them. Copy actions need Add
        /// permission; delete needs Delete permission plus a deletable status; deploy needs Edit
        /// and NeedsApproval; resend needs Edit and Sending_Error.
        /// </summary>
        private void SetCampaignListActions(RepeaterItemEventArgs e, Campaign campaign)
        {
            // Edit
            HyperLink lnkEdit = e.Item.FindControl("lnkEdit") as HyperLink;

            if (lnkEdit != null)
            {
                // Editing uses the looser check, so Sent, Sending and NeedsApproval campaigns stay
                // editable while Sending_Error and Cancelled ones do not.
                if (EditPermission && !CheckForDisableStatus(campaign, true))
                {
                    this.SetCampaignPopupUrl(lnkEdit, campaign.Id);
                }
                else
                {
                    DisableHyperlinks(lnkEdit);
                }
            }

            // Duplicate
            LinkButton lbtnDuplicate = e.Item.FindControl("lbtnDuplicate") as LinkButton;

            if (lbtnDuplicate != null)
            {
                if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Add))
                {
                    string jsConfirmDelete = "return confirm('Are you sure to copy {0}?');";
                    // JavaScriptStringEncode escapes quotes in the name so it cannot end the
                    // confirm string early.
                    lbtnDuplicate.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, jsConfirmDelete, HttpUtility.JavaScriptStringEncode(campaign.Name)));
                    // CommandArgument is set only on the authorized path; a disabled button
                    // carries none.
                    lbtnDuplicate.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    lbtnDuplicate.Enabled = false;
                    lbtnDuplicate.CssClass += " disabled";
                }
            }

            //cloneWithoutData
            LinkButton lbtnCloneWithoutData = e.Item.FindControl("cloneWithoutData") as LinkButton;

            if (lbtnCloneWithoutData != null)
            {
                if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Add))
                {
                    string jsConfirmDelete = "return confirm('Are you sure to copy {0}?');";
                    lbtnCloneWithoutData.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, jsConfirmDelete, HttpUtility.JavaScriptStringEncode(campaign.Name)));
                    lbtnCloneWithoutData.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    lbtnCloneWithoutData.Enabled = false;
                    lbtnCloneWithoutData.CssClass += " disabled";
                }
            }

            // Clone
            LinkButton lbtnClone = e.Item.FindControl("lbtnClone") as LinkButton;

            if (lbtnClone != null)
            {
                if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Add))
                {
                    // This prompt uses double quotes for the JavaScript string and single quotes
                    // around the name.
                    string jsConfirmDelete = "return confirm(\"Are you sure to copy '{0}' with content data?\");";
                    lbtnClone.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, jsConfirmDelete, HttpUtility.JavaScriptStringEncode(campaign.Name)));
                    lbtnClone.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    lbtnClone.Enabled = false;
                    lbtnClone.CssClass += " disabled";
                }
            }

            // Delete
            LinkButton lbtnDelete = e.Item.FindControl("lbtnDelete") as LinkButton;

            if (lbtnDelete != null)
            {
                // These statuses block deletion regardless of permission. Of the statuses this
                // page lists, Ready, Deleted, Sending_Cancelled and Sending_Error remain deletable
                // with Delete permission.
                if (campaign.Status == CampaignStatus.Sent || campaign.Status == CampaignStatus.Sending
                    || campaign.Status == CampaignStatus.Verifying || campaign.Status == CampaignStatus.Waiting
                    || campaign.Status == CampaignStatus.NeedsApproval || campaign.Status == CampaignStatus.Cancelled)
                {
                    lbtnDelete.Enabled = false;
                    lbtnDelete.CssClass += " disabled";
                }
                else
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailCampaignEntity, AdminOperation.Delete))
                    {
                        string jsConfirmDelete = "return confirm('Are you sure to delete {0}?');";
                        lbtnDelete.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, jsConfirmDelete, HttpUtility.JavaScriptStringEncode(campaign.Name)));
                        lbtnDelete.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        lbtnDelete.CssClass += " disabled";
                    }
                }
            }

            // Deploy
            LinkButton lbtnDeploy = e.Item.FindControl("lbtnDeploy") as LinkButton;

            if (lbtnDeploy != null)
            {
                // Deploy is offered only for campaigns in NeedsApproval status.
                if (EditPermission && campaign.Status == CampaignStatus.NeedsApproval)
                {
                    lbtnDeploy.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    lbtnDeploy.Enabled = false;
                    lbtnDeploy.CssClass += " disabled";
                }
            }

            // Resend
            HyperLink lnkResend = e.Item.FindControl("lnkResend") as HyperLink;

            if (lnkResend != null)
            {
                // Resend is offered only after a sending error, and it opens the resend popup with
                // the campaign id.
                if (EditPermission && campaign.Status == CampaignStatus.Sending_Error)
                {
                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                    queryParams.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));

                    lnkResend.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ResendCampaign, queryParams);
                }
                else
                {
                    lnkResend.Enabled = false;
                    lnkResend.CssClass += " disabled";
                }
            }
        }
        #endregion

        #region Sorting
        /// <summary>
        /// Each header click stores its column key and rebinds with isSorting true, which flips the
        /// shared direction through NextSortOrder. Example: clicking the ID header twice from a
        /// fresh page gives desc and then asc.
        /// </summary>
        protected void lbtnId_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "id";
            LoadCampaignGrid(true);
        }

        protected void lbtnCampaign_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "name";
            LoadCampaignGrid(true);
        }

        protected void lbtnCampaignType_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "campaignType";
            LoadCampaignGrid(true);
        }

        protected void lbtnScheduledDate_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "schedule";
            LoadCampaignGrid(true);
        }

        protected void lbthStatus_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "status";
            LoadCampaignGrid(true);
        }

        protected void lbtnCreated_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "created";
            LoadCampaignGrid(true);
        }

        protected void lbtnModified_Click(object sender, System.EventArgs e)
        {
            this.CurrentSortExpression = "modified";
            LoadCampaignGrid(true);
        }
        #endregion

        #endregion
    }
}
