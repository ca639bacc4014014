/*
 * Runs a bulk email admin report that finds campaigns by campaign type plus either one content
 * group or one content item (article, category, product, or a vendor's articles or products). It
 * lists the matches page by page in a repeater, with an HTML summary of each campaign's content,
 * and can export every match to a two-sheet Excel file sent as a download. Which controls are
 * enabled decides the filter mode: an enabled txtContent means filtering by content id, otherwise
 * an enabled ddlContentGroup means filtering by group. LoadCampaignData, RenderCampaignList,
 * RenderOtherContent and GetContentSummary all read that enabled state. The current page number is
 * kept in ViewState between postbacks.
 */
#region

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using Syncfusion.XlsIO;

#endregion

namespace EvlaRix.ModuleAdmin.BulkEmail {
    public partial class CampaignContentReport : PageBase {
        #region Variables

        /// <summary>
        /// Value of the "-Select-" placeholder item in every dropdown; each check for "nothing
        /// chosen" compares against it.
        /// </summary>
        private const string SelectedNone = "-1";
        /// <summary>
        /// Value of the "All Campaign Types" item. It reaches Convert.ToInt32 like any other id, so
        /// the services receive -2 as the campaign type id.
        /// </summary>
        private const string SelectAll = "-2";

        /// <summary>
        /// Helper that writes the summary sheet header in CreateExcelFile.
        /// </summary>
        private readonly ExcelUtility _excelUtility = new ExcelUtility();
        /// <summary>
        /// Service instances are created with the page object, so they last for one request;
        /// GetContentName and the campaign queries share them.
        /// </summary>
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private readonly CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private readonly BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private readonly ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion

        #region Properties

        /// <summary>
        /// Tells PageBase that this page belongs to the BulkEmail subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem {
            get { return AdminSubsystem.BulkEmail; }
        }

