/*
 * Shows a site's vendors in a paged, sortable admin grid and lets the user download or upload a
 * vendor's products as Excel. The grid can be filtered by vendor name or id, by vendor type, and
 * by the assigned sales person or media coordinator. OnLoad rebuilds the grid on every request
 * through LoadVendorData. That method reads the sort state kept in ViewState and the current
 * filter controls, asks ProductService for one page of vendors, and passes the total count to the
 * pager. Downloads either stream a generated file straight into the response or, above a
 * configured product count, queue the request so the file is built offline and its path is
 * emailed. Uploads save the posted workbook, check the first sheet's header row against the
 * mandatory fields, then save a background task and queue its id for staging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

using Syncfusion.XlsIO;
using EvlaRix.Helpers;
using VP.Rapid.Domain.Tasks;
using VP.Rapid.Application.Tasks;
using StructureMap;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorList : PageBase
    {
        /// <summary>
        /// ViewState keys for the sort column and sort order. The two order values "asc" and "desc"
        /// are what NextSortOrder alternates between.
        /// </summary>
        private const string SortByKey = "SortBy";
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        /// <summary>
        /// Report keys passed as RequestedReport when a product report is requested from the
        /// upload/download panel.
        /// </summary>
        private const string AllProductsReportKey = "AllProducts";
        private const string LiveProductsReportKey = "LiveProducts";
        /// <summary>
        /// Role names used in two places: to fill the two filter drop-downs and to look up each
        /// row's assigned users during row binding.
        /// </summary>
        private const string MediaCoordinatorUserRoleName = "Media Coordinator";
        private const string SalesPersonUserRoleName = "Sales Person";

        /// <summary>
        /// Positional indexes into gvVendors.Columns that SetPerrmittedActions hides. If the grid's
        /// columns are reordered, the wrong column would be hidden.
        /// </summary>
        private const int VendorEditColumn = 11;
        private const int ProductEditColumn = 8;
        private const int CategoryEditColumn = 9;
        /// <summary>
        /// One service instance per page object, shared by every handler that runs during the
        /// request.
        /// </summary>
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private readonly UserService _userService = ServiceFactory.CreateService<UserService>();
        private readonly ContactService _contactService = ServiceFactory.CreateService<ContactService>();
        /// <summary>
        /// Overwritten by whichever report button is clicked, just before it is passed to
        /// CreateExcelReportFile.
        /// </summary>
        private string _userRequestedReport = "RequestedReport";

        /// <summary>
        /// Reads the stored order without changing it. Returns an empty string when no order has
        /// been stored yet.
        /// </summary>
        private string CurrentSortOrder => ViewState[SortByKey] == null
            ? string.Empty
            : (string)ViewState[SortByKey];

        /// <summary>
        /// The column the user last sorted by. It survives postbacks in ViewState, and
        /// btnAllVendors_Click clears it.
        /// </summary>
        private string CurrentSortExpression
        {
            get => ViewState[SortExpressionKey] == null
                ? string.Empty
                : (string)ViewState[SortExpressionKey];
            set => ViewState[SortExpressionKey] = value;
        }

        /// <summary>
        /// Each read of this property changes state. It flips the stored order, writes the new
        /// value back to ViewState and returns it. The first read stores and returns "desc", and
        /// later reads alternate asc, desc, asc.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }

                var sortOrder = (string)ViewState[SortByKey];

                if (sortOrder == AscendingSortOrderKey)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }

                if (sortOrder == DescendingSortOrderKey)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }

                // Any stored value other than the two keys returns "asc" but leaves ViewState
                // unchanged.
                return AscendingSortOrderKey;
            }
        }

        protected override AdminSubsystem Subsystem => AdminSubsystem.Vendors;

        protected override AdminOperation Operation => AdminOperation.Search;

        /// <summary>
        /// Load runs before postback event handlers. So on a search, sort or filter postback the
        /// grid is bound here first, and then the handler binds it again with the new state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Clears any error text left over from the previous request.
            lblError.Text = string.Empty;
            Title = "Vendor List";

            // The page size must be set before LoadVendorData reads the pager's starting and
            // ending row numbers.
            Pager1.RecordsPerPage = Configuration.GetVendorListingPageSize(); ;
            // Event subscriptions do not survive postbacks, so the pager callback is attached
            // again on every request.
            Pager1.PageIndexClickEvent += pageIndex_Click;

            //Register for page load only.
            if (!IsPostBack)
            {
                LoadFilterType();
                // The vendor list starts out visible and the upload/download panel hidden.
                DisplayUploadDownloadPanel(false);

                // The drop-downs are filled before the first LoadVendorData call. If the logged-in
                // user holds one of these roles, their id is preselected, so the first grid shows
                // only vendors assigned to them.
                PopulatAdminUsersDropDownData(ddlSalesPerson, SalesPersonUserRoleName);
                PopulatAdminUsersDropDownData(ddlMediaCoordinator, MediaCoordinatorUserRoleName);
            }

            LoadVendorData(false);
            RegisterClientScriptForUploadProduct();
            SetPerrmittedActions();
        }

        /// <summary>
        /// Pager callback. It reloads the grid so the pager's row range for the clicked page is
        /// used.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadVendorData(false);
        }

        /// <summary>
        /// Adds a browser-side check that cancels the upload postback when no file is chosen. The
        /// script embeds the file input's ClientID, and the server still checks HasFile.
        /// </summary>
        private void RegisterClientScriptForUploadProduct()
        {
            var clientScript = @"<script language='JavaScript'>function ValidateUpload(){if(document.getElementById('" + fuProductExcel.ClientID + @"').value == ''){alert('Browse a file to upload.'); return false;}else{return true;}}</script>";
            ClientScript.RegisterClientScriptBlock(Page.GetType(), "validationFunctions", clientScript);
            btnUploadExcel.Attributes.Add("onclick", "return ValidateUpload()");
        }

        /// <summary>
        /// Each permission is checked on its own. Lacking vendor edit, vendor create, category edit
        /// or product edit hides only the matching column or buttons.
        /// </summary>
        private void SetPerrmittedActions()
        {
            if (!AdminContext.IsAuthorized(AdminSubsystem.Vendors, AdminOperation.Edit))
            {
                gvVendors.Columns[VendorEditColumn].Visible = false;
            }
            if (!AdminContext.IsAuthorized(AdminSubsystem.Vendors, AdminOperation.Create))
            {
                btnAddNew.Visible = false;
                divBtnAddVendor.Visible = false;
            }
            if (!AdminContext.IsAuthorized(AdminSubsystem.CategoryManagement, AdminOperation.Edit))
            {
                gvVendors.Columns[CategoryEditColumn].Visible = false;
            }
            if (!AdminContext.IsAuthorized(AdminSubsystem.ProductManagement, AdminOperation.Edit))
            {
                gvVendors.Columns[ProductEditColumn].Visible = false;
            }
        }

        /// <summary>
        /// Builds the query from sort state, pager range and filters, then binds one page of
        /// results and sets the pager total. isSorting is true only from gvVendors_Sorting, where
        /// it advances the sort order.
        /// </summary>
        private void LoadVendorData(bool isSorting)
        {
            var sortColumn = string.Empty;
            var sortOrder = string.Empty;

            // When no order is stored yet, evaluating this condition reads NextSortOrder, which
            // already stores "desc". Trace of a first column click: the condition stores "desc",
            // then the isSorting branch flips it to "asc". So the first sort is ascending. After
            // that, CurrentSortOrder is non-empty and short-circuits the check, so each later
            // click flips the order exactly once.
            if (!string.IsNullOrEmpty(CurrentSortExpression) && (!string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder)))
            {
                sortColumn = CurrentSortExpression;
                if (isSorting)
                    sortOrder = NextSortOrder;
                else
                    sortOrder = CurrentSortOrder;
            }

            // StartIndex and EndIndex come from the pager, so the service returns only the current
            // page. TotalCount in the result covers all matches.
            var criteria = new VendorListQueryParameter
            {
                SiteId = SiteId,
                AdminUserIds = GetAdminUserIds(),
                StartIndex = Pager1.StartingRowNumber,
                EndIndex = Pager1.EndingRowNumber,
                SortColumn = sortColumn,
                SortOrder = sortOrder,
                RetrieveLiveProductTotal = true
            };

            var vendorId = 0;
            // A parseable vendor id takes priority and the name box is ignored. Non-numeric id
            // text falls through to a name search here, even though btnSearchVendors_Click later
            // rejects it.
            if (!string.IsNullOrEmpty(txtSearchVendorId.Text) && int.TryParse(txtSearchVendorId.Text, out vendorId))
            {
                criteria.VendorId = vendorId;
            }
            else
            {
                // Keeps only the text before the first '(' and trims it. For example, "Acme
                // (ACM)", the same shape row binding shows, searches for "Acme".
                criteria.VendorName = txtSearchVendors.Text.Contains('(') ? txtSearchVendors.Text.Split('(')[0].Trim() : txtSearchVendors.Text.Trim();
            }

            // Values match those added by LoadFilterType. Any other value leaves VendorType at
            // whatever the criteria object defaults to.
            switch (ddlFilterBy.SelectedValue)
            {
                case "All":
                    criteria.VendorType = VendorType.None;
                    break;
                case "Parent":
                    criteria.VendorType = VendorType.Parent;
                    break;
                case "Child":
                    criteria.VendorType = VendorType.Child;
                    break;
            }

            var results = _productService.GetVendors(criteria);

            gvVendors.DataSource = results;
            gvVendors.DataBind();

            // TotalCount is narrowed to int for the pager. CreatePager then rebuilds the page
            // links from the new total.
            Pager1.TotalRecords = (int)results.TotalCount;
            Pager1.CreatePager();
        }

        /// <summary>
        /// Builds a comma-separated id list from the two role filters, skipping the "-1" All item.
        /// Examples: coordinator 12 and sales person 7 give "12,7"; both 12 gives "12"; only sales
        /// person 7 gives "7"; neither gives an empty string.
        /// </summary>
        private string GetAdminUserIds()
        {
            var adminUserIds = string.Empty;

            if (ddlMediaCoordinator.SelectedValue != "-1")
            {
                adminUserIds = ddlMediaCoordinator.SelectedValue;
            }

            if (ddlSalesPerson.SelectedValue != "-1")
            {
                if (!string.IsNullOrEmpty(adminUserIds) && adminUserIds != ddlSalesPerson.SelectedValue)
                {
                    adminUserIds = $"{adminUserIds},{ddlSalesPerson.SelectedValue}";
                }
                else
                {
                    adminUserIds = ddlSalesPerson.SelectedValue;
                }
            }

            return adminUserIds;
        }

        /// <summary>
        /// The item values are the exact strings matched by the switch in LoadVendorData.
        /// </summary>
        private void LoadFilterType()
        {
            ddlFilterBy.Items.Add(new ListItem("Select All", "All"));
            ddlFilterBy.Items.Add(new ListItem("Parent Vendors", "Parent"));
            ddlFilterBy.Items.Add(new ListItem("Child Vendors", "Child"));
        }

        /// <summary>
        /// A Download command stores the row's vendor id in the hidden input, so later postbacks
        /// from the panel's download buttons know which vendor to use. It then swaps to the panel.
        /// </summary>
        protected void gvVendors_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName.Equals("Download"))
            {
                hdnExcelVendorId.Value = e.CommandArgument.ToString();

                DisplayUploadDownloadPanel(true);
            }
        }

        /// <summary>
        /// Header and footer rows have no Vendor data item and are skipped. Each data row makes
        /// further service calls: one for the parent vendor, two association lookups, and two
        /// GetUser calls per associated user. The cost of a page therefore grows with its rows and
        /// their assignments.
        /// </summary>
        protected void gvVendors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var vendor = e.Row.DataItem as Vendor;

            if (vendor != null)
            {
                var label = e.Row.FindControl("lblRank") as Label;
                // The stored rank number is cast to Rank and turned into a site-specific display
                // name.
                label.Text = EnumHelper.GetRankDisplayName((Rank)vendor.Rank, SiteId);

                var vendorLabel = e.Row.FindControl("lblVendorName") as Label;
                if (!string.IsNullOrEmpty(vendor.InternalName))
                {
                    // Shown as "Name (InternalName)" when an internal name exists. This is the
                    // form whose bracketed part LoadVendorData strips from a name search.
                    vendorLabel.Text = $"{vendor.Name} ({vendor.InternalName})";
                }
                else
                {
                    vendorLabel.Text = vendor.Name;
                }       
                var parentVendorLabel = e.Row.FindControl("lblParentVendor") as Label;
                var parentVendorId = vendor.ParentVendorId;
                if (parentVendorId.HasValue)
                {
                    // Fetches the parent to show its name. For example, "Acme (ACM) (42)" with an
                    // internal name, or "Acme (42)" without one.
                    var parentVendor = _productService.GetVendor(parentVendorId.Value);
                    if (!string.IsNullOrEmpty(parentVendor.InternalName))
                    {
                        parentVendorLabel.Text = $"{parentVendor.Name} ({parentVendor.InternalName}) ({parentVendorId})";
                    }
                    else
                    {
                        parentVendorLabel.Text = $"{parentVendor.Name} ({parentVendorId})";
                    }
                }
                else
                {
                    parentVendorLabel.Text ="-";
                }

                var salesPersonLabel = e.Row.FindControl("lblSalesPerson") as Label;
                // Each sales person associated with this vendor is appended to the label.
                var salespersonUserAssociations = _userService.GetAdminUserVendorAssociationsByVendorIdRole(vendor.Id, SalesPersonUserRoleName);
                if (salespersonUserAssociations.Count > 0)
                {
                    foreach (var salesperson in salespersonUserAssociations)
                    {
                        // Full name is first and last name joined by a space. GetUser is called
                        // once for each part.
                        var salesUserName = _userService.GetUser(salesperson.UserId).FirstName + " " +
                                            _userService.GetUser(salesperson.UserId).LastName;

                        // Names are joined with " / ", for example "A B / C D".
                        if (!string.IsNullOrEmpty(salesPersonLabel.Text))
                        {
                            salesPersonLabel.Text = salesPersonLabel.Text + " / " + salesUserName;
                        }
                        else
                        {
                            salesPersonLabel.Text = salesUserName;
                        }
                    }
                }
                else
                {
                    // " - " marks a vendor with no sales person assigned.
                    salesPersonLabel.Text = " - ";
                }

                var mediaCordLabel = e.Row.FindControl("lblMediaCoordinator") as Label;
                // Same joining rule as the sales person label, applied to media coordinators.
                var mediaCorAssociations = _userService.GetAdminUserVendorAssociationsByVendorIdRole(vendor.Id, MediaCoordinatorUserRoleName);
                if (mediaCorAssociations.Count > 0)
                {
                    foreach (var cordinator in mediaCorAssociations)
                    {
                        var mediaUserName = _userService.GetUser(cordinator.UserId).FirstName + " " + _userService.GetUser(cordinator.UserId).LastName;

                        if (!string.IsNullOrEmpty(mediaCordLabel.Text))
                        {
                            mediaCordLabel.Text = mediaCordLabel.Text + " / " + mediaUserName;
                        }
                        else
                        {
                            mediaCordLabel.Text = mediaUserName;
                        }
                    }
                }
                else
                {
                    // " - " marks a vendor with no media coordinator.
                    mediaCordLabel.Text = " - ";
                }

                // Only the edit, category button, lead form and action list controls are
                // null-checked. The other links and the image are assumed present in every data
                // row.
                var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    lnkEdit.NavigateUrl = Navigation.GetVendorTabPageUrl(vendor.Id);
                }

                var lnkBulkUpdate = e.Row.FindControl("lnkBulkUpdate") as HyperLink;
                lnkBulkUpdate.NavigateUrl =  Navigation.GetSponsoredProductBulkUpdatePageUrl(vendor.Id);
                lnkBulkUpdate.ToolTip = "Bulk Update";
                
                var lnkCategory = e.Row.FindControl("lbtnCategory") as LinkButton;
                if (lnkCategory != null)
                {
                    // Client-side code writes this row's vendor id into hdnVendorId just before
                    // the LinkButton posts back. $get is the ASP.NET AJAX element lookup.
                    var postback = "$get('" + hdnVendorId.ClientID + "').value = '" + vendor.Id + "';";
                    lnkCategory.Attributes.Add("onclick", postback);
                }

                var lnkVendorLeads = e.Row.FindControl("lnkVendorLeads") as HyperLink;
                var leadManagementLink = Navigation.GetLeadManagementPageUrl(vendor.Id);
                lnkVendorLeads.NavigateUrl = leadManagementLink;

                var lnkVendorProducts = e.Row.FindControl("lnkVendorProducts") as HyperLink;
                var vendorProductsLink = Navigation.GetProductsListPageUrl(0, vendor.Id, 0, 0);
                lnkVendorProducts.NavigateUrl = vendorProductsLink;

                var lnkAnalytics = e.Row.FindControl("lnkAnalytics") as HyperLink;
                var vendorAnalyticsLink = Navigation.GetVendorAnalyticsLandingPageUrl(vendor.Id);
                lnkAnalytics.NavigateUrl = vendorAnalyticsLink;
                // Tooltip for the row icon that opens the upload/download panel through the
                // Download command.
                var imgUpDwnLoad = (Image) e.Row.FindControl("imgUploadDownload");
                imgUpDwnLoad.ToolTip = "Download/Upload products in excel file";
                var lnkCategory1 = e.Row.FindControl("lnkCategory") as HyperLink;
                
                lnkCategory1.NavigateUrl = Navigation.GetVendorCategoryAssociationPageUrl(vendor.Id);
                var lnkLeadForm = e.Row.FindControl("lnkLeadForm") as HyperLink;
                if (lnkLeadForm != null)
                {
                    lnkLeadForm.NavigateUrl = Navigation.GetLeadTypePageUrl(ContentType.Vendor, vendor.Id);
                }

                var lnkActionList = e.Row.FindControl("lnkActionList") as HyperLink;
                if (lnkActionList != null)
                {
                    // The action list opens as a popup whose URL carries the content type and
                    // vendor id.
                    SetActionListPopupUrl(lnkActionList, vendor.Id);
                    lnkActionList.ToolTip = "Set Actions at Vendor Level";
                }
            }
        }

        /// <summary>
        /// The expression is stored before loading so LoadVendorData sees it. Passing true advances
        /// the sort order.
        /// </summary>
        protected void gvVendors_Sorting(object sender, GridViewSortEventArgs e)
        {
            CurrentSortExpression = e.SortExpression;
            LoadVendorData(true);
        }

        /// <summary>
        /// Swaps between the vendor list and the upload/download panel and sets the matching
        /// header. Every time the panel is shown, the format choice is reset to xlsx.
        /// </summary>
        private void DisplayUploadDownloadPanel(bool visible)
        {
            if (visible)
            {
                pnlVendorList.Visible = false;
                pnlProduct.Visible = true;
                lblHeader.Text = "Download/Upload product list";

                var vendorId = 0;
                // When the hidden vendor id is empty or not numeric, the live-products button
                // keeps its previous visibility.
                if (!string.IsNullOrEmpty(hdnExcelVendorId.Value) && int.TryParse(hdnExcelVendorId.Value, out vendorId))
                {
                    var vendor = _productService.GetVendor(vendorId);
                    // Only a vendor found with Enabled false hides the live-products report. A
                    // missing vendor leaves the button shown.
                    if (vendor != null && vendor.Enabled == false)
                    {
                        btnDownloadExcelReportAllLiveProducts.Visible = false;
                    }
                    else
                    {
                        // Live products
                        btnDownloadExcelReportAllLiveProducts.Visible = true;
                    }
                }

                rdbXls.Checked = false;
                rdbXlsx.Checked = true;
            }
            else
            {
                pnlVendorList.Visible = true;
                pnlProduct.Visible = false;
                lblHeader.Text = "List of Vendors";
            }
        }

        /// <summary>
        /// This event is responsible to stream the product information in excel. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDownloadExcel_Click(object sender, EventArgs e)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text. An empty value leaves 0,
            // which skips the download.
            var vendorId = 0;
            if (!string.IsNullOrEmpty(hdnExcelVendorId.Value))
                vendorId = Convert.ToInt32(hdnExcelVendorId.Value, CultureInfo.InvariantCulture);

            if (vendorId != 0)
                CreateExcelFile(vendorId);
        }

        /// <summary>
        /// This function is used to create an excel file to be downloaded.
        /// </summary>
        /// <param name="vendorId">
        /// The vendor Id, for whom the product file need to download.
        /// </param>
        private void CreateExcelFile(int vendorId)
        {
            // Defaults are live products and the xls format. A non-numeric status selection keeps
            // the live-products default.
            var productStatus = ProductStatus.LiveProducts;
            var intValue = 0;
            var excelFormat = ExcelFormat.XlsFormat;
            if (rdbXlsx.Checked)
                excelFormat = ExcelFormat.XlsxFormat;

            // The selected radio value is taken as the ProductStatus number.
            if (int.TryParse(productStatusGroup.SelectedValue, out intValue))
            {
                productStatus = (ProductStatus)intValue;
            }

            try
            {
                var selectedVendor = _productService.GetVendor(vendorId);
               
                // This count decides between building the template now and queuing it.
                var productCount = _productService.GetProductCountByVendorId(selectedVendor.Id, productStatus);
                var templateDownloadInformation = new ExcelDownloadInformation
                {
                    ExcelFormat = excelFormat,
                    SiteId = SiteId,
                    ContentId = vendorId,
                    UserId = AdminContext.Current.LoggedUser.Id,
                    ContentType = ContentType.Vendor,
                    IsProductTemplate = true,
                    ProductStatus = productStatus,
                    IsSimplified = downloadSimplified.Checked
                };
                // Strictly below the limit builds the file in this request. Reaching the limit
                // queues it instead. With a limit of 500, a vendor with 499 products downloads
                // directly and one with 500 is queued, whereas CreateExcelReportFile would still
                // build 500 directly.
                if (productCount < Configuration.GetExcelReportGenarateProductLimit)
                {
                    var templateFilePath = _productService.CreateProductExcelForVendor(templateDownloadInformation);

                    var fileName = Path.GetFileName(templateFilePath);
                    // Response.End inside this call stops the request, so no message is shown on a
                    // direct download.
                    DownLoadProductExcelFile(templateFilePath, fileName);
                }
                else
                {
                    // Only the first email entry is checked. If it is missing or blank, nothing is
                    // queued and an error is shown.
                    var contactService = ServiceFactory.CreateService<ContactService>();
                    var userContactInfo = contactService.GetContactInformation(ContactEntityType.AdminUser,
                             AdminContext.Current.LoggedUser.Id);

                    //Make Offline Call, Send email to user when offline process completed. 
                    if (userContactInfo.Emails.Count > 0 && !string.IsNullOrEmpty(userContactInfo.Emails[0].Email.EmailAddress))
                    {
                        var messagingService = ServiceFactory.CreateService<MessagingService>();
                        messagingService.QueueExcelDownloadInformation(templateDownloadInformation);
                        NotifyHelper.SetMessage("Exceed the maximum limit [" + Configuration.GetExcelReportGenarateProductLimit.ToString() + "] products. Template will be created offline and path will be emailed to " + userContactInfo.Emails[0].Email.EmailAddress + ".", "info");
                    }
                    else
                        NotifyHelper.SetMessage("User profile do not have a email address assign.", "error");
                }
            }
            catch (VerticalPlatform.Messaging.MessagingException ex)
            {
                // The shown and logged text comes from the inner exception. Exceptions other than
                // these two types propagate to the page.
                var message = "Failed to send the request information to template download queue error : " + ex.InnerException.Message;
                Log.Error(message);
                NotifyHelper.SetMessage(message, "error");
            }
            catch (VerticalPlatformException ex)
            {
                Log.Error(ex);
                NotifyHelper.SetMessage(ex.Message, "error");
            }
        }

        /// <summary>
        /// Builds a product report rather than a template (IsProductTemplate false).
        /// requestedReport selects all products or live products.
        /// </summary>
        private void CreateExcelReportFile(int vendorId, string requestedReport)
        {
            var excelFormat = ExcelFormat.XlsFormat;
            if (rdbXlsx.Checked)
                excelFormat = ExcelFormat.XlsxFormat;

            try
            {
                var templateDownloadInformation = new ExcelDownloadInformation
                {
                    ExcelFormat = excelFormat,
                    SiteId = SiteId,
                    ContentId = vendorId,
                    UserId = AdminContext.Current.LoggedUser.Id,
                    ContentType = ContentType.Vendor,
                    RequestedReport = requestedReport,
                    IsProductTemplate = false,
                    IsSimplified = false
                };
                var vendor = _productService.GetVendor(vendorId);

                // The report's size test uses this count, compared with ">" below. A count equal
                // to the limit is still built inline.
                var productCount = _productService.GetProductCounts(true, vendor);

                //If the record counts exceed than the defined configuration number, then process the request through backgorung service.
                if (productCount > Configuration.GetExcelReportGenarateProductLimit)
                {
                    var contactService = ServiceFactory.CreateService<ContactService>();
                    var userContactInfo = contactService.GetContactInformation(ContactEntityType.AdminUser, AdminContext.Current.LoggedUser.Id);

                    //Make Offline Call, Send email to user when offline process completed. 
                    if (userContactInfo.Emails.Count > 0 && !string.IsNullOrEmpty(userContactInfo.Emails[0].Email.EmailAddress))
                    {
                        var messagingService = ServiceFactory.CreateService<MessagingService>();
                        messagingService.QueueExcelDownloadInformation(templateDownloadInformation);
                        NotifyHelper.SetMessage("Exceed the maximum limit [" + Configuration.GetExcelReportGenarateProductLimit.ToString() + "] products. Excel file will be created offline and path will be emailed to " + userContactInfo.Emails[0].Email.EmailAddress + ".", "info");
                    }
                    else
                        NotifyHelper.SetMessage("User profile do not have a email address assign.", "error");
                }
                else
                {
                    // Built synchronously and streamed. An empty returned path makes
                    // DownLoadProductExcelFile do nothing, and the page renders normally.
                    var templateFilePath = _productService.CreateProductExcelReportForVendor(templateDownloadInformation);
                    var fileName = Path.GetFileName(templateFilePath);
                    DownLoadProductExcelFile(templateFilePath, fileName);
                }
            }
            catch (VerticalPlatformException ex)
            {
                NotifyHelper.SetMessage(ex.Message, "error");
            }
        }

        /// <summary>
        /// Sends the file as an attachment under the given name. Response.End then ends the
        /// request, so the rest of the page is not rendered. Empty arguments skip the download
        /// silently.
        /// </summary>
        private void DownLoadProductExcelFile(string filePath, string fileName)
        {
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileName))
            {
                // Set the appropriate ContentType
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                Response.WriteFile(filePath);
                Response.End();
            }
        }

        /// <summary>
        /// Keeps the panel shown after the radio's postback. This also reapplies its defaults, so
        /// the format goes back to xlsx.
        /// </summary>
        protected void rdbDownloadProduct_CheckedChanged(object sender, EventArgs e)
        {
            DisplayUploadDownloadPanel(true);
        }
        
        protected void rdbUploadProduct_CheckedChanged(object sender, EventArgs e)
        {
            DisplayUploadDownloadPanel(true);
        }

        /// <summary>
        /// Cancel the Product Upload or Download which close the control panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancelProduct_Click(object sender, EventArgs e)
        {
            // Returns to the vendor list. The hidden vendor id keeps its last value.
            DisplayUploadDownloadPanel(false);
        }

        /// <summary>
        /// Event to Upload Excel, Open Excel and Save the Valid file.
        /// </summary>
        protected void btnUploadExcel_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can close them whatever happens.
            var excelEngine = (ExcelEngine)null;
            var workbook = (IWorkbook)null;
            try
            {
                var isXlSX = false;
                var fileExt = string.Empty;

                // No posted file ends the handler without a message. The client-side
                // ValidateUpload check normally stops this case earlier.
                if (!fuProductExcel.HasFile)
                {
                    return;
                }

                // The extension test is case-sensitive, so "FILE.XLSX" is rejected as an invalid
                // file type.
                var valid = CheckforFileType(out fileExt);
                if (!valid)
                {
                    NotifyHelper.SetMessage("Invalid file type", "error");
                    return;
                }

                if (fileExt == "xlsx")
                {
                    isXlSX = true;
                }

                // The saved name is built from the current date (dd_MM_yy) and 12-hour time with
                // AM/PM (hh_mm_ss_tt). It becomes the background task's Name.
                var originalFileName = "postFinalTemplate_" + DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture) + "_" + DateTime.Now.ToString("hh_mm_ss_tt", CultureInfo.InvariantCulture) + "." + fileExt;
                // The folder path is joined to the file name by plain concatenation, so the
                // configured value must end with a directory separator.
                var fileSavePath = ConfigurationManager.AppSettings["ProductUploadFolder"];
                if (!Directory.Exists(fileSavePath))
                {
                    Directory.CreateDirectory(fileSavePath);
                }

                excelEngine = new ExcelEngine();
                var application = excelEngine.Excel;
                var destinationFilePath = fileSavePath + originalFileName;
                // The upload is written to disk before it is opened. The file stays there for the
                // background task named after it.
                fuProductExcel.SaveAs(destinationFilePath);

                if (isXlSX)
                {
                    // xlsx files are opened as SpreadsheetML2010 and marked as Excel 2007 format.
                    // xls files use the default open.
                    workbook = application.Workbooks.Open(destinationFilePath, ExcelOpenType.SpreadsheetML2010);
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else
                {
                    workbook = application.Workbooks.Open(destinationFilePath);
                }

                // Header validation and task queuing happen there. Failures inside it surface as
                // messages rather than exceptions, except for exception types not caught there.
                SaveWorkBook(workbook, originalFileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                NotifyHelper.SetMessage("File cannot be saved. Unauthorized access.", "error");
                Log.Error(ex);
            }
            catch (NotImplementedException ex)
            {
                NotifyHelper.SetMessage("Invalid content exists.", "error");
                Log.Error(ex);
            }
            catch (ExcelWorkbookNotSavedException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (OutOfMemoryException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (NotSupportedException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (NullReferenceException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (InvalidDataException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from opening or validating is reported to the user as
                // duplicate fields in the sheet.
                NotifyHelper.SetMessage("Duplicate Fields Exists in the Excel File. !", "error");
                Log.Error(ex);
            }
            finally
            {
                // The workbook is closed and the engine disposed only when a workbook was opened.
                if (workbook != null)
                {
                    workbook.Close();
                    excelEngine.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Reads row 1 of the first sheet from column 1 until the first empty cell. Each header,
        /// trimmed and lower-cased, that equals an entry of the comma-separated mandatory list is
        /// counted. The count must equal the number of mandatory fields before a task is queued.
        /// </summary>
        private void SaveWorkBook(IWorkbook workbook, string newFileName)
        {
            var worksheet = workbook.Worksheets[0];
            var errors = new StringBuilder();

            var configuredIdentifierFields = ProductService.ProductUploadTemplateMandatoryFields;

            var colIndex = 1;

            var matchingIdentifiers = 0;

            // Mandatory names are lower-cased so the comparison ignores case. The entries
            // themselves are not trimmed.
            var columnHeaderFields = configuredIdentifierFields.ToLowerInvariant().Split(',');
            var foundMatchingFields = new ArrayList();

            while (!string.IsNullOrEmpty(worksheet.Range[1, colIndex].Value))
            {
                var columnValue = worksheet.Range[1, colIndex].Value.Trim().ToLowerInvariant();
                var matchingCount =
                                columnHeaderFields.Where(
                                    items => items == columnValue)
                                    .Count();

                if (matchingCount != 0)
                {
                    matchingIdentifiers++;
                    foundMatchingFields.Add(columnValue);
                }
                colIndex++;
            }


            // Example: mandatory "SKU,Name" with headers "Name, Price". One match out of two, so
            // "sku, " is appended. Remove then drops the comma, and the message ends "are :sku ".
            if (matchingIdentifiers != columnHeaderFields.Length)
            {
                errors.Append("Mandatory field(s) missing from the excel are :");
                foreach (var item in columnHeaderFields)
                {
                    if (!foundMatchingFields.Contains(item))
                        errors.AppendFormat("{0}, ", item);
                }
                errors.Remove(errors.Length - 2, 1);
                NotifyHelper.SetMessage(errors.ToString(), "error");
            }
            else
            {
                try
                {
                    // The task service comes from the StructureMap container, unlike the other
                    // services, which come from ServiceFactory.
                    var taskService = ObjectFactory.GetInstance<ITaskService>();
                    var contactInfo = _contactService.GetContactInformation(ContactEntityType.AdminUser, AdminContext.Current.LoggedUser.Id);
                    // Both failure branches show the same generic message to the user but log
                    // different reasons.
                    if (AdminContext.Current.LoggedUser == null)
                    {
                        // In case user is logout, then do not perform any task.
                        NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
                        Log.Error("Logged in User is null in Product Template Upload.");
                    }
                    else if (contactInfo.Emails.Count == 0 || string.IsNullOrEmpty(contactInfo.Emails.First().Email.EmailAddress))
                    {
                        NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
                        Log.Error("Email is Empty for Logged in User.");
                    }
                    else
                    {
                        // Push background task to upload product information from excel to products table.
                        var taskInformation = new VP.Rapid.Domain.Tasks.Task
                        {
                            Name = newFileName,
                            Status = (int)TaskStatus.New,
                            VendorId = null,
                            Created = DateTime.Now,
                            SiteId = AdminContext.Current.Site.Id,
                            UserId = AdminContext.Current.LoggedUser.Id,
                            Email = contactInfo.Emails.First().Email.EmailAddress
                        };
                        // Save runs before queuing, and the queued message carries only
                        // taskInformation.Id.
                        taskService.Save(taskInformation);

                        // Sending message in background messaging service queue.
                        var messagingService = ServiceFactory.CreateService<MessagingService>();
                        messagingService.QueueProductStagingUpload(taskInformation.Id);
                        NotifyHelper.SetMessage("File scheduled to upload.", "ok");
                    }
                }
                catch (TransactionAbortedException)
                {
                    // A failed transaction reports that products were not saved. Data errors show
                    // their own message.
                    var errorMessage = "Products not saved.";
                    NotifyHelper.SetMessage(errorMessage, "error");
                }
                catch (DataException e)
                {
                    NotifyHelper.SetMessage(e.Message, "error");
                }
            }
        }
        
        /// <summary>
        /// The extension is the text after the last dot, compared case-sensitively. A name without
        /// a dot makes the whole name the extension, so the check fails.
        /// </summary>
        private bool CheckforFileType(out string fileExt)
        {
            string[] fileNameParts = fuProductExcel.PostedFile.FileName.Split('.');
            fileExt = fileNameParts[fileNameParts.Length - 1];

            if (fileExt == "xlsx" || fileExt == "xls")

                return true;

            else

                return false;
        }

        /// <summary>
        /// Populates all Categories associated with selected vendor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvCategory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Fills the id and name for each data row. An existing category-vendor link checks the
            // box and stores the link's id in the hidden field.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var item = (CategoryVendorInformation)e.Row.DataItem;

                var lit = (Literal)e.Row.FindControl("ltlCategoryId");
                lit.Text = item.Category.Id.ToString(CultureInfo.CurrentCulture);
                var litName = (Literal)e.Row.FindControl("ltlName");
                litName.Text = item.Category.Name;
                if (item.CategoryVendor != null)
                {
                    var chk = (CheckBox)e.Row.FindControl("chkAssociate");
                    chk.Checked = true;
                    var hdnCat = (HiddenField)e.Row.FindControl("hdnCategoryVendorId");
                    hdnCat.Value = item.CategoryVendor.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Adds new vendor and redirects to vendor create/edit page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnNewVendor_Click(object sender, EventArgs e)
        {
            // Opens the vendor tab page with vendor id 0.
            Response.Redirect(Navigation.GetVendorTabPageUrl(0));
        }

        /// <summary>
        /// Validates the search boxes. If they are valid, it resets to the first page and reloads.
        /// If both are empty, or the id is not an integer, it shows a warning and the grid keeps
        /// what OnLoad bound.
        /// </summary>
        protected void btnSearchVendors_Click(object sender, EventArgs e)
        {
            var success = true;
            var message = new StringBuilder();

            if (string.IsNullOrEmpty(txtSearchVendors.Text) && string.IsNullOrEmpty(txtSearchVendorId.Text))
            {
                message.Append("Please enter vendor text or vendor id to search. ");
                success = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(txtSearchVendorId.Text))
                {
                    var vendorId = 0;
                    if (!int.TryParse(txtSearchVendorId.Text, out vendorId))
                    {
                        message.Append("Invalid vendor id. ");
                        success = false;
                    }
                }
            }

            if (success)
            {
                Pager1.ResetCurrentPage();
                LoadVendorData(false);
            }
            else
            {
                NotifyHelper.SetMessage(message.ToString(), "warning");
            }
        }

        /// <summary>
        /// Clears the search text and sort column but not the filter drop-downs. The stored sort
        /// order remains and flips from its old value on the next column click.
        /// </summary>
        protected void btnAllVendors_Click(object sender, EventArgs e)
        {
            txtSearchVendors.Text = string.Empty;
            txtSearchVendorId.Text = string.Empty;
            CurrentSortExpression = string.Empty;
            Pager1.ResetCurrentPage();
            LoadVendorData(false);
        }

        /// <summary>
        /// Builds the action-list popup URL with the Vendor content type number as "ctid" and the
        /// vendor id as "cid".
        /// </summary>
        private void SetActionListPopupUrl(HyperLink lnkActionList, int vendorId)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("ctid", ((int)ContentType.Vendor).ToString(CultureInfo.InvariantCulture));
            parameters.Add("cid", vendorId.ToString(CultureInfo.InvariantCulture));
            lnkActionList.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ActionList, parameters);
        }

        /// <summary>
        /// Uses the vendor id saved by the Download row command. The report covers all products.
        /// </summary>
        protected void btnDownloadExcelReportAllProducts_Click(object sender, EventArgs e)
        {
            var vendorId = 0;
            if (!string.IsNullOrEmpty(hdnExcelVendorId.Value))
                vendorId = Convert.ToInt32(hdnExcelVendorId.Value, CultureInfo.InvariantCulture);

            if (vendorId != 0)
            {
                _userRequestedReport = AllProductsReportKey;
                CreateExcelReportFile(vendorId, _userRequestedReport);
            }
        }

        /// <summary>
        /// Same as the all-products button, but requests only live products.
        /// DisplayUploadDownloadPanel hides this button for disabled vendors.
        /// </summary>
        protected void btnDownloadExcelReportAllLiveProducts_Click(object sender, EventArgs e)
        {
            var vendorId = 0;
            if (!string.IsNullOrEmpty(hdnExcelVendorId.Value))
                vendorId = Convert.ToInt32(hdnExcelVendorId.Value, CultureInfo.InvariantCulture);

            if (vendorId != 0)
            {
                _userRequestedReport = LiveProductsReportKey;
                CreateExcelReportFile(vendorId, _userRequestedReport);
            }
        }

        /// <summary>
        /// Any filter change resets to the first page, because the previous page index may lie
        /// beyond the new result count.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            Pager1.ResetCurrentPage();
            LoadVendorData(false);
        }

        protected void ddlSalesPerson_SelectedIndexChanged(object sender, EventArgs e)
        {
            Pager1.ResetCurrentPage();
            LoadVendorData(false);
        }

        protected void ddlMediaCoordinator_SelectedIndexChanged(object sender, EventArgs e)
        {
            Pager1.ResetCurrentPage();
            LoadVendorData(false);
        }

        /// <summary>
        /// Adds an "All" item with value "-1", which GetAdminUserIds treats as no filter, then one
        /// item per user in the role for this site. If the logged-in user is among them, they are
        /// preselected; when several match, the last one set wins.
        /// </summary>
        private void PopulatAdminUsersDropDownData(DropDownList ddlList, string roleName)
        {
            var loggedinUserId = AdminContext.Current.LoggedUser.Id;
            var associatedUsers = _userService.GetUsersForRolesBySiteId(AdminContext.Current.Site.Id, roleName);

            ddlList.Items.Add(new ListItem("All", "-1"));

            foreach (var user in associatedUsers)
            {
                ddlList.Items.Add(new ListItem(user.FirstName + " " + user.LastName, user.Id.ToString(CultureInfo.InvariantCulture)));

                if (loggedinUserId == user.Id)
                {
                    ddlList.SelectedValue = user.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
