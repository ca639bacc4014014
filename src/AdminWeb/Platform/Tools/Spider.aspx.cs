/*
 * Shows the IP addresses that the spider management service reports, with a request count for
 * each, and under each address a nested grid of the fixed URLs it requested and the user agents it
 * used. Every request, postbacks included, goes through OnLoad, which fetches and binds all the
 * data. The sort header handlers then store a sort expression in ViewState and load and bind again
 * with isSorting set, so a sort click fetches and binds twice. Binding each repeater item fills
 * its labels and links, and binds the nested grid, whose row handler fills in URL details. The
 * fetched data is kept in _analysisData and reused by the Excel download in the same request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dto;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities;
using System.IO;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

namespace EvlaRix.Platform.Tools
{
    public class Spider : PageBase
    {
        /// <summary>
        /// ViewState keys and sort values; the expression value is also reused as the ID of the
        /// count label in both the repeater and the nested grid.
        /// </summary>
        private const string SortExpressionKey = "SortExpression";
        private const string IPAddressSortExpressionKey = "ip_address";
        private const string CountSortExpressionKey = "count";
        private const string DefaultSortExpressionKey = "ip_address";
        private const string SortByKey = "SortBy";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        /// <summary>
        /// One service instance per page object; it supplies both the traffic data and the per-IP
        /// lookups made while binding each row.
        /// </summary>
        private readonly SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();
        /// <summary>
        /// Null until LoadIPAddresses succeeds, and stays null when the service call throws, which
        /// keeps the download button hidden.
        /// </summary>
        private TrafficAnalysisDto _analysisData;
        protected Button refresh;
        protected Button downloadSpiderDetails;
        protected Repeater ipAddressList;
        protected Label emptyData;

        /// <summary>
        /// Viewing this page needs View on the Tools subsystem; Create on the same subsystem is
        /// checked separately for the add and edit links.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Tools; }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        /// <summary>
        /// Returns the stored order without changing it, or empty when no order has been stored
        /// yet.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    return string.Empty;
                }
                return (string)ViewState[SortByKey];
            }
        }

        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return string.Empty;
                }

                return (string)ViewState[SortExpressionKey];
            }

            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Reading this property toggles the stored order and saves it: unset gives "desc", "asc"
        /// gives "desc" and "desc" gives "asc". Any other stored value returns "asc" without being
        /// overwritten, so two reads in a row flip the order twice.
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

                string order = (string)ViewState[SortByKey];
                if (order == AscendingSortOrderKey)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }

                if (order == DescendingSortOrderKey)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }

                return AscendingSortOrderKey;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Runs before any click handler on a postback, so the list is already bound with the
            // current sort when a header handler rebinds it.
            LoadIPAddresses(false);
        }

        private void LoadIPAddresses(bool isSorting)
        {
            try
            {
                _analysisData = _spiderService.GetSpiderInformation();
                string sortExpression = string.Empty;
                string sortOrder = string.Empty;
                // When no sort expression has been stored yet, this takes the default branch; as
                // the condition is written, a non-empty stored order keeps NextSortOrder from
                // being read.
                if (!string.IsNullOrEmpty(CurrentSortExpression) && (!string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder)))
                {
                    sortExpression = CurrentSortExpression;
                    if (isSorting)
                    {
                        sortOrder = NextSortOrder;
                    }
                    else
                    {
                        sortOrder = CurrentSortOrder;
                    }
                }
                else
                {
                    sortExpression = DefaultSortExpressionKey;
                    sortOrder = DescendingSortOrderKey;
                }
                // Reorders Requests using the expression and order currently held in ViewState.
                sortList();
            }
            catch (System.Net.WebException e)
            {
                NotifyHelper.SetMessage(e.Message, "error");
            }

            // An empty or missing result hides the download button and binds nothing, so the
            // repeater keeps whatever its view state holds.
            if (_analysisData != null && _analysisData.Requests.Any())
            {
                ipAddressList.DataSource = _analysisData.Requests;
                ipAddressList.DataBind();
                downloadSpiderDetails.Visible = true;
            }
            else
            {
                downloadSpiderDetails.Visible = false;
            }
        }

        private void sortList()
        {
            // Any expression other than the two known keys, including the empty default, leaves
            // the service's order unchanged.
            switch (CurrentSortExpression)
            {
                case IPAddressSortExpressionKey:
                    _analysisData.Requests = CurrentSortOrder.Equals(AscendingSortOrderKey) ? _analysisData.Requests.OrderBy(x => x.IPAddress).ToArray() : _analysisData.Requests.OrderByDescending(x => x.IPAddress).ToArray();
                    break;
                case CountSortExpressionKey:
                    _analysisData.Requests = CurrentSortOrder.Equals(AscendingSortOrderKey) ? _analysisData.Requests.OrderBy(x => x.Count).ToArray() : _analysisData.Requests.OrderByDescending(x => x.Count).ToArray();
                    break;
            }
        }

        /// <summary>
        /// Header and footer items have no RequestInformationDto, so only data items get filled in,
        /// and the first one hides the empty-data label.
        /// </summary>
        protected void ipAddressList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Dictionary<string, string> queryValues = new Dictionary<string, string>();
            RequestInformationDto requestedInfo = e.Item.DataItem as RequestInformationDto;
            if (requestedInfo != null)
            {
                emptyData.Visible = false;
                Label ipAddressLabel = e.Item.FindControl("ipAddressLabel") as Label;
                ipAddressLabel.Text = requestedInfo.IPAddress;
                Label countLabel = e.Item.FindControl(CountSortExpressionKey) as Label;
                countLabel.Text = requestedInfo.Count.ToString(CultureInfo.InvariantCulture);
                // Makes one service call per row, plus a second one when the address belongs to a
                // group, to find out whether the address is already registered.
                RequestIPAddress requestIpAddress = _spiderService.GetRequestIPAddress(requestedInfo.IPAddress);

                // A registered address gets an edit link and no add link, while an unknown address
                // gets the reverse. Without Create permission, the visible link is disabled and
                // styled instead of hidden.
                if (requestIpAddress != null)
                {
                    Label ipGroup = e.Item.FindControl("ipGroup") as Label;
                    if (requestIpAddress.RequestIPGroupId.HasValue)
                    {
                        RequestIPGroup group = _spiderService.GetRequestIPGroup(requestIpAddress.RequestIPGroupId.Value);
                        ipGroup.Text = group.Name;
                    }

                    Label description = e.Item.FindControl("description") as Label;
                    description.Text = requestIpAddress.Description;

                    HyperLink add = e.Item.FindControl("add") as HyperLink;
                    add.Visible = false;
                    HyperLink edit = e.Item.FindControl("edit") as HyperLink;
                    if (AdminContext.IsAuthorized(AdminSubsystem.Tools, AdminOperation.Create))
                    {
                        queryValues.Clear();
                        queryValues.Add("ipAddress", requestIpAddress.IPAddress);
                        edit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress, queryValues);
                        edit.Visible = true;
                    }
                    else
                    {
                        edit.Enabled = false;
                        edit.CssClass = "disabled";
                    }
                }
                else
                {
                    HyperLink add = e.Item.FindControl("add") as HyperLink;
                    if (AdminContext.IsAuthorized(AdminSubsystem.Tools, AdminOperation.Create))
                    {
                        queryValues.Clear();
                        queryValues.Add("ipAddress", requestedInfo.IPAddress);
                        add.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress, queryValues);
                        add.Visible = true;
                    }
                    else
                    {
                        add.Enabled = false;
                        add.CssClass = "disabled";
                    }
                    HyperLink edit = e.Item.FindControl("edit") as HyperLink;
                    edit.Visible = false;
                }

                // The lookup link is built for every row, whatever the registration status or
                // permissions.
                queryValues.Clear();
                queryValues.Add("ipAddress", requestedInfo.IPAddress);
                HyperLink lookup = e.Item.FindControl("lookup") as HyperLink;
                lookup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IPAddressLookup, queryValues);

                GridView gridView = e.Item.FindControl("IpRequestDetailsList") as GridView;
                // Nested rows are listed by their own request count, highest first, whatever sort
                // the outer list uses.
                gridView.DataSource = requestedInfo.FixedUrlInfo.OrderByDescending(x=> x.Value.Count);
                gridView.DataBind();
            }   
        }

        protected void IpRequestDetailsList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                StringBuilder userAgentList = new StringBuilder();
                // The grid is bound to key/value pairs of FixedUrlInfo, so each row's key is the
                // URL and its value holds the count and user agents.
                KeyValuePair<string, RequestFixedUrlInformation> fixedUrlInfo = (KeyValuePair<string, RequestFixedUrlInformation>)e.Row.DataItem;

                Label fixedUrl = e.Row.FindControl("fixedUrl") as Label;
                // Label text is rendered without encoding, so the URL and each user agent are
                // HTML-encoded here, while the inserted break tags stay as markup.
                fixedUrl.Text = HttpUtility.HtmlEncode(fixedUrlInfo.Key);

                Label count = e.Row.FindControl(CountSortExpressionKey) as Label;
                count.Text = fixedUrlInfo.Value.Count.ToString(CultureInfo.InvariantCulture);

                foreach (string userAgent in fixedUrlInfo.Value.UserAgents)
                {
                    // Every agent, the last one included, is followed by a break, so three agents
                    // produce three lines.
                    userAgentList.Append(HttpUtility.HtmlEncode(userAgent)).Append("<br/>");
                }

                Label userAgentLabel = e.Row.FindControl("userAgent") as Label;
                userAgentLabel.Text = userAgentList.ToString();
            }
        }

        /// <summary>
        /// OnLoad has already reloaded by the time this runs, so the data is fetched a second time,
        /// keeping the sort order stored in ViewState.
        /// </summary>
        protected void refresh_Click(object sender, EventArgs e)
        {
            LoadIPAddresses(false);
        }

        protected void ipAddressLink_Click(object sender, EventArgs e)
        {
            // Sets the expression before reloading; the reload then reads NextSortOrder, which
            // flips the stored order.
            CurrentSortExpression = IPAddressSortExpressionKey;
            LoadIPAddresses(true);
        }

        protected void count_Click(object sender, EventArgs e)
        {
            CurrentSortExpression = CountSortExpressionKey;
            LoadIPAddresses(true);
        }

        protected void downloadSpiderDetails_Click(object sender, EventArgs e)
        {
            CreateExcelReportFile();
        }

        /// <summary>
        /// Builds an Excel 2007 report from the _analysisData loaded earlier in this same request.
        /// Only VerticalPlatformException is caught and shown as a message.
        /// </summary>
        private void CreateExcelReportFile()
        {
            try
            {
                var excelDownloadInformation = new ExcelDownloadInformation
                {
                    ExcelFormat = ExcelFormat.Excel2007,
                    SiteId = SiteId,
                    UserId = AdminContext.Current.LoggedUser.Id,
                    IsProductTemplate = false,
                    IsSimplified = false
                };

                // The service writes the file and returns its path; the file name sent to the
                // browser is taken from that path.
                string filePath = _spiderService.CreateSpiderDetailExcelReport(excelDownloadInformation, _analysisData);
                string fileName = Path.GetFileName(filePath);
                DownLoadSpiderDetailExcelFile(filePath, fileName);
            }
            catch (VerticalPlatformException ex)
            {
                NotifyHelper.SetMessage(ex.Message, "error");
            }
        }

        private void DownLoadSpiderDetailExcelFile(string filePath, string fileName)
        {
            // An empty path or name sends nothing, and the page renders as usual.
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileName))
            {
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                Response.WriteFile(filePath);
                // Ends the response once the file is written, so no page markup is appended to the
                // download.
                Response.End();
            }
        }

    }

}