        /// <summary>
        /// Tells PageBase that this page performs a View operation.
        /// </summary>
        protected override AdminOperation Operation {
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// Used both for the on-screen pager and for each batch the Excel export fetches, so both
        /// read campaigns in pages of the same size.
        /// </summary>
        private int PageSize {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// Falls back to page 1 when ViewState has no value or an empty value, for example on the
        /// first request or after the value was cleared. Stored values are parsed with the
        /// invariant culture.
        /// </summary>
        private int PageIndex {
            get {
                var pageIndex = 1;

                if (ViewState["PageIndex"] != null && !String.IsNullOrEmpty(ViewState["PageIndex"].ToString())) {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }
            set { ViewState["PageIndex"] = value; }
        }

        #endregion

        /// <summary>
        /// Per-request setup. The parts outside the IsPostBack check run on postbacks too, because
        /// startup scripts and the vendor dropdown's enabled state must be set again on each
        /// request.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Clears last request's "no content" message so it only shows after the search that
            // produced it.
            lblMessage.Text = string.Empty;

            // Registered before the postback check so the client-side picker stays attached to
            // txtContent after every postback, not only on first load.
            InitializeContentPicker();

            if (!IsPostBack) {
                PopulateCampaignTypes();
                PopulateContentTypes();
                PopulateVendorContentTypes();

                // The download panel stays hidden until LoadCampaignData finds at least one
                // campaign.
                pnlDownload.Visible = false;
                rdbXls.Checked = true;
            }

            // Keeps ddlVendorContent enabled only while the Vendor content type is selected,
            // whatever event fired.
            ResetVendorContentTypes();
            pagerReport.RecordsPerPage = this.PageSize;
        }

        /// <summary>
        /// Fills the campaign type dropdown from the service for the current site. The two fixed
        /// items are added after DataBind, so they come after the bound types, and "-Select-"
        /// starts selected.
        /// </summary>
        private void PopulateCampaignTypes() {
            var campaignType = _bulkEmailService.GetCampaignTypes(SiteId);

            ddlCampaignType.DataSource = campaignType;
            ddlCampaignType.DataTextField = "Name";
            ddlCampaignType.DataValueField = "Id";
            ddlCampaignType.DataBind();

            var allCampaignTypes = new ListItem("All Campaign Types", SelectAll);
            ddlCampaignType.Items.Add(allCampaignTypes);

            var defaultItem = new ListItem("-Select-", SelectedNone);
            defaultItem.Selected = true;
            ddlCampaignType.Items.Add(defaultItem);
        }

        /// <summary>
        /// Changing the campaign type clears old results and reloads the content groups for the new
        /// type. "All Campaign Types" has no groups to choose from, so the group dropdown is
        /// disabled and only the content-id filter is left.
        /// </summary>
        protected void ddlCampaignType_SelectedIndexChanged(object sender, EventArgs e) {
            ResetControls();
            PopulateContentGroups();

            if (ddlCampaignType.SelectedValue == SelectAll) {
                ddlContentGroup.Enabled = false;
            }
        }

        /// <summary>
        /// Loads the groups of the selected campaign type. The selected value is converted straight
        /// to an int, so the placeholder values -1 and -2 are passed to the service as ids as well.
        /// </summary>
        private void PopulateContentGroups() {
            var contentGroup = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(Convert.ToInt32(ddlCampaignType.SelectedValue, CultureInfo.InvariantCulture));

            ddlContentGroup.DataSource = contentGroup;
            ddlContentGroup.DataTextField = "Title";
            ddlContentGroup.DataValueField = "Id";
            ddlContentGroup.DataBind();

            var defaultItem = new ListItem("-Select-", SelectedNone);
            defaultItem.Selected = true;
            ddlContentGroup.Items.Add(defaultItem);
        }

        /// <summary>
        /// Item values equal the enum names. Other code compares them with
        /// ContentType.X.ToString(), and CreateExcelFile switches on the literal names, so the text
        /// must stay in step with the enum.
        /// </summary>
        private void PopulateContentTypes() {

            ddlContentType.Items.Add(new ListItem(ContentType.Article.ToString(), ContentType.Article.ToString()));
            ddlContentType.Items.Add(new ListItem(ContentType.Category.ToString(), ContentType.Category.ToString()));
            ddlContentType.Items.Add(new ListItem(ContentType.Product.ToString(), ContentType.Product.ToString()));
            ddlContentType.Items.Add(new ListItem(ContentType.Vendor.ToString(), ContentType.Vendor.ToString()));

            var defaultItem = new ListItem("-Select-", SelectedNone) {
                                                                         Selected = true
                                                                     };
            ddlContentType.Items.Add(defaultItem);
        }

        /// <summary>
        /// Offers only Article and Product, the two kinds GetVendorContentCollection can filter by
        /// vendor.
        /// </summary>
        private void PopulateVendorContentTypes() {

            ddlVendorContent.Items.Add(new ListItem(ContentType.Article.ToString(), ContentType.Article.ToString()));
            ddlVendorContent.Items.Add(new ListItem(ContentType.Product.ToString(), ContentType.Product.ToString()));

            var defaultItem = new ListItem("-Select-", SelectedNone) {
                                                                         Selected = true
                                                                     };
            ddlVendorContent.Items.Add(defaultItem);
        }

        /// <summary>
        /// Picking a group switches to group mode. ResetControls first re-enables everything, then
        /// the content-id input and content type are disabled, so LoadCampaignData takes the group
        /// branch.
        /// </summary>
        protected void ddlContentGroup_SelectedIndexChanged(object sender, EventArgs e) {
            ResetControls();
            txtContent.Enabled = false;
            ddlContentType.Enabled = false;
        }

        /// <summary>
        /// A new content type makes the typed id meaningless, so the box is cleared, group mode is
        /// turned off, and the picker script is registered again with the new type.
        /// </summary>
        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e) {
            ResetControls();
            txtContent.Text = string.Empty;
            ddlContentGroup.Enabled = false;

            InitializeContentPicker();
            ResetVendorContentTypes();
        }

        /// <summary>
        /// Attaches the client-side content picker to any text input whose id contains txtContent,
        /// passing the selected content type as the picker's type. Nothing is registered while the
        /// type is still "-Select-". Using the fixed key "ContentPicker" means the script is
        /// registered at most once per request.
        /// </summary>
        private void InitializeContentPicker() {
            if (ddlContentType.SelectedValue != SelectedNone) {
                var script = "$(document).ready(function() {var options = { siteId: VP.SiteId, currentPage: '1', pageSize: '10',displaySites: 'true',type : '" + ddlContentType.SelectedValue + "',enabled:'true'};$(\"input[type=text][id*=txtContent]\").contentPicker(options);});";

                Page.ClientScript.RegisterStartupScript(typeof(string), "ContentPicker", script, true);
            }
        }

        /// <summary>
        /// A new search always starts at page 1. PageIndex and the pager are both reset, and
        /// LoadCampaignData(true) keeps the pager's old page number from overwriting that.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e) {
            if (Validated()) {
                PageIndex = 1;
                pagerReport.CurrentPageNumber = 1;

                LoadCampaignData(true);
                InitializeContentPicker();
            }
        }

        /// <summary>
        /// Clears and repopulates the dropdowns so their "-Select-" items are selected again. The
        /// vendor dropdown is then disabled, because the content type is back to the placeholder.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e) {
            ResetControls();
            ddlCampaignType.Items.Clear();
            PopulateCampaignTypes();


            ddlContentType.Items.Clear();
            PopulateContentTypes();
            txtContent.Text = string.Empty;

