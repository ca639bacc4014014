/*
 * Serves an admin page that lists bulk email campaigns with their bounce, open, click and
 * unsubscribe rates, one pager page at a time, and builds Excel workbooks from the same data for
 * download. Filter text boxes are read into per-request fields by PopulateSearchParameters, while
 * sort column, sort direction and campaign type live in ViewState so they survive postbacks.
 * GetCampaignStatistics combines both kinds of state into one query to the bulk email service. A
 * per-campaign download fills six sheets from one recipient list fetched into _campaignRecipients,
 * and the full download pages through the matching campaigns ten at a time. Each workbook is saved
 * to a temporary folder under the module path, read back into memory, deleted and streamed to the
 * browser as an attachment.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Web.UI.WebControls;
using Syncfusion.XlsIO;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Every click, command and repeater handler below is protected and is reached only through
    /// page events; nothing in this class calls them. Instance fields are rebuilt on each request,
    /// so only ViewState carries state between postbacks.
    /// </summary>
    public class BulkEmailReport : PageBase
    {
        #region Constants
        /// <summary>
        /// ViewState key for the current sort direction, holding either of the two order values
        /// below.
        /// </summary>
        private const string SortByKey = "SortBy";
        /// <summary>
        /// ViewState key for the sort column name passed as SortBy in the statistics query.
        /// </summary>
        private const string SortExpressionKey = "SortExpression";
        /// <summary>
        /// Order values stored in ViewState and copied as-is into the query parameter's SortOrder.
        /// </summary>
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        /// <summary>
        /// Text written into a Clicks sheet cell when the recipient on that row clicked the URL
        /// that heads the column.
        /// </summary>
        private const string UrlClickedMessage = "Yes";
        #endregion
        
        #region Private members

        /// <summary>
        /// campaign name
        /// </summary>
        private string _campaignName;

        /// <summary>
        /// campaign id
        /// </summary>
        private int _campaignId;

        /// <summary>
        /// vendor id
        /// </summary>
        private int _vendorId;

        /// <summary>
        /// Recipients retrieved in the selected campaign to create the excel report
        /// </summary>
        private CampaignRecipientCollection _campaignRecipients = new CampaignRecipientCollection();

        /// <summary>
        /// The bulk email service
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        
        /// <summary>
        /// - User service
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        #endregion

        /// <summary>
        /// Override the parent.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            // Reports this page to the admin base page as part of the marketing subsystem.
            get { return AdminSubsystem.Marketing; }
        }


        /// <summary>
        /// Gets or sets the current sort order.
        /// </summary>
        /// <value>The current sort order.</value>
        private string CurrentSortOrder
        {
            // Falls back to ascending until an order has been stored, so a first load sorts by
            // name ascending, together with the CurrentSortExpression default.
            get
            {
                //If view state is null return Ascending default sort order
                if (ViewState[SortByKey] == null)
                {
                    return AscendingSortOrderKey;
                }
                return (string)ViewState[SortByKey];
            }
            set
            {
                ViewState[SortByKey] = value;
            }
        }

        /// <summary>
        /// Gets the next sort order.
        /// </summary>
        /// <value>The next sort order.</value>
        private string NextSortOrder
        {
            // Reading this property has a side effect: it flips the stored order and saves it
            // back. No stored value or asc becomes desc, and desc becomes asc. So on a fresh page
            // the first header click sorts descending, the second ascending, and so on. Only
            // GetCampaignStatistics reads it, and only when isSorting is true.
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                var currentOrder = (string)ViewState[SortByKey];
                if (currentOrder == AscendingSortOrderKey)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                if (currentOrder == DescendingSortOrderKey)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }
                // Reached only when ViewState holds some other string; the stored value is left
                // unchanged and ascending is used.
                return AscendingSortOrderKey;
            }
        }

        /// <summary>
        /// Gets or sets the current sort expression.
        /// </summary>
        /// <value>The current sort expression.</value>
        private string CurrentSortExpression
        {
            // Defaults to name, the same expression Campaign_Click and
            // RenderFullReportDetailsSheet set, so the first load and the full report share one
            // ordering.
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return "name";
                }
                return (string)ViewState[SortExpressionKey];
            }
            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Gets a value indicating size of the page  
        /// </summary>
        private int PageSize
        {
            // Read from configuration on each access; OnLoad gives the pager the same value, so
            // the index arithmetic in LoadCampaignStatisticInformationList matches the pager's
            // page boundaries.
            get { return Configuration.GetDefaultPageSize(); }
        }
        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            // Reports this page to the admin base page as a view operation.
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// Gets or sets the campaign type identifier.
        /// </summary>
        /// <value>
        /// The campaign type identifier.
        /// </value>
        private int? CampaignTypeId
        {
            // Null means no campaign type filter. The value is stored boxed in ViewState and
            // unboxed back to int here, so only an int or null may be written through the setter.
            get
            {
                if (ViewState["CampaignTypeId"] != null)
                {
                    return (int)ViewState["CampaignTypeId"];
                }
                return null;
            }
            set
            {
                // Setting null clears the filter, so the getter returns null from then on.
                ViewState["CampaignTypeId"] = value;
            }
        }

        #region Events

        /// <summary>
        /// Raises the System.Web.UI.Control.Load event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Pager settings are reapplied on every request before the postback handlers run,
            // because those handlers compute ranges from PagerReport's page number and rely on its
            // page size.
            base.OnLoad(e);
            PagerReport.RecordsPerPage = Configuration.GetDefaultPageSize();
            PagerReport.PostBackPager = true;

            // Only the first request binds the dropdown and the first page; on postbacks the
            // repeater is rebound by whichever click handler fired.
            if (!IsPostBack)
            {
                LoadCampaignTypes();
                LoadCampaignStatisticInformationList(false);
            }
            rdbXlsx.Checked = true;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Get campaign statistic informations
        /// </summary>
        private void LoadCampaignStatisticInformationList(bool isSorting)
        {
            // Converts the 1-based page number into an inclusive 1-based record range. With a page
            // size of 20 on page 3: startIndex = 2 * 20 + 1 = 41 and endIndex = 41 + 20 - 1 = 60.
            int startIndex = (PagerReport.CurrentPageNumber - 1) * PageSize + 1;
            int endIndex = startIndex + PageSize - 1;
            // isSorting is passed through so a header click flips the stored direction exactly
            // once, inside GetCampaignStatistics.
            CampaignStatisticCollection statistics = GetCampaignStatistics(startIndex, endIndex, isSorting);
            // Converts the raw statistics into display items carrying the rates and deploy date
            // that BulkEmailReport_ItemDataBound reads.
            var statisticInformations = this._bulkEmailService.GetCampaignStatisticInformationList(statistics);

            bulkEmailReport.DataSource = statisticInformations;
            bulkEmailReport.DataBind();
            // TotalCount is read with Value, so the service must fill it even for an empty list;
            // the pager builds its page links from this total, not from the rows on this page.
            PagerReport.TotalRecords = statisticInformations.TotalCount.Value;
            PagerReport.CreatePager();
            // An empty result hides the repeater, shows the empty-state literal and sets an info
            // notification instead.
            if (statisticInformations.Count < 1)
            {
                var msg = "No Bulk Email Campaigns Found.";
                Helpers.NotifyHelper.SetMessage(msg, "info");
                noCampaignReports.Visible = true;
                bulkEmailReport.Visible = false;
            }
            else
            {
                noCampaignReports.Visible = false;
                bulkEmailReport.Visible = true;
            }
        }

        /// <summary>
        /// On Page Index click 
        /// </summary>
        protected void pageIndex_Click()
        {
            // Search fields are reread from the form because the id, vendor and name filters are
            // plain fields that start empty on each request; without this, moving to another page
            // would ignore them.
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(false);
        }

        /// <summary>
        /// Handles the ItemDataBound event of the BulkEmailReport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RepeaterItemEventArgs"/> instance containing the event data.</param>
        protected void BulkEmailReport_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no CampaignStatisticInformation, so the
            // cast yields null and the whole item is skipped.
            var campaignInformation = e.Item.DataItem as CampaignStatisticInformation;
            if (campaignInformation != null)
            {
                // Each control is looked up by ID and filled only if present in the item template,
                // so removing a control from the template doesn't break binding.
                var lblCampaignType = e.Item.FindControl("lblCampaignType") as Label;
                if (lblCampaignType != null && campaignInformation.CampaignType != null)
                {
                    lblCampaignType.Text = campaignInformation.CampaignType.Name;
                }

                if (campaignInformation.Campaign != null)
                {
                    var lblCampaignId = e.Item.FindControl("lblCampaignId") as Label;
                    if (lblCampaignId != null)
                    {
                        lblCampaignId.Text = campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }

                if (campaignInformation.Campaign != null)
                {
                    var lblCampaign = e.Item.FindControl("lblCampaign") as Label;
                    if (lblCampaign != null)
                    {
                        lblCampaign.Text = campaignInformation.Campaign.Name;
                    }
                }

                if (campaignInformation.DeployDate != null)
                {
                    var lblDeployDate = e.Item.FindControl("lblDeployDate") as Label;
                    if (lblDeployDate != null)
                    {
                        lblDeployDate.Text = campaignInformation.DeployDate.ToString(CultureInfo.InvariantCulture);
                    }
                }
                // Campaign is dereferenced here without the null checks used above, so every bound
                // item must have a Campaign. This service call is made once per row; its raw
                // counts feed only the tooltips, while the link texts use the rates already held
                // in campaignInformation.
                var campaignStatistic = _bulkEmailService.GetCampaignStatisticsForCampaign(campaignInformation.Campaign.Id);
                var lnkClicks = e.Item.FindControl("lnkClicks") as HyperLink;
                if (lnkClicks != null)
                {
                    // The tooltip count uses the current culture, while the link text below uses
                    // the invariant culture.
                    var toolTip = "Click Count: " + campaignStatistic.Clicks.ToString(CultureInfo.CurrentCulture);
                    lnkClicks.Attributes.Add("title", toolTip);
                    lnkClicks.Attributes.Add("class", "lnkClicks");
                    // The P2 format multiplies by 100 and keeps two decimals: a rate of 0.1234
                    // shows as 12.34 % under the invariant culture.
                    lnkClicks.Text = string.Format(CultureInfo.InvariantCulture, "{0:P2}", campaignInformation.ClickThroughRate);
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("cmpid", campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture));
                    // Only the clicks link omits cuaction; it opens the click URL details popup
                    // rather than the recipient action popup used by the other three links.
                    lnkClicks.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignRecipientClickUrlDetails, queryString);
                }
                var lnkOpens = e.Item.FindControl("lnkOpens") as HyperLink;
                if (lnkOpens != null)
                {
                    var toolTip = "Open Count: " + campaignStatistic.Opens.ToString(CultureInfo.CurrentCulture);
                    lnkOpens.Attributes.Add("title", toolTip);
                    lnkOpens.Attributes.Add("class", "lnkOpens");
                    lnkOpens.Text = string.Format(CultureInfo.InvariantCulture, "{0:P2}", campaignInformation.OpenRate);
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("cmpid", campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture));
                    // cuaction carries the numeric value of the recipient status the popup should
                    // list, here Opened.
                    queryString.Add("cuaction", ((int)CampaignRecipientStatus.Opened).ToString(CultureInfo.InvariantCulture));
                    lnkOpens.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignRecipientAction, queryString);
                }

                var lnkUnsubscribes = e.Item.FindControl("lnkUnsubscribes") as HyperLink;
                if (lnkUnsubscribes != null)
                {
                    var toolTip = "Unsubscribe Count: " + campaignStatistic.Unsubscribes.ToString(CultureInfo.CurrentCulture);
                    lnkUnsubscribes.Attributes.Add("title", toolTip);
                    lnkUnsubscribes.Attributes.Add("class", "lnkUnsubscribes");
                    lnkUnsubscribes.Text = string.Format(CultureInfo.InvariantCulture, "{0:P2}", campaignInformation.UnsubscribeRate);
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("cmpid", campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture));
                    queryString.Add("cuaction", ((int)CampaignRecipientStatus.Unsubscribed).ToString(CultureInfo.InvariantCulture));
                    lnkUnsubscribes.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignRecipientAction, queryString);
                }

                var lnkBounces = e.Item.FindControl("lnkBounces") as HyperLink;
                if (lnkBounces != null)
                {
                    // The tooltip adds hard and soft bounces, while the popup link below passes
                    // only the HardBounced status value.
                    var toolTip = "Bounce Count: " + (campaignStatistic.HardBounces + campaignStatistic.SoftBounces).ToString(CultureInfo.CurrentCulture);
                    lnkBounces.Attributes.Add("title", toolTip);
                    lnkBounces.Attributes.Add("class", "lnkBounces");
                    lnkBounces.Text = string.Format(CultureInfo.InvariantCulture, "{0:P2}", campaignInformation.BounceRate);
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("cmpid", campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture));
                    queryString.Add("cuaction", ((int)CampaignRecipientStatus.HardBounced).ToString(CultureInfo.InvariantCulture));
                    lnkBounces.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignRecipientAction, queryString);
                }

                var lblTotalSent = e.Item.FindControl("lblTotalSent") as Label;
                if (lblTotalSent != null)
                {
                    // TotalSent comes from the display item, which is the emails-sent count when
                    // built by GetCampaignStatistics(CampaignStatistic).
                    lblTotalSent.Text = campaignInformation.TotalSent.ToString(CultureInfo.InvariantCulture);
                }
                var lbtnDownload = e.Item.FindControl("lbtnDownload") as LinkButton;
                if (lbtnDownload != null)
                {
                    // Both download buttons carry the campaign id as their argument;
                    // BulkEmailReport_ItemCommand parses it back and chooses the file format from
                    // the command name.
                    lbtnDownload.CommandArgument = campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
                var lbtnDownloadxls = e.Item.FindControl("lbtnDownloadxls") as LinkButton;
                if (lbtnDownloadxls != null)
                {
                    lbtnDownloadxls.CommandArgument = campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Load Campaign Types
        /// </summary>
        private void LoadCampaignTypes()
        {
            // Campaign types are loaded for the current admin site only.
            var campaignTypes = _bulkEmailService.GetCampaignTypes(AdminContext.Current.Site.Id);

            ddlCampaignType.DataSource = campaignTypes;
            ddlCampaignType.DataTextField = "Name";
            ddlCampaignType.DataValueField = "Id";
            ddlCampaignType.DataBind();

            // The -Select- entry is added after DataBind, so it sits last in the list; its value
            // -1 is what PopulateSearchParameters turns back into no filter.
            ListItem lstItem = new ListItem("-Select-", "-1");
            lstItem.Selected = true;
            ddlCampaignType.Items.Add(lstItem);

            // When a type is held in ViewState, the list is preselected to it and disabled.
            if (CampaignTypeId.HasValue)
            {
                ddlCampaignType.SelectedValue = CampaignTypeId.Value.ToString(CultureInfo.InvariantCulture);
                ddlCampaignType.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnApply control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnApply_Click(object sender, EventArgs e)
        {
            // The pager goes back to page one before loading, so a narrower filter can't leave the
            // current page beyond the last one.
            PagerReport.ResetCurrentPage();

            PopulateSearchParameters();

            LoadCampaignStatisticInformationList(false);
        }

        /// <summary>
        /// Populate search parameters
        /// </summary>
        private void PopulateSearchParameters()
        {
            // Every bound item value is a numeric Id or -1, so the parse succeeds for them; -1 is
            // turned into null, meaning all types.
            CampaignTypeId = int.Parse(ddlCampaignType.SelectedValue, CultureInfo.InvariantCulture);

            if (CampaignTypeId == -1)
            {
                CampaignTypeId = null;
            }

            // An empty box leaves the field at its default of 0, which GetCampaignStatistics
            // treats as no filter; non-numeric text makes int.Parse throw a FormatException.
            if (!string.IsNullOrEmpty(txtCampaignId.Text))
            {
                _campaignId = int.Parse(txtCampaignId.Text, CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(txtVendorId.Text))
            {
                _vendorId = int.Parse(txtVendorId.Text, CultureInfo.InvariantCulture);
            }

            // The name is copied as typed; String.ToString with a format provider returns the same
            // string.
            _campaignName = txtCampaignName.Text.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Handles the Click event of the btnRestFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // Clears the filters and returns to page one before rebinding.
            // PopulateSearchParameters isn't called, so the id, vendor and name fields keep their
            // defaults for this request, and LoadCampaignTypes rebuilds the list with -Select-
            // selected because CampaignTypeId is null. The sort column and direction in ViewState
            // are kept.
            PagerReport.ResetCurrentPage();

            CampaignTypeId = null;
            txtCampaignId.Text = string.Empty;
            txtCampaignName.Text = string.Empty;
            txtVendorId.Text = string.Empty;

            LoadCampaignTypes();
            LoadCampaignStatisticInformationList(false);
        }

        /// <summary>
        /// Handles the ItemCommand event of the BulkEmailReport control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="CommandEventArgs"/> instance containing the event data.</param>
        protected void BulkEmailReport_ItemCommand(object source, CommandEventArgs e)
        {
            // An argument that isn't an integer, or an id with no campaign, does nothing. Download
            // produces xlsx, Downloadxls produces xls, and any other command name is ignored.
            int campaignId = 0;
            if (int.TryParse(e.CommandArgument.ToString(), out campaignId))
            {
                var campaign = _bulkEmailService.GetCampaign(campaignId);
                if (campaign != null)
                {
                    if (e.CommandName == "Download")
                    {
                        CreateExcelFile(campaign, ExcelFormat.Excel2007);
                    }
                    else if (e.CommandName == "Downloadxls")
                    {
                        CreateExcelFile(campaign, ExcelFormat.Excel97To2003);
                    }
                }

            }
        }

        /// <summary>
        /// Create excel file for the statistics of the campaign.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <param name="excelFormat">The excel format.</param>
        private void CreateExcelFile(Campaign campaign, ExcelFormat excelFormat)
        {
            // Runs in order: make sure the temporary folder exists, build the workbook, save it
            // under a random name, then stream it and delete it. A folder failure only sets an
            // error notification and writes no file.
            bool result = true;
            bool downloadFile = false;
            String fileName = string.Empty;
            string excelFileExtension = string.Empty;
            String FOLDER_NAME = "TemporaryFiles";
            String basePath = "~/ModuleAdmin/BulkEmail";
            
            // The extension is chosen here and the workbook version below, both from the same
            // excelFormat, so the saved file and its name agree.
            if (excelFormat == ExcelFormat.Excel2007)
            {
                excelFileExtension = ".xlsx";
            }
            else
            {
                excelFileExtension = ".xls";
            }
            String temporaryFilesPath = basePath + "/" + FOLDER_NAME;

            result = CreateTemporaryFolder(temporaryFilesPath);

            if (result)
            {
                // The download name is built from the campaign name with characters replaced by
                // underscores. For example, Spring Sale: A/B becomes
                // Statistics_Report_of_Spring_Sale__A_B.xlsx, because the colon, the two spaces
                // and the slash are each replaced.
                fileName = "Statistics_Report_of_" + ReplaceInvalidCharactors(campaign.Name, "_") + excelFileExtension;

                // The file on disk is named with a new GUID in N format (32 hex digits, no
                // hyphens), so two downloads of the same campaign at once don't write to the same
                // file; the readable name is sent only in the header.
                string relativeFilePath = temporaryFilesPath + "/" + Guid.NewGuid().ToString("N") + excelFileExtension;
                using (ExcelEngine excelEngine = new ExcelEngine())
                {
                    IWorkbook book = null;
                    try
                    {
                        IApplication application = excelEngine.Excel;

                        // Six sheets are created because the six Render calls below each fill one
                        // by position: summary, all recipients, bounces, opens, clicks and
                        // unsubscribes.
                        book = application.Workbooks.Create(6);
                        if (excelFormat == ExcelFormat.Excel2007)
                        {
                            book.Version = ExcelVersion.Excel2007;
                        }
                        else
                        {
                            book.Version = ExcelVersion.Excel97to2003;
                        }

                        IWorksheet sheetSummary = book.Worksheets[0];
                        IWorksheet sheetTotalRecipients = book.Worksheets[1];
                        IWorksheet sheetBounces = book.Worksheets[2];
                        IWorksheet sheetOpens = book.Worksheets[3];
                        IWorksheet sheetClicks = book.Worksheets[4];
                        IWorksheet sheetUnsubscribes = book.Worksheets[5];

                        ExcelUtility excelUtility = new ExcelUtility();

                        var siteName = AdminContext.Current.Site.Name;
                        var userName = AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName;
                        String reportDetails = string.Empty;
                        if (campaign.CampaignDeployedDate.HasValue)
                        {
                            // The D format is the long date pattern of the server thread's current
                            // culture.
                            reportDetails = "Statistics Report of " + campaign.Name + " - Deployed on " + campaign.CampaignDeployedDate.Value.ToString("D", DateTimeFormatInfo.CurrentInfo);
                        }
                        else
                        {
                            reportDetails = "Statistics Report of " + campaign.Name;
                        }
                        // The header is written to the summary sheet first; RenderSummarySheet
                        // then writes its table from row 12 down on the same sheet.
                        excelUtility.RenderSummaryHeader(sheetSummary, siteName, DateTime.Now, userName, reportDetails);

                        // Recipients are fetched once into the shared field before the recipient
                        // sheets read it. Moving this below the Render calls would leave them
                        // reading whatever the field held before, which starts as an empty
                        // collection.
                        _campaignRecipients = _bulkEmailService.GetCampaignRecipients(campaign.Id);

                        RenderSummarySheet(sheetSummary, campaign);
                        RenderTotalRecipientsSheet(sheetTotalRecipients, campaign);
                        RenderBouncesSheet(sheetBounces, campaign);
                        RenderOpensSheet(sheetOpens, campaign);
                        RenderClicksSheet(sheetClicks, campaign);
                        RenderUnsubscribesSheet(sheetUnsubscribes, campaign);
                        // MapPath turns the ~ application-relative path into a physical path under
                        // the site root.
                        book.SaveAs(Server.MapPath(relativeFilePath));

                        downloadFile = true;

                    }
                    catch (ExcelWorkbookNotSavedException excelWorkBookNotSavedException)
                    {
                        Log.Error(excelWorkBookNotSavedException);
                        Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                    }
                    finally
                    {
                        // Close in finally releases the workbook whether or not saving succeeded.
                        book.Close();
                    }

                    // The flag is set only after SaveAs returns, so a failed save never streams a
                    // file. Response.End in DownLoadExcelFile aborts the rest of the request, and
                    // the using block still disposes the engine as the abort unwinds.
                    if (downloadFile)
                    {
                        DownLoadExcelFile(relativeFilePath, fileName);
                    }
                }
            }
            else
            {
                var msg = "Temporary folder creation failed. path : " + temporaryFilesPath;
                Helpers.NotifyHelper.SetMessage(msg, "error");
            }

        }

        /// <summary>
        /// Create full report excel file.
        /// </summary>
        private void CreateFullReportExcelFile()
        {
            // Follows the same save, stream and delete flow as CreateExcelFile, but builds a
            // two-sheet workbook covering all matching campaigns and takes the format from the
            // radio buttons.
            bool result = true;
            bool downloadFile = false;
            String fileName = string.Empty;
            String excelFileExtension = string.Empty;
            String FOLDER_NAME = "TemporaryFiles";
            String basePath = "~/ModuleAdmin/BulkEmail";


            excelFileExtension = ".xlsx";
            // xlsx is the default; only a checked xls option switches the extension here and the
            // version below.
            if (rdbXls.Checked)
            {
                excelFileExtension = ".xls";
            }

            String temporaryFilesPath = basePath + "/" + FOLDER_NAME;
            result = CreateTemporaryFolder(temporaryFilesPath);

            // Unlike CreateExcelFile, a folder failure returns with no notification;
            // CreateTemporaryFolder has already logged the error.
            if (!result)
            {
                return;
            }
            
            fileName = "Full_Statistics_Report" + excelFileExtension;

            // The file on disk uses the fixed download name rather than a GUID.
            string relativeFilePath = temporaryFilesPath + "/" + fileName;
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IWorkbook book = null;
                try
                {
                    IApplication application = excelEngine.Excel;

                    // Two sheets: the header sheet at index 0 and the details table at index 1.
                    book = application.Workbooks.Create(2);
                    book.Version = ExcelVersion.Excel2007;
                    if (rdbXls.Checked)
                    {
                        book.Version = ExcelVersion.Excel97to2003;
                    }

                    IWorksheet sheetSummary = book.Worksheets[0];

                    ExcelUtility excelUtility = new ExcelUtility();

                    var siteName = AdminContext.Current.Site.Name;
                    var userName = AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName;
                    String reportDetails = "Full Statistics Report";
                    excelUtility.RenderSummaryHeader(sheetSummary, siteName, DateTime.Now, userName, reportDetails);

                    IWorksheet sheetDetails = book.Worksheets[1];
                    // RenderFullReportDetailsSheet resets the stored sort to name ascending before
                    // reading, so the full report order doesn't follow the grid's current sort.
                    RenderFullReportDetailsSheet(sheetDetails);

                    book.SaveAs(Server.MapPath(relativeFilePath));

                    downloadFile = true;

                }
                catch (ExcelWorkbookNotSavedException excelWorkBookNotSavedException)
                {
                    Log.Error(excelWorkBookNotSavedException);
                    Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                }
                catch (OutOfMemoryException outOfMemoryException)
                {
                    Log.Error(outOfMemoryException);
                    Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                }
                catch (NotSupportedException notSupportedException)
                {
                    Log.Error(notSupportedException);
                    Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                }
                catch (NullReferenceException nullReferenceException)
                {
                    Log.Error(nullReferenceException);
                    Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                }
                catch (InvalidDataException invalidDataException)
                {
                    Log.Error(invalidDataException);
                    Helpers.NotifyHelper.SetMessage("Creation of excel report failed.", "error");
                }
                finally
                {
                    book.Close();
                }

                if (downloadFile)
                {
                    DownLoadExcelFile(relativeFilePath, fileName);
                }
            }

        }

        /// <summary>
        /// Create and render excel sheet of campaign statistics summary 
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderSummarySheet(IWorksheet sheet, Campaign campaign)
        {
            // Writes a two-column table at columns C and D (3 and 4), with its header at row 12
            // and Total, Bounces, Opens, Clicks and Unsubscribes in rows 13 to 17.
            sheet.Name = "Summary";
            int startRow = 12;
            int startCol = 3;
            int valueCol = startCol + 1;
            sheet.Range[startRow, startCol].Value = "Status";
            sheet.Range[startRow, valueCol].Value = "Value";

            sheet.Range[startRow + 1, startCol].Value = "Total";
            sheet.Range[startRow + 2, startCol].Value = "Bounces";
            sheet.Range[startRow + 3, startCol].Value = "Opens";
            sheet.Range[startRow + 4, startCol].Value = "Clicks";
            sheet.Range[startRow + 5, startCol].Value = "Unsubscribes";

            sheet.Range[startRow, startCol].ColumnWidth = 20;
            sheet.Range[startRow, valueCol].ColumnWidth = 20;

            sheet.Range[startRow, startCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[startRow, valueCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            
            sheet.Range[startRow, startCol].CellStyle.Font.Bold = true;
            sheet.Range[startRow, valueCol].CellStyle.Font.Bold = true;

            // Rates are recomputed locally from the raw counts with
            // GetCampaignStatistics(CampaignStatistic), not taken from the service's display list.
            CampaignStatistic campaignStatistics = _bulkEmailService.GetCampaignStatisticsForCampaign(campaign.Id);
            CampaignStatisticInformation statisticInformation = this.GetCampaignStatistics(campaignStatistics);
            sheet.Range[startRow + 1, valueCol].Value = statisticInformation.TotalSent.ToString(CultureInfo.InvariantCulture);
            sheet.Range[startRow + 1, valueCol].HorizontalAlignment = ExcelHAlign.HAlignRight;
            // Each value cell holds text of count and rate. For example, 3 hard and 2 soft bounces
            // out of 200 sent gives 5 (2.50 %).
            sheet.Range[startRow + 2, valueCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", (campaignStatistics.SoftBounces + campaignStatistics.HardBounces), statisticInformation.BounceRate);
            sheet.Range[startRow + 2, valueCol].HorizontalAlignment = ExcelHAlign.HAlignRight;
            sheet.Range[startRow + 3, valueCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistics.Opens, statisticInformation.OpenRate);
            sheet.Range[startRow + 3, valueCol].HorizontalAlignment = ExcelHAlign.HAlignRight;
            sheet.Range[startRow + 4, valueCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistics.Clicks, statisticInformation.ClickThroughRate);
            sheet.Range[startRow + 4, valueCol].HorizontalAlignment = ExcelHAlign.HAlignRight;
            sheet.Range[startRow + 5, valueCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistics.Unsubscribes, statisticInformation.UnsubscribeRate);
            sheet.Range[startRow + 5, valueCol].HorizontalAlignment = ExcelHAlign.HAlignRight;

        }

        /// <summary>
        /// Create and render excel sheet with total recipients
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderTotalRecipientsSheet(IWorksheet sheet, Campaign campaign)
        {
            // Writes one row per entry of _campaignRecipients from row 2, with the status name
            // from EnumHelper. Each row looks up the email as a public user of the campaign's
            // site, so a found user costs two service calls per recipient.
            sheet.Name = "Total Recipients";

            int headerRow = 1;
            int idCol = 1;
            int emailCol = idCol + 1;
            int statusCol = emailCol + 1;
            int fNameCol = statusCol + 1;
            int lNameCol = fNameCol + 1;

            sheet.Range[headerRow, idCol].Value = "Id";
            sheet.Range[headerRow, emailCol].Value = "Email";
            sheet.Range[headerRow, statusCol].Value = "Status";
            sheet.Range[headerRow, fNameCol].Value = "First Name";
            sheet.Range[headerRow, lNameCol].Value = "Last Name";

            sheet.Range[headerRow, idCol].ColumnWidth = 20;
            sheet.Range[headerRow, emailCol].ColumnWidth = 20;
            sheet.Range[headerRow, statusCol].ColumnWidth = 20;
            sheet.Range[headerRow, fNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, lNameCol].ColumnWidth = 20;

            sheet.Range[headerRow, idCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, emailCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, statusCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, fNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, lNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            sheet.Range[headerRow, idCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, emailCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, statusCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, fNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, lNameCol].CellStyle.Font.Bold = true;
            int rowIndex = headerRow + 1;

            foreach (CampaignRecipient recipient in _campaignRecipients)
            {
                // The lookup is by site and email. When no user matches, the row falls back to the
                // recipient's own email with blank id and name cells.
                var publicUser = _userService.GetPublicUser(campaign.SiteId, recipient.Email);
                if (publicUser != null)
                {
                    sheet.Range[rowIndex, idCol].Value = publicUser.Id.ToString(CultureInfo.InvariantCulture);
                    sheet.Range[rowIndex, emailCol].Value = publicUser.Email;
                    sheet.Range[rowIndex, statusCol].Value = EnumHelper.GetCampaignRecipientStatusName(recipient.Status);

                    var publicUserProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);

                    // A user without a profile leaves both name cells unset.
                    if (publicUserProfile != null)
                    {
                        sheet.Range[rowIndex, fNameCol].Value = publicUserProfile.FirstName;
                        sheet.Range[rowIndex, lNameCol].Value = publicUserProfile.LastName;
                    }
                }
                else
                {
                    sheet.Range[rowIndex, idCol].Value = string.Empty;
                    sheet.Range[rowIndex, emailCol].Value = recipient.Email;
                    sheet.Range[rowIndex, statusCol].Value = EnumHelper.GetCampaignRecipientStatusName(recipient.Status);
                    sheet.Range[rowIndex, fNameCol].Value = string.Empty;
                    sheet.Range[rowIndex, lNameCol].Value = string.Empty;
                }

                rowIndex++;
            }

        }

        /// <summary>
        /// Create and render excel sheet with campaign bounces.
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderBouncesSheet(IWorksheet sheet, Campaign campaign)
        {
            // Lists only recipients whose status is HardBounced or SoftBounced. rowIndex advances
            // only for those, so rows stay packed from row 2. Email is in column 1 and the names
            // in columns 2 and 3.
            sheet.Name = "Bounces";

            int headerRow = 1;
            int emailCol = 1;
            int fNameCol = emailCol + 1;
            int lNameCol = fNameCol + 1;

            sheet.Range[headerRow, fNameCol].Value = "First Name";
            sheet.Range[headerRow, lNameCol].Value = "Last Name";
            sheet.Range[headerRow, emailCol].Value = "Email";

            sheet.Range[headerRow, fNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, lNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, emailCol].ColumnWidth = 20;

            sheet.Range[headerRow, fNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, lNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, emailCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            sheet.Range[headerRow, fNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, lNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, emailCol].CellStyle.Font.Bold = true;

            int rowIndex = 2;

            
            foreach (CampaignRecipient campaignRecipient in _campaignRecipients)
            {
                if (campaignRecipient.Status == CampaignRecipientStatus.HardBounced || campaignRecipient.Status == CampaignRecipientStatus.SoftBounced)
                {
                    var publicUser = _userService.GetPublicUser(campaign.SiteId, campaignRecipient.Email);
                    if (publicUser != null)
                    {
                        sheet.Range[rowIndex, emailCol].Value = publicUser.Email;
                        var publicUserProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);
                        if (publicUserProfile != null)
                        {
                            sheet.Range[rowIndex, fNameCol].Value = publicUserProfile.FirstName;
                            sheet.Range[rowIndex, lNameCol].Value = publicUserProfile.LastName;
                        }
                    }
                    else
                    {
                        sheet.Range[rowIndex, fNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, lNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, emailCol].Value = campaignRecipient.Email;
                    }
                    rowIndex++;
                }
            }

        }

        /// <summary>
        /// Create and render excel sheet with campaign opens
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderOpensSheet(IWorksheet sheet, Campaign campaign)
        {
            sheet.Name = "Opens";

            int headerRow = 1;
            int emailCol = 1;
            int fNameCol = emailCol + 1;
            int lNameCol = fNameCol + 1;

            sheet.Range[headerRow, fNameCol].Value = "First Name";
            sheet.Range[headerRow, lNameCol].Value = "Last Name";
            sheet.Range[headerRow, emailCol].Value = "Email";

            sheet.Range[headerRow, fNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, lNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, emailCol].ColumnWidth = 20;

            sheet.Range[headerRow, fNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, lNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, emailCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            sheet.Range[headerRow, fNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, lNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, emailCol].CellStyle.Font.Bold = true;
            int rowIndex = 2;

            foreach (CampaignRecipient campaignRecipient in _campaignRecipients)
            {

                // A recipient carries a single Status value, so those with Click or Unsubscribed
                // status are listed here together with Opened.
                if (campaignRecipient.Status == CampaignRecipientStatus.Click || campaignRecipient.Status == CampaignRecipientStatus.Unsubscribed || campaignRecipient.Status == CampaignRecipientStatus.Opened)
                {
                    var publicUser = _userService.GetPublicUser(campaign.SiteId, campaignRecipient.Email);
                    if (publicUser != null)
                    {
                        sheet.Range[rowIndex, emailCol].Value = publicUser.Email;
                        var publicUserProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);
                        if (publicUserProfile != null)
                        {
                            sheet.Range[rowIndex, fNameCol].Value = publicUserProfile.FirstName;
                            sheet.Range[rowIndex, lNameCol].Value = publicUserProfile.LastName;
                        }
                    }
                    else
                    {
                        sheet.Range[rowIndex, fNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, lNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, emailCol].Value = campaignRecipient.Email;
                    }
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// Create and render excel sheet with campaign clicks
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderClicksSheet(IWorksheet sheet, Campaign campaign)
        {
            // Works in two passes. The first collects, for each recipient with Click status, the
            // URLs they clicked. The second writes one row per such recipient and gives each
            // distinct URL its own column after Last Name, in the order the URL is first met.
            sheet.Name = "Clicks";
            int headerRow = 1;
            int emailCol = 1;
            int fNameCol = emailCol + 1;
            int lNameCol = fNameCol + 1;
            int clickedUrlStartCol = lNameCol + 1;

            sheet.Range[headerRow, fNameCol].Value = "First Name";
            sheet.Range[headerRow, fNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, lNameCol].Value = "Last Name";
            sheet.Range[headerRow, lNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, emailCol].Value = "Email";
            sheet.Range[headerRow, emailCol].CellStyle.Font.Bold = true;

            sheet.Range[headerRow, fNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, lNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, emailCol].ColumnWidth = 20;

            sheet.Range[headerRow, fNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, lNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, emailCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            Dictionary<CampaignRecipient, StringCollection> recipientUrlList = new Dictionary<CampaignRecipient, StringCollection>();
            Dictionary<string, int> urlToColumnIndex = new Dictionary<string, int>();

            foreach (CampaignRecipient campaignRecipient in _campaignRecipients)
            {
                if (campaignRecipient.Status == CampaignRecipientStatus.Click)
                {
                    // One service call per clicking recipient, made before any row is written.
                    var cmpRecipientUrls = _bulkEmailService.GetCampaignRecipientClickUrls(campaignRecipient.Id);
                    StringCollection clickUrlList = new StringCollection();
                    foreach (var cmpRecipientUrl in cmpRecipientUrls)
                    {
                        clickUrlList.Add(cmpRecipientUrl.ClickUrl);
                    }
                    recipientUrlList.Add(campaignRecipient, clickUrlList);
                }
            }

            int rowIndex = 2;
            foreach (var item in recipientUrlList)
            {
                var recipient = item.Key;
                var publicUser = _userService.GetPublicUser(campaign.SiteId, recipient.Email);

                if (publicUser != null)
                {
                    sheet.Range[rowIndex, emailCol].Value = publicUser.Email;

                    var publicUserProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);

                    if (publicUserProfile != null)
                    {
                        sheet.Range[rowIndex, fNameCol].Value = publicUserProfile.FirstName;
                        sheet.Range[rowIndex, lNameCol].Value = publicUserProfile.LastName;
                    }

                }
                else
                {
                    sheet.Range[rowIndex, fNameCol].Value = string.Empty;
                    sheet.Range[rowIndex, lNameCol].Value = string.Empty;
                    sheet.Range[rowIndex, emailCol].Value = recipient.Email;
                }
                var urlList = item.Value;

                foreach (var url in urlList)
                {
                    // A new URL gets the next free column and its header cell. For example,
                    // recipient A clicks u1 then u2, so u1 goes to column 4 and u2 to column 5;
                    // recipient B clicks u2 then u3, so u2 reuses column 5 and u3 takes column 6.
                    int clickedColIndex = 0;
                    if (urlToColumnIndex.ContainsKey(url))
                    {
                        clickedColIndex = urlToColumnIndex[url];
                    }
                    else
                    {
                        clickedColIndex = clickedUrlStartCol + urlToColumnIndex.Count;
                        urlToColumnIndex.Add(url, clickedColIndex);

                        sheet.Range[headerRow, clickedColIndex].Value = url.ToString();

                        sheet.Range[headerRow, clickedColIndex].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
                        sheet.Range[headerRow, clickedColIndex].CellStyle.Font.Bold = true;
                        sheet.Range[headerRow, clickedColIndex].ColumnWidth = 30;
                    }
                    // Cells for URLs a recipient did not click stay empty; a URL repeated in one
                    // recipient's list writes the same cell again.
                    sheet.Range[rowIndex, clickedColIndex].Value = UrlClickedMessage;

                }
                rowIndex++;
            }
        }

        /// <summary>
        /// Create and render excel sheet with campaign unsubscribes
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <param name="campaign">campaign</param>
        private void RenderUnsubscribesSheet(IWorksheet sheet, Campaign campaign)
        {
            // Lists only recipients whose status is Unsubscribed, packed from row 2, with the same
            // column layout as the bounces sheet.
            sheet.Name = "Unsubscribes";

            int headerRow = 1;
            int emailCol = 1;
            int fNameCol = emailCol + 1;
            int lNameCol = fNameCol + 1;

            sheet.Range[headerRow, fNameCol].Value = "First Name";
            sheet.Range[headerRow, lNameCol].Value = "Last Name";
            sheet.Range[headerRow, emailCol].Value = "Email";

            sheet.Range[headerRow, fNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, lNameCol].ColumnWidth = 20;
            sheet.Range[headerRow, emailCol].ColumnWidth = 20;

            sheet.Range[headerRow, fNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, lNameCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, emailCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            sheet.Range[headerRow, fNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, lNameCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, emailCol].CellStyle.Font.Bold = true;
            int rowIndex = 2;

            foreach (CampaignRecipient campaignRecipient in _campaignRecipients)
            {
                if (campaignRecipient.Status == CampaignRecipientStatus.Unsubscribed)
                {
                    var publicUser = _userService.GetPublicUser(campaign.SiteId, campaignRecipient.Email);
                    if (publicUser != null)
                    {
                        sheet.Range[rowIndex, emailCol].Value = publicUser.Email;
                        var publicUserProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);
                        if (publicUserProfile != null)
                        {
                            sheet.Range[rowIndex, fNameCol].Value = publicUserProfile.FirstName;
                            sheet.Range[rowIndex, lNameCol].Value = publicUserProfile.LastName;
                        }
                    }
                    else
                    {
                        sheet.Range[rowIndex, fNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, lNameCol].Value = string.Empty;
                        sheet.Range[rowIndex, emailCol].Value = campaignRecipient.Email;
                    }
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// Create and render excel sheet with campaign details
        /// </summary>
        /// <param name="sheet">worksheet</param>
        private void RenderFullReportDetailsSheet(IWorksheet sheet)
        {
            #region Initialize variables

            // Writes one row per matching campaign, with id, name, deploy date, total sent and
            // count-with-rate text for bounces, opens, clicks and unsubscribes.
            sheet.Name = "Details";

            int headerRow = 1;
            int campaignIdCol = 1;
            int campaignCol = campaignIdCol + 1;
            int deployCol = campaignCol + 1;
            int totalCol = deployCol + 1;
            int bounceCol = totalCol + 1;
            int openCol = bounceCol + 1;
            int clickCol = openCol + 1;
            int unsubscribeCol = clickCol + 1;

            #endregion

            #region Assign header

            sheet.Range[headerRow, campaignIdCol].Value = "Campaign Id";
            sheet.Range[headerRow, campaignCol].Value = "Campaign";
            sheet.Range[headerRow, deployCol].Value = "Deployed Date";
            sheet.Range[headerRow, totalCol].Value = "Total";
            sheet.Range[headerRow, bounceCol].Value = "Bounces";
            sheet.Range[headerRow, openCol].Value = "Opens";
            sheet.Range[headerRow, clickCol].Value = "Clicks";
            sheet.Range[headerRow, unsubscribeCol].Value = "Unsubscribes";

            sheet.Range[headerRow, campaignIdCol].ColumnWidth = 40;
            sheet.Range[headerRow, campaignCol].ColumnWidth = 40;
            sheet.Range[headerRow, deployCol].ColumnWidth = 40;
            sheet.Range[headerRow, totalCol].ColumnWidth = 20;
            sheet.Range[headerRow, bounceCol].ColumnWidth = 20;
            sheet.Range[headerRow, openCol].ColumnWidth = 20;
            sheet.Range[headerRow, clickCol].ColumnWidth = 20;
            sheet.Range[headerRow, unsubscribeCol].ColumnWidth = 20;

            sheet.Range[headerRow, campaignIdCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, campaignCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, deployCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, totalCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, bounceCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, openCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, clickCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            sheet.Range[headerRow, unsubscribeCol].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            sheet.Range[headerRow, campaignIdCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, campaignCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, deployCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, totalCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, bounceCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, openCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, clickCol].CellStyle.Font.Bold = true;
            sheet.Range[headerRow, unsubscribeCol].CellStyle.Font.Bold = true;

            #endregion

            #region Fetch campaign statistics and create records

            // Reads the campaigns in blocks of ten (records 1 to 10, 11 to 20 and so on) and keeps
            // writing rows across blocks.
            int startIndex = 1;
            int endIndex = 10;
            int rowIndex = 2;

            // These setters write ViewState, so the sort is fixed to name ascending for every
            // block below.
            CurrentSortExpression = "name";
            CurrentSortOrder = AscendingSortOrderKey;
            // isSorting is false, so NextSortOrder is never read and the order doesn't flip
            // between blocks.
            CampaignStatisticCollection statistics = GetCampaignStatistics(startIndex, endIndex, false);
            var statisticInformations = this._bulkEmailService.GetCampaignStatisticInformationList(statistics);

            // The loop stops only on an empty block. With 23 campaigns the reads are 1 to 10, 11
            // to 20, 21 to 30 (3 items), then 31 to 40, which is empty.
            while (statisticInformations.Count > 0)
            {
                foreach (var campaignInformation in statisticInformations)
                {
                    // Raw counts come from this per-campaign call; the rates come from the list
                    // item.
                    var campaignStatistic = _bulkEmailService.GetCampaignStatisticsForCampaign(campaignInformation.Campaign.Id);
                    sheet.Range[rowIndex, campaignIdCol].Value = campaignInformation.Campaign.Id.ToString(CultureInfo.InvariantCulture);
                    sheet.Range[rowIndex, campaignCol].Value = campaignInformation.Campaign.Name;

                    if (campaignInformation.Campaign.CampaignDeployedDate.HasValue)
                    {
                        sheet.Range[rowIndex, deployCol].Value = campaignInformation.Campaign.CampaignDeployedDate.Value.ToString("D", DateTimeFormatInfo.CurrentInfo);
                    }
                    else
                    {
                        sheet.Range[rowIndex, deployCol].Value = "Not Deployed";
                        sheet.Range[rowIndex, deployCol].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight;
                    }

                    sheet.Range[rowIndex, totalCol].Value = campaignInformation.TotalSent.ToString(CultureInfo.InvariantCulture);
                    sheet.Range[rowIndex, bounceCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", (campaignStatistic.HardBounces + campaignStatistic.SoftBounces), campaignInformation.BounceRate);
                    sheet.Range[rowIndex, openCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistic.Opens, campaignInformation.OpenRate);
                    sheet.Range[rowIndex, clickCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistic.Clicks, campaignInformation.ClickThroughRate);
                    sheet.Range[rowIndex, unsubscribeCol].Value = string.Format(CultureInfo.InvariantCulture, "{0} ({1:P2})", campaignStatistic.Unsubscribes, campaignInformation.UnsubscribeRate);

                    sheet.Range[rowIndex, totalCol].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
                    rowIndex++;
                }
                // Moves the inclusive range on by ten: 1 to 10 becomes 11 to 20.
                startIndex = endIndex + 1;
                endIndex += 10;

                statistics = GetCampaignStatistics(startIndex, endIndex, false);
                statisticInformations = this._bulkEmailService.GetCampaignStatisticInformationList(statistics);
            }

            #endregion
        }

        /// <summary>
        /// On Full Download click create full report excel file
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event Args</param>
        protected void btnFullDownload_OnClick(object sender, EventArgs e)
        {
            // No search fields are read from the form on this request, so the full report is
            // filtered only by the campaign type held in ViewState; the id, vendor and name
            // filters stay at their defaults.
            CreateFullReportExcelFile();
        }

        /// <summary>
        /// Gets the statistical data.
        /// </summary>
        /// <param name="statistic">statistic</param>
        /// <returns>CampaignStatisticInformation</returns>
        private CampaignStatisticInformation GetCampaignStatistics(CampaignStatistic statistic)
        {
            // Derives four rates from raw counts, guarding each division so a zero denominator
            // gives 0. Click-through and unsubscribe rates are per open; open and bounce rates are
            // per email sent. For example, 200 sent, 50 opens, 10 clicks, 2 unsubscribes and 5
            // bounces give 0.25 open, 0.025 bounce, 0.2 click-through and 0.04 unsubscribe.
            var campaignInformation = new CampaignStatisticInformation();

            double clickThroughRate = 0;
            if (Convert.ToDouble(statistic.Opens) > 0)
            {
                clickThroughRate = Convert.ToDouble(statistic.Clicks) / Convert.ToDouble(statistic.Opens);
            }

            campaignInformation.ClickThroughRate = clickThroughRate;

            double openRate = 0;
            double bounceRate = 0;
            if (Convert.ToDouble(statistic.EmailsSent) > 0)
            {
                openRate = Convert.ToDouble(statistic.Opens) / Convert.ToDouble(statistic.EmailsSent);
                // Hard and soft bounces are added before conversion and divided by emails sent.
                bounceRate = Convert.ToDouble(statistic.HardBounces + statistic.SoftBounces) / Convert.ToDouble(statistic.EmailsSent);
            }
            campaignInformation.OpenRate = openRate;
            campaignInformation.BounceRate = bounceRate;

            double unsubscribeRate = 0;
            if (Convert.ToDouble(statistic.Opens) > 0)
            {
                unsubscribeRate = Convert.ToDouble(statistic.Unsubscribes) / Convert.ToDouble(statistic.Opens);
            }
            campaignInformation.UnsubscribeRate = unsubscribeRate;
            // TotalSent is the raw emails-sent count, not a sum of the other counts.
            campaignInformation.TotalSent = statistic.EmailsSent;

            return campaignInformation;
        }

        /// <summary>
        /// Create temporary folder
        /// </summary>
        /// <param name="directoryPath">path of folder.</param>
        /// <returns>true if the creation or existence of folder is success</returns>
        private bool CreateTemporaryFolder(String directoryPath)
        {
            // Returns true when the folder already exists or was created. It logs the message and
            // returns false for the four caught exception types; any other exception propagates to
            // the caller.
            try
            {
                //Check wether folder exists or not
                if (!Directory.Exists(Server.MapPath(directoryPath)))
                {
                    //Folder is not exist and create it
                    Directory.CreateDirectory(Server.MapPath(directoryPath));
                }

            }
            catch (IOException IOException)
            {
                Log.Error(IOException.Message);
                return false;
            }
            catch (UnauthorizedAccessException unAuthorizedAccessException)
            {
                Log.Error(unAuthorizedAccessException.Message);
                return false;
            }
            catch (ArgumentException argException)
            {
                Log.Error(argException.Message);
                return false;
            }
            catch (NotSupportedException notSupportedException)
            {
                Log.Error(notSupportedException.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize the file download in response
        /// </summary>
        /// <param name="relativeFilePath">relative path of the file.</param>
        /// <param name="fileName">name of the file.</param>
        private void DownLoadExcelFile(String relativeFilePath, String fileName)
        {
            // Does nothing when either argument is empty, so the caller's request continues
            // normally.
            if (!String.IsNullOrEmpty(relativeFilePath) && !String.IsNullOrEmpty(fileName))
            {
                // The octet-stream type and attachment disposition make the browser save the bytes
                // under fileName. The name is not quoted, and ReplaceInvalidCharactors has
                // replaced spaces and semicolons in campaign names.
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                string physicalFilePath = Server.MapPath(relativeFilePath);
                // The whole file is read into memory and deleted before writing, so the temporary
                // folder doesn't keep it once the bytes are in hand.
                byte[] fileContent = System.IO.File.ReadAllBytes(physicalFilePath);
                System.IO.File.Delete(physicalFilePath);
                Response.BinaryWrite(fileContent);
                // Response.End stops the page, so no page markup follows the file bytes in the
                // response.
                Response.End();
            }
        }

        /// <summary>
        /// Replace invalid characters
        /// </summary>
        /// <param name="text">text to be replaced</param>
        /// <param name="replacement">replacing text</param>
        /// <returns>replaced text</returns>
        private string ReplaceInvalidCharactors(string text, string replacement)
        {
            // Replaces each listed character in turn with the replacement; the list is rebuilt on
            // every call. For example, a&b (c) becomes a_b__c_. A null text throws at the first
            // Replace.
            StringCollection invalidChars = new StringCollection();
            invalidChars.Add(":");
            invalidChars.Add(" ");
            invalidChars.Add("?");
            invalidChars.Add("*");
            invalidChars.Add("&");
            invalidChars.Add(@"\");
            invalidChars.Add("/");
            invalidChars.Add(";");
            invalidChars.Add("<");
            invalidChars.Add(">");
            invalidChars.Add("#");
            invalidChars.Add("$");
            invalidChars.Add("@");
            invalidChars.Add("^");
            invalidChars.Add("(");
            invalidChars.Add(")");

            string newText = text;

            foreach (string chars in invalidChars)
            {
                newText = newText.Replace(chars, replacement);
            }
            return newText;
        }

        /// <summary>
        /// Gets the CampaignStatisticCollection.
        /// </summary>
        /// <returns></returns>
        public CampaignStatisticCollection GetCampaignStatistics(int startIndex, int endIndex, bool isSorting)
        {
            // Builds one query from the site, the ViewState sort and type filter, and the
            // per-request id, vendor and name fields, for the inclusive 1-based range from
            // startIndex to endIndex. With isSorting true it reads NextSortOrder, which also
            // stores the flipped order; otherwise the stored order is used unchanged.
            var queryParameter = new CampaignStatisticsQueryParameter();
            queryParameter.SiteId = AdminContext.Current.Site.Id;
            queryParameter.SortBy = CurrentSortExpression;

            if (isSorting)
            {
                queryParameter.SortOrder = NextSortOrder;
            }
            else
            {
                queryParameter.SortOrder = CurrentSortOrder;
            }

            queryParameter.CampaignTypeId = CampaignTypeId;
            // Zero means unset: values of 0 or below leave the campaign and vendor filters off the
            // query.
            if (_campaignId > 0)
            {
                queryParameter.CampaignId = _campaignId;
            }
            if (_vendorId > 0)
            {
                queryParameter.VendorId = _vendorId;
            }

            queryParameter.CampaignName = _campaignName;
            queryParameter.StartIndex = startIndex;
            queryParameter.EndIndex = endIndex;

            return _bulkEmailService.GetCampaignStatistics(queryParameter);
        }

        /// <summary>
        /// Handles the Click event of the CampaignType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void CampaignType_Click(object sender, EventArgs e)
        {
            // Sets the column, returns to page one and reloads with isSorting true, so each header
            // click flips the direction. The direction is shared by all columns: switching from
            // Opens to Clicks flips it too rather than starting again at ascending.
            CurrentSortExpression = "type";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);

        }

        /// <summary>
        /// Handles the Click event of the CampaignId control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void CampaignId_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by id.
            CurrentSortExpression = "id";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the Campaign control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Campaign_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by name, the default column.
            CurrentSortExpression = "name";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the DeployDate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void DeployDate_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by deploy date.
            CurrentSortExpression = "deploy";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the TotalSent control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void TotalSent_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by total sent.
            CurrentSortExpression = "total";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the Bounces control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Bounces_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by bounces.
            CurrentSortExpression = "bounces";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the Opens control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Opens_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by opens.
            CurrentSortExpression = "opens";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the Clicks control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Clicks_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by clicks.
            CurrentSortExpression = "clicks";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        /// <summary>
        /// Handles the Click event of the Unsubscribe control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Unsubscribe_Click(object sender, EventArgs e)
        {
            // Same flow as CampaignType_Click, sorting by unsubscribes.
            CurrentSortExpression = "unsubscribes";
            PagerReport.ResetCurrentPage();
            PopulateSearchParameters();
            LoadCampaignStatisticInformationList(true);
        }

        #endregion
                
        #region Web controls
        
        /// <summary>
        /// Control fields are assigned by ASP.NET from page controls with the same ID.
        /// </summary>
        protected Literal ltlCampaignType;
        protected DropDownList ddlCampaignType;

        protected Literal ltlCampaignName;
        protected TextBox txtCampaignName;

        protected Literal ltlCampaignId;
        protected TextBox txtCampaignId;
        protected CompareValidator cvCampaignId;

        protected Literal ltlVendorId;
        protected TextBox txtVendorId;
        protected CompareValidator cvVendorId;

        protected Button btnApply;
        protected Button btnRestFilter;

        protected Repeater bulkEmailReport;
        protected Pager PagerReport;

        protected Literal noCampaignReports;


        /// <summary>
        /// The format options read by CreateFullReportExcelFile; only rdbXls is checked there, so
        /// xlsx is used whenever it isn't checked.
        /// </summary>
        protected RadioButton rdbXlsx;
        protected RadioButton rdbXls;
        protected Button lbtnFullDownload;
        #endregion
    }
}