            ResetVendorContentTypes();
            ResetContentGroups();
        }

        /// <summary>
        /// ddlVendorContent is enabled only for the Vendor content type. Its enabled state later
        /// tells the queries whether to filter by vendor articles or products.
        /// </summary>
        private void ResetVendorContentTypes() {
            if (ddlContentType.SelectedValue == ContentType.Vendor.ToString()) {
                ddlVendorContent.Enabled = true;
            }
            else {
                ddlVendorContent.Enabled = false;
            }
        }

        /// <summary>
        /// Disables group mode when all campaign types are chosen, or when a content type and an id
        /// are both present, so the content-id filter wins over a group.
        /// </summary>
        private void ResetContentGroups() {
            if (ddlCampaignType.SelectedValue == SelectAll) {
                ddlContentGroup.Enabled = false;
            }

            if (ddlContentType.SelectedValue != SelectedNone && !String.IsNullOrEmpty(txtContent.Text)) {
                ddlContentGroup.Enabled = false;
            }
        }

        /// <summary>
        /// Clears the results and turns on all filter inputs, then applies the vendor and group
        /// rules again. txtContent is enabled last, so it stays enabled after those rules run.
        /// </summary>
        private void ResetControls() {
            rptCampaignList.DataSource = null;
            rptCampaignList.DataBind();

            pagerReport.Visible = false;
            pnlDownload.Visible = false;

            ddlContentGroup.Enabled = true;
            ddlContentType.Enabled = true;
            ResetVendorContentTypes();
            ResetContentGroups();

            txtContent.Enabled = true;
        }

        /// <summary>
        /// Runs both checks so that both error messages can appear at once. An enabled content type
        /// stands for content-id mode, so group mode (type disabled) needs no id. On failure, stale
        /// results are cleared.
        /// </summary>
        private bool Validated() {
            var validated = true;

            if (ddlCampaignType.SelectedValue == SelectedNone) {
                NotifyHelper.SetMessage("Please select the Campaign Type.", "error");
                validated = false;
            }

            if (ddlContentType.Enabled && String.IsNullOrEmpty(txtContent.Text)) {
                NotifyHelper.SetMessage("Please select the Content Id.", "error");
                validated = false;
            }

            if (!validated) {
                ResetControls();
            }

            return validated;
        }

        /// <summary>
        /// Loads one page of campaigns for the current filter mode and binds it to the repeater and
        /// pager. onLoad is true for a fresh search, which keeps PageIndex at 1; false copies the
        /// pager's page number. If neither txtContent nor ddlContentGroup is enabled, the
        /// collection stays empty. txtContent must hold an integer, because Convert.ToInt32 throws
        /// FormatException on other text.
        /// </summary>
        private void LoadCampaignData(bool onLoad) {
            if (!onLoad) {
                PageIndex = pagerReport.CurrentPageNumber;
            }

            var campaignCollection = new CampaignCollection();
            var campaignTypeId = Convert.ToInt32(ddlCampaignType.SelectedValue, CultureInfo.InvariantCulture);

            if (txtContent.Enabled) {
                var contentId = Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture);

                // Vendor mode: only a vendor id with Article or Product chosen uses the filtered
                // query, with the type name passed as text. Every other content-id case uses the
                // plain query.
                if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                    if (ddlVendorContent.SelectedValue == ContentType.Article.ToString()) {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex, ContentType.Article.ToString());
                    }
                    else if (ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex, ContentType.Product.ToString());
                    }
                }
                else {
                    campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex);
                }
            }
            else if (ddlContentGroup.Enabled) {
                var contentGroupId = Convert.ToInt32(ddlContentGroup.SelectedValue, CultureInfo.InvariantCulture);
                campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentGroupId(this.SiteId, campaignTypeId, contentGroupId, this.PageSize, this.PageIndex);
            }

            // If the requested page came back empty past page 1, the query steps back one page and
            // runs again. Example: the user was on page 3, the results now fill only 2 pages, and
            // page 2 is shown instead. Only one step back is tried.
            if ((campaignCollection == null || campaignCollection.Count == 0) && PageIndex > 1) {
                PageIndex -= 1;

                if (txtContent.Enabled) {
                    var contentId = Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture);

                    if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                        if (ddlVendorContent.SelectedValue == ContentType.Article.ToString()) {
                            campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex, ContentType.Article.ToString());
                        }
                        else if (ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                            campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex, ContentType.Product.ToString());
                        }
                    }
                    else {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, this.PageIndex);
                    }
                }
                else if (ddlContentGroup.Enabled) {
                    var contentGroupId = Convert.ToInt32(ddlContentGroup.SelectedValue, CultureInfo.InvariantCulture);
                    campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentGroupId(this.SiteId, campaignTypeId, contentGroupId, this.PageSize, this.PageIndex);
                }
            }

            // The pager's total comes from the collection's TotalCount, when the service supplies
            // one.
            if (campaignCollection.TotalCount.HasValue) {
                pagerReport.TotalRecords = campaignCollection.TotalCount.Value;
            }

            pagerReport.CreatePager();

            // Results show the pager and the download panel. No results clears the view through
            // ResetControls and sets the message afterwards, so the message is not cleared too.
            if (campaignCollection != null && campaignCollection.Count > 0) {
                pnlDownload.Visible = true;
                pagerReport.Visible = true;
                rptCampaignList.DataSource = campaignCollection;
                rptCampaignList.DataBind();
            }
            else {
                ResetControls();
                lblMessage.Text = "There are no content for the selected criteria.";
            }
        }

        /// <summary>
        /// Fills one repeater row. Each control lookup is checked for null, so a control missing
        /// from the template is skipped instead of failing.
        /// </summary>
        protected void rptCampaignList_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            var campaign = e.Item.DataItem as Campaign;

            if (campaign != null) {
                var lblId = e.Item.FindControl("lblId") as Label;

                if (lblId != null) {
                    lblId.Text = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }

                var lblName = e.Item.FindControl("lblName") as Label;

                if (lblName != null) {
                    lblName.Text = campaign.Name;
                }

                var lblDeployedDate = e.Item.FindControl("lblDeployedDate") as Label;

                if (lblDeployedDate != null) {
                    if (campaign.CampaignDeployedDate.HasValue) {
                        // The "g" format gives short date plus short time in the user's culture;
                        // campaigns never deployed show "Not Deployed".
                        lblDeployedDate.Text = campaign.CampaignDeployedDate.Value.ToString("g", CultureInfo.CurrentCulture);
                    }
                    else {
                        lblDeployedDate.Text = "Not Deployed";
                    }
                }

                var lbtnHtmlPreview = e.Item.FindControl("lbtnHtmlPreview") as LinkButton;

                if (lbtnHtmlPreview != null) {
                    // The campaign id goes into CommandArgument so that
                    // rptCampaignList_ItemCommand can tell which row was clicked.
                    lbtnHtmlPreview.CommandArgument = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }


                var ltlSummary = e.Item.FindControl("ltlSummary") as Literal;

                if (ltlSummary != null) {
                    // Runs service queries for every row it binds, through GetCampaignContentData.
                    ltlSummary.Text = GetCampaignContentData(campaign);
                }
            }
        }

        /// <summary>
        /// Handles only the "HtmlPreview" command. The id from CommandArgument must parse and load
        /// an existing campaign before the client preview script is registered. The "Preview" key
        /// limits it to once per request.
        /// </summary>
        protected void rptCampaignList_ItemCommand(object source, CommandEventArgs e) {
            var campaignId = 0;
            if (int.TryParse(e.CommandArgument.ToString(), out campaignId)) {
                var campaign = _bulkEmailService.GetCampaign(campaignId);

                if (campaign != null) {

                    if (e.CommandName == "HtmlPreview") {
                        if (!Page.ClientScript.IsStartupScriptRegistered("Preview")) {
                            var scriptMarkup =
                                "VP.CampaignReport.Preview('" + campaignId.ToString(CultureInfo.InvariantCulture) + "','cmpid','ettype','html');";

                            Page.ClientScript.RegisterStartupScript(typeof(string), "Preview", scriptMarkup, true);
                        }
                    }

                }
            }
        }

        protected void btnDownload_Click(object sender, EventArgs e) {
            this.CreateExcelFile();
        }

        /// <summary>
        /// Builds the Excel export and streams it to the browser. The format comes from the radio
        /// buttons, the file is saved under TemporaryFiles, and the title is derived from the
        /// filter. Both sheets are filled, and the file is downloaded only if saving succeeded.
        /// </summary>
        private void CreateExcelFile() {
            var validated = true;
            var integrityExportReport = false;
            var fileName = string.Empty;
            var excelFileExtension = string.Empty;
            var relativeFilePath = string.Empty;
            var temporaryFolderName = "TemporaryFiles";
            var direcotoryRelativePath = @"~/ModuleAdmin/BulkEmail";

            if (rdbXlsx.Checked) {
                excelFileExtension = ".xlsx";
            }
            else {
                excelFileExtension = ".xls";
            }

            var directoryPath = direcotoryRelativePath + "/" + temporaryFolderName;

            // Stops quietly, with the error already logged, when the folder cannot be created.
            validated = CreateTemporaryFolder(directoryPath);

            if (!validated) {
                return;
            }

            var contentTitle = string.Empty;


            // Looks up the chosen item's title for the file name. It stays empty when the item is
            // not found or the type is "-Select-".
            if (txtContent.Enabled) {
                var contentId = Convert.ToInt32(txtContent.Text.Trim(), CultureInfo.InvariantCulture);

                switch (ddlContentType.SelectedValue) {
                    case "Article":
                        contentTitle = GetContentName(ContentType.Article, contentId);
                        break;
                    case "Product":
                        contentTitle = GetContentName(ContentType.Product, contentId);
                        break;
                    case "Vendor":
                        contentTitle = GetContentName(ContentType.Vendor, contentId);
                        break;
                    case "Category":
                        contentTitle = GetContentName(ContentType.Category, contentId);
                        break;
                }
            }


            // Example: content type Vendor with title "Acme" and vendor content Article gives
            // "Campaign Details for the Vendor 'Acme' associated Articles". Group mode uses the
            // group's text. If neither applies, the name stays empty.
            if (txtContent.Enabled && !String.IsNullOrEmpty(txtContent.Text) && ddlContentType.SelectedValue != SelectedNone) {
                fileName = "Campaign Details for the " + ddlContentType.SelectedValue + " '" + contentTitle + "'";

                if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                    fileName += " associated " + ddlVendorContent.SelectedValue + "s";
                }
            }
            else if (ddlContentGroup.Enabled && ddlContentGroup.SelectedValue != SelectedNone) {
                fileName = "Campaign Details for the content group '" + ddlContentGroup.SelectedItem.Text + "'";
            }

            ExcelEngine excelEngine = null;
            IWorkbook workbook = null;

            try {
                excelEngine = new ExcelEngine();
                IApplication application = excelEngine.Excel;
                // Creates a workbook with two sheets: index 0 holds the summary and index 1 the
                // campaign list.
                workbook = application.Workbooks.Create(2);

                if (rdbXlsx.Checked) {
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else {
                    workbook.Version = ExcelVersion.Excel97to2003;
                }

                IWorksheet summarySheet = workbook.Worksheets[0];
                IWorksheet campaignList = workbook.Worksheets[1];

                var userName = AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName;

                // The readable title goes into the summary header before the extension is added
                // and characters are replaced.
                _excelUtility.RenderSummaryHeader(summarySheet, AdminContext.Current.Site.Name, DateTime.Now, userName, fileName);

                // Example: "Campaign Details for the Product 'Widget'" becomes
                // "Campaign_Details_for_the_Product_'Widget'.xlsx". Spaces, '?', ':' and any
                // character Path.GetInvalidFileNameChars lists become underscores, so the name can
                // be used as a path segment and in the header.
                fileName = fileName + excelFileExtension;
                fileName = fileName.Replace(' ','_');
                fileName = fileName.Replace('?','_');
                fileName = fileName.Replace(':', '_');

                foreach (var invalidChar in Path.GetInvalidFileNameChars()) {
                    fileName = fileName.Replace(invalidChar, '_');
                }

                relativeFilePath = directoryPath + "/" + fileName;

                // Fills the campaign list sheet and then writes the campaign count into the
                // summary sheet.
                RenderCampaignList(campaignList, summarySheet);

                workbook.SaveAs(Server.MapPath(relativeFilePath));

                // Set only after SaveAs returns, so the download below happens only for a file
                // that was written.
                integrityExportReport = true;
            }
            catch (ExcelWorkbookNotSavedException ex) {
                Log.Error(ex);
                NotifyHelper.SetMessage("Creation of excel report failed.", "error");
            }
            finally {
                //Dispose excel resouces.
                workbook.Close();
                excelEngine.Dispose();
            }

            if (integrityExportReport) {
                DownLoadExcelFile(relativeFilePath, fileName);
            }
        }

        /// <summary>
        /// Creates the export folder if it does not exist. The four caught exception types are
        /// logged by message and turned into a false result, and the export stops on false.
        /// </summary>
        private bool CreateTemporaryFolder(string directoryPath) {
            try {
                if (!Directory.Exists(Server.MapPath(directoryPath))) {
                    Directory.CreateDirectory(Server.MapPath(directoryPath));
                }
            }
            catch (IOException ioException) {
                Log.Error(ioException.Message);
                return false;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException) {
                Log.Error(unauthorizedAccessException.Message);
                return false;
            }
            catch (ArgumentException argExeption) {
                Log.Error(argExeption.Message);
                return false;
            }
            catch (NotSupportedException notSupportedException) {
                Log.Error(notSupportedException.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the saved file as an attachment with a generic binary content type. Response.End
        /// stops the request, so the page markup is not added after the file bytes.
        /// </summary>
        private void DownLoadExcelFile(string relativeFilePath, string fileName) {
            if (!string.IsNullOrEmpty(relativeFilePath) && !string.IsNullOrEmpty(fileName)) {
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                Response.WriteFile(Server.MapPath(relativeFilePath));
                Response.End();
            }
        }

        /// <summary>
        /// Writes every matching campaign to the sheet, not just the page on screen. It fetches
        /// page after page with the same filter rules as LoadCampaignData until an empty page comes
        /// back, then writes the summary count.
        /// </summary>
        private void RenderCampaignList(IWorksheet campaignList, IWorksheet summarySheet) {
            campaignList.Name = "Campaign Content Data";
            
            var campaignCount = 0;
            const int headerRow = 1;
            const int campaignTypeColumn = 1;
            const int campaignColumn = 2;
            const int dateColumn = 3;
            const int contentColumn = 4;

            // Row 1 holds four bold, grey headers with fixed column widths. Data starts at row 3,
            // so row 2 stays blank.
            campaignList.Range[headerRow, campaignTypeColumn].Value = "Campaign Type";
            campaignList.Range[headerRow, campaignColumn].Value = "Campaign";
            campaignList.Range[headerRow, dateColumn].Value = "Deployed Date";
            campaignList.Range[headerRow, contentColumn].Value = "Campaign Content";

            campaignList.Range[headerRow, campaignTypeColumn].ColumnWidth = 30;
            campaignList.Range[headerRow, campaignColumn].ColumnWidth = 50;
            campaignList.Range[headerRow, dateColumn].ColumnWidth = 30;
            campaignList.Range[headerRow, contentColumn].ColumnWidth = 80;

            campaignList.Range[headerRow, campaignTypeColumn].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            campaignList.Range[headerRow, campaignColumn].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            campaignList.Range[headerRow, dateColumn].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;
            campaignList.Range[headerRow, contentColumn].CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

            campaignList.Range[headerRow, campaignTypeColumn].CellStyle.Font.Bold = true;
            campaignList.Range[headerRow, campaignColumn].CellStyle.Font.Bold = true;
            campaignList.Range[headerRow, dateColumn].CellStyle.Font.Bold = true;
            campaignList.Range[headerRow, contentColumn].CellStyle.Font.Bold = true;
            
            var pageIndex = 1;
            var campaignCollection = new CampaignCollection();
            var campaignTypeId = Convert.ToInt32(ddlCampaignType.SelectedValue, CultureInfo.InvariantCulture);

            if (txtContent.Enabled) {
                var contentId = Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture);

                if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                    if (ddlVendorContent.SelectedValue == ContentType.Article.ToString()) {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, pageIndex, ContentType.Article.ToString());
                    }
                    else if (ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, pageIndex, ContentType.Product.ToString());
                    }
                }
                else {
                    campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, pageIndex);
                }
            }
            else if (ddlContentGroup.Enabled) {
                var contentGroupId = Convert.ToInt32(ddlContentGroup.SelectedValue, CultureInfo.InvariantCulture);
                campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentGroupId(this.SiteId, campaignTypeId, contentGroupId, this.PageSize, pageIndex);
            }

            var row = 3;
            // The campaign type name is written once, in the first data row of column 1, not on
            // every campaign.
            campaignList.Range[row, campaignTypeColumn].Value = ddlCampaignType.SelectedItem.Text;

            // Each pass writes the batch already fetched, then fetches page number `page` for the
            // next pass; the loop ends through the break when a fetched batch is empty. Example
            // with PageSize 20 and 45 campaigns: passes write 20, 20 and 5 rows, and fetching page
            // 4 returns nothing.
            for (var page = pageIndex + 1;
                page > 0;
                page++) {

                foreach (var campaign in campaignCollection) {
                    // Name and date go on the campaign's first row. The content blocks start on
                    // that same row in column 4 and grow downward.
                    campaignList.Range[row, campaignColumn].Value = campaign.Name;

                    if (campaign.CampaignDeployedDate.HasValue) {
                        campaignList.Range[row, dateColumn].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
                        campaignList.Range[row, dateColumn].Value = campaign.CampaignDeployedDate.Value.ToString("g", DateTimeFormatInfo.CurrentInfo);
                    }
                    else {
                        campaignList.Range[row, dateColumn].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
                        campaignList.Range[row, dateColumn].Value = "Not Deployed";
                    }

                    // When the vendor filter is Product, the product block comes first, so the
                    // filtered type heads each campaign, the same order as the on-screen summary.
                    if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                        row = RenderOtherContent(campaignList, ContentType.Product, row, contentColumn, campaign.Id);
                        row = RenderOtherContent(campaignList, ContentType.Article, row, contentColumn, campaign.Id);
                    }
                    else {
                        row = RenderOtherContent(campaignList, ContentType.Article, row, contentColumn, campaign.Id);
                        row = RenderOtherContent(campaignList, ContentType.Product, row, contentColumn, campaign.Id);
                    }
                    // Each RenderOtherContent call returns the next free row, so the blocks stack
                    // without overlapping.
                    row = RenderOtherContent(campaignList, ContentType.Vendor, row, contentColumn, campaign.Id);
                    row = RenderOtherContent(campaignList, ContentType.Category, row, contentColumn, campaign.Id);

                    // Leaves one blank row between campaigns.
                    row++;
                    campaignCount++;
                }

                campaignTypeId = Convert.ToInt32(ddlCampaignType.SelectedValue, CultureInfo.InvariantCulture);

                if (txtContent.Enabled) {
                    var contentId = Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture);

                    if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                        if (ddlVendorContent.SelectedValue == ContentType.Article.ToString()) {
                            campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, page, ContentType.Article.ToString());
                        }
                        else if (ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                            campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeFilteredContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, page, ContentType.Product.ToString());
                        }
                    }
                    else {
                        campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentId(this.SiteId, campaignTypeId, contentId, this.PageSize, page);
                    }
                }
                else if (ddlContentGroup.Enabled) {
                    var contentGroupId = Convert.ToInt32(ddlContentGroup.SelectedValue, CultureInfo.InvariantCulture);
                    campaignCollection = _bulkEmailService.GetCampaignsBySiteIdCampaignTypeContentGroupId(this.SiteId, campaignTypeId, contentGroupId, this.PageSize, page);
                }

                // An empty batch means all pages have been written.
                if (campaignCollection.Count == 0) {
                    break;
                }
            }

            RenderSummaryData(summarySheet, campaignCount);
        }

        /// <summary>
        /// Writes the campaign type and the campaign count into fixed cells B14 and B15 of the
        /// summary sheet.
        /// </summary>
        private void RenderSummaryData(IWorksheet workSheet, int campaignCount) {
            workSheet.Range["B14"].Value = "Campaign type - " + ddlCampaignType.SelectedItem.Text;
            workSheet.Range["B15"].Value = "Number of Campaigns - " + campaignCount;
        }

        /// <summary>
        /// Returns the title or name of the item with this id, or an empty string when it is not
        /// found. Vendors are looked up through the product service.
        /// </summary>
        private string GetContentName(ContentType contentType, int contentId) {
            var contentName = string.Empty;

            switch (contentType) {
                case ContentType.Article:
                    var article = _articleService.GetArticle(contentId);

                    if (article != null) {
                        contentName = article.Title;
                    }

                    break;
                case ContentType.Product:
                    var product = _productService.GetProduct(contentId);

                    if (product != null) {
                        contentName = product.Name;
                    }

                    break;
                case ContentType.Vendor:
                    var vendor = _productService.GetVendor(contentId);

                    if (vendor != null) {
                        contentName = vendor.Name;
                    }

                    break;
                case ContentType.Category:
                    var category = _categoryService.GetById(contentId);

                    if (category != null) {
                        contentName = category.Name;
                    }

                    break;
            }

            return contentName;
        }

        /// <summary>
        /// Writes one content type's block for a campaign, starting at row `counter`, and returns
        /// the row after the last one written. Example: two vendor-linked products and one other
        /// product fill a heading and two names, then a heading and one name, and the call returns
        /// counter + 5.
        /// </summary>
        private int RenderOtherContent(IWorksheet sheet, ContentType contentType, int counter, int contentColumn, int campaignId) {
            var contentDataCollection = new CampaignContentDataCollection();
            var vendorContentDataCollection = new CampaignContentDataCollection();

            if (txtContent.Enabled) {
                // In content-id mode the service is asked for this campaign's content of the given
                // type, related to the chosen id.
                contentDataCollection = _bulkEmailService.GetCampaignContentDataByCampaignIdContentIdContentType(campaignId, Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture), contentType);

                if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                    if (contentType == ContentType.Article || contentType == ContentType.Product) {
                        // Vendor-linked articles or products are moved into their own list. They
                        // are the same objects taken from contentDataCollection, so removing them
                        // leaves each item listed once, either under "Vendor Associated" or under
                        // "Other".
                        vendorContentDataCollection = GetVendorContentCollection(contentDataCollection);

                        foreach (var data in vendorContentDataCollection) {
                            contentDataCollection.Remove(data);
                        }
                    }
                }
            }
            else if (ddlContentGroup.Enabled) {
                // In group mode, 0 is passed as the content id.
                contentDataCollection = _bulkEmailService.GetCampaignContentDataByCampaignIdContentIdContentType(campaignId, 0, contentType);
            }

            if (vendorContentDataCollection.Count > 0) {
                sheet.Range[counter, contentColumn].CellStyle.Font.Bold = true;
                // The enum name is used in the label, for example "Vendor Associated Products".
                sheet.Range[counter, contentColumn].Value = "Vendor Associated " + contentType + "s";
                counter++;

                foreach (var data in vendorContentDataCollection) {
                    if (contentType == ContentType.Article || contentType == ContentType.Product) {
                        sheet.Range[counter, contentColumn].Value = GetContentName(contentType, data.ContentId);
                        counter++;
                    }
                }
            }

            if (contentDataCollection.Count > 0) {
                sheet.Range[counter, contentColumn].CellStyle.Font.Bold = true;

                // Category gets its own label, because adding "s" to the enum name would not give
                // "Categories".
                if (contentType == ContentType.Category) {
                    sheet.Range[counter, contentColumn].Value = "Other Categories";
                }
                else {
                    sheet.Range[counter, contentColumn].Value = "Other " + contentType + "s";
                }
                counter++;

                foreach (var data in contentDataCollection) {
                    sheet.Range[counter, contentColumn].Value = GetContentName(contentType, data.ContentId);
                    counter++;
                }
            }

            return counter;
        }

        /// <summary>
        /// Builds the HTML for a row's summary literal. The content types come in the same order as
        /// the Excel export, with Product first when the vendor filter is Product.
        /// </summary>
        private string GetCampaignContentData(Campaign campaign) {
            var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            var writer = new HtmlTextWriter(stringWriter);

            if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                writer = GetContentSummary(campaign.Id, writer, ContentType.Product);
                writer = GetContentSummary(campaign.Id, writer, ContentType.Article);
            }
            else {
                writer = GetContentSummary(campaign.Id, writer, ContentType.Article);
                writer = GetContentSummary(campaign.Id, writer, ContentType.Product);
            }

            writer = GetContentSummary(campaign.Id, writer, ContentType.Vendor);
            writer = GetContentSummary(campaign.Id, writer, ContentType.Category);

            return stringWriter.ToString();
        }

        /// <summary>
        /// Appends one content type's summary to the writer and returns the same writer. Each
        /// non-empty list becomes a div holding a bold span heading and a ul of names, and names
        /// are HTML-encoded.
        /// </summary>
        private HtmlTextWriter GetContentSummary(int campaignId, HtmlTextWriter writer, ContentType contentType) {
            var contentDataCollection = new CampaignContentDataCollection();
            var vendorContentDataCollection = new CampaignContentDataCollection();

            if (txtContent.Enabled) {
                contentDataCollection = _bulkEmailService.GetCampaignContentDataByCampaignIdContentIdContentType(campaignId, Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture), contentType);

                if (ddlVendorContent.Enabled && ddlVendorContent.SelectedValue != SelectedNone) {
                    if (contentType == ContentType.Article || contentType == ContentType.Product) {
                        vendorContentDataCollection = GetVendorContentCollection(contentDataCollection);

                        foreach (var data in vendorContentDataCollection) {
                            contentDataCollection.Remove(data);
                        }
                    }
                }
            }
            else if (ddlContentGroup.Enabled) {
                contentDataCollection = _bulkEmailService.GetCampaignContentDataByCampaignIdContentIdContentType(campaignId, 0, contentType);
            }

            if (vendorContentDataCollection.Count > 0) {
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                // AddAttribute applies to the next begin tag, so the bold_text class lands on the
                // span, not the div.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                if (contentType == ContentType.Article) {
                    writer.WriteEncodedText("Vendor Associated Articles:");
                }
                else if (contentType == ContentType.Product) {
                    writer.WriteEncodedText("Vendor Associated Products:");
                }
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Ul);

                foreach (var data in vendorContentDataCollection) {
                    if (contentType == ContentType.Article || contentType == ContentType.Product) {
                        writer.RenderBeginTag(HtmlTextWriterTag.Li);
                        writer.WriteEncodedText(GetContentName(contentType, data.ContentId));
                        writer.RenderEndTag();
                    }
                }
                // These two end tags close the ul and then the div.
                writer.RenderEndTag();
                writer.RenderEndTag();
            }

            
            if (contentDataCollection.Count > 0) {
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                if (contentType == ContentType.Category) {
                    writer.WriteEncodedText("Other Categories:");
                }
                else {
                    writer.WriteEncodedText("Other " + contentType + "s:");
                }
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Ul);
                foreach (var data in contentDataCollection) {
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);
                    writer.WriteEncodedText(GetContentName(contentType, data.ContentId));
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
                writer.RenderEndTag();
            }

            return writer;
        }

        /// <summary>
        /// Stores the clicked page number, then reloads with onLoad false so LoadCampaignData reads
        /// the page from the pager.
        /// </summary>
        protected void pagerReport_PageIndexClick() {
            PageIndex = pagerReport.CurrentPageNumber;
            LoadCampaignData(false);
        }

        /// <summary>
        /// Keeps only the campaign content items that belong to the vendor whose id is in
        /// txtContent. Example: vendor products 10 and 11 with campaign content ids 10 and 12
        /// return only the item with id 10. If neither Article nor Product is selected, the result
        /// is empty.
        /// </summary>
        private CampaignContentDataCollection GetVendorContentCollection(CampaignContentDataCollection contentData) {
            var vendorId = Convert.ToInt32(txtContent.Text, CultureInfo.InvariantCulture);
            var filteredContentDataCollection = new CampaignContentDataCollection();
            
            if (ddlVendorContent.SelectedValue == ContentType.Product.ToString()) {
                // Products are matched on their Id against each item's ContentId. The search is
                // linear, so the cost grows with vendor products times campaign items.
                var productCollection = _productService.GetProductsByVendorId(vendorId);

                foreach (var campaignContent in contentData) {
                    var product = productCollection.FirstOrDefault(c => c.Id == campaignContent.ContentId);

                    if (product != null) {
                        filteredContentDataCollection.Add(campaignContent);
                    }
                }
            }
            else if(ddlVendorContent.SelectedValue == ContentType.Article.ToString()) {
                // Articles are matched through the site's article-to-vendor content links for this
                // vendor, comparing the link's ContentId with each campaign item's ContentId.
                var contentCollection = _contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Vendor, vendorId, SiteId);

                foreach (var campaignContent in contentData) {
                    var content = contentCollection.FirstOrDefault(c => c.ContentId == campaignContent.ContentId);

                    if (content != null) {
                        filteredContentDataCollection.Add(campaignContent);
                    }
                }
            }

            return filteredContentDataCollection;
        }
    }
}
