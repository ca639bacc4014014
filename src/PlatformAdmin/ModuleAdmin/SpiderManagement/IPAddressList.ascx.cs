/*
 * Lists IP address records in a paged grid, filtered by blocked status, IP group, a time window
 * ending now, and an optional IP text or number, and lets permitted admins open add and edit
 * popups or delete rows. The first request fills the three drop-downs. Every load, postbacks
 * included, re-reads the filters and rebinds the grid through LoadIPAddresses, which the search,
 * reset, pager and delete handlers also call after they change state. The page number is kept in
 * ViewState so it survives postbacks, while the filter fields are worked out again on each
 * request.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPAddressList : PageBase
    {
        /// <summary>
        /// One service instance serves every data call on the page: the group list, the paged
        /// search, the group lookup for each row, and deletes.
        /// </summary>
        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();
        private const string EmptyItemValue = "-1";
        /// <summary>
        /// Start of the search window, taken from GetDateByTimePeriod; it is null only for a period
        /// value outside the listed cases.
        /// </summary>
        private DateTime? startDateTime;
        
        /// <summary>
        /// Filter values set by LoadIPAddresses on each call; ipAddress and ipNumeric are two ways
        /// to match the typed address, and at most one of them holds a value for a search.
        /// </summary>
        private int ipGroupId;
        private BlockedStatus blockedStatus;
        private string ipAddress;
        private long ipNumeric;

        private static int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// One-based page number kept in ViewState; it defaults to 1 while nothing has been stored,
        /// as on the first request.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int startPageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                { startPageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture); }

                return startPageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.IpList; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Select; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The add link gets a popup URL only when the admin may insert records.
                if (AdminContext.IsAuthorized(AdminSubsystem.IpList, AdminOperation.Insert))
                    lnkAddNewIP.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress, null);

                LoadDropDownLists();
            }

            pagerIPAddresses.RecordsPerPage = PageSize;
            // The pager's click handler is attached on every load because event subscriptions are
            // not kept across postbacks; without it, page clicks would not reach PageIndexClick.
            pagerIPAddresses.PageIndexClickEvent += new Pager.PageIndexClick(PageIndexClick);

            // Runs on every request, so the grid is bound from the posted-back filter values and
            // the stored page index before any button handler runs.
            LoadIPAddresses();
        }
        
        private void LoadDropDownLists()
        {
            LoadIPGroupDropDownList();
            LoadIPBlockingStatus();
            LoadDateRangeDropDownList();
        }

        protected void PageIndexClick()
        {
            // Copies the pager's chosen page into ViewState before reloading, so later postbacks
            // stay on that page.
            PageIndex = pagerIPAddresses.CurrentPageNumber;

            LoadIPAddresses();
        }

        private void LoadIPGroupDropDownList()
        {
            var rigs = _spiderService.GetAllIPAddressGroups();
            ddlGroup.DataSource = rigs;
            ddlGroup.DataValueField = "Id";
            ddlGroup.DataTextField = "Name";
            ddlGroup.DataBind();
        }

        /// <summary>
        /// Each item's value is the enum's integer as an invariant string, which LoadIPAddresses
        /// casts back; the first item, LastHour, is the default and the target of reset.
        /// </summary>
        private void LoadDateRangeDropDownList()
        {
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.LastHour), ((int)TimePeriod.LastHour).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.Last12Hours), ((int)TimePeriod.Last12Hours).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.Last24Hours), ((int)TimePeriod.Last24Hours).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.Last7Days), ((int)TimePeriod.Last7Days).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.Last21Days), ((int)TimePeriod.Last21Days).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.LastMonth), ((int)TimePeriod.LastMonth).ToString(CultureInfo.InvariantCulture)));
            ddlPeriod.Items.Add(new ListItem(EnumHelper.GetTimePeriod(TimePeriod.Last3Months), ((int)TimePeriod.Last3Months).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Items are added in the order Allowed, Disallowed, None, so index 0, the default and the
        /// target of reset, filters on Allowed.
        /// </summary>
        private void LoadIPBlockingStatus()
        {
            ddlStatus.Items.Add(new ListItem(BlockedStatus.Allowed.ToString(), ((int)BlockedStatus.Allowed).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(BlockedStatus.Disallowed.ToString(), ((int)BlockedStatus.Disallowed).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new ListItem(BlockedStatus.None.ToString(), ((int)BlockedStatus.None).ToString(CultureInfo.InvariantCulture)));
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Going back to page 1 keeps a new filter from being applied with the page index left
            // over from an earlier search.
            pagerIPAddresses.CurrentPageNumber = 1;

            PageIndex = pagerIPAddresses.CurrentPageNumber;

            LoadIPAddresses();
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            PageIndex = 1;
            pagerIPAddresses.ResetCurrentPage();

            // Index 0 selects the first entry of each list: the first group the service returned,
            // the last hour, and Allowed.
            ddlGroup.SelectedIndex = 0;
            ddlPeriod.SelectedIndex = 0;
            ddlStatus.SelectedIndex = 0;

            txtIPAddress.Text = string.Empty;
            // With the text box now empty, LoadIPAddresses leaves these address filters at the
            // values set here.
            ipAddress = null;
            ipNumeric = 0;

            LoadIPAddresses();
        }


        private void LoadIPAddresses()
        {
            // Turns the three drop-down values back into their typed forms; the group value is the
            // group Id bound in LoadIPGroupDropDownList.
            startDateTime = GetDateByTimePeriod((TimePeriod)int.Parse(ddlPeriod.SelectedValue, CultureInfo.InvariantCulture));
            blockedStatus = (BlockedStatus)int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture);
            ipGroupId = int.Parse(ddlGroup.SelectedValue, CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(txtIPAddress.Text))
            {
                ipAddress = txtIPAddress.Text;

                // Dotted input such as "10.0." is sent as text with a trailing "%" and no numeric
                // value. Digits-only input such as "167772161" is sent as ipNumeric with empty
                // text. Any other input sends neither filter.
                if (txtIPAddress.Text.Contains("."))
                {
                    ipNumeric = 0;
                    ipAddress += "%";
                }
                else
                {
                    long address = 0;
                    if (long.TryParse(txtIPAddress.Text, out address))
                    {
                        ipNumeric = address;
                        ipAddress = string.Empty;
                    }
                    else
                    {
                        ipNumeric = 0;
                        ipAddress = string.Empty;
                    }
                }
            }

            var ipAddresses = new IPAddressCollection();

            // The window runs from startDateTime to the current time; PageIndex and PageSize
            // choose the page returned.
            ipAddresses = _spiderService.GetIPCollectionByStatusDateGroupWithPaging(blockedStatus, ipGroupId,
                                                                            startDateTime,
                                                                            DateTime.Now, PageIndex, PageSize, ipAddress, ipNumeric);

            gvIPAddressList.DataSource = ipAddresses;
            gvIPAddressList.DataBind();

            // The pager's total is updated only when the service supplies a count; CreatePager is
            // then called so the pager reflects this bind.
            if (ipAddresses.TotalCount != null)
                pagerIPAddresses.TotalRecords = (int)ipAddresses.TotalCount;

            pagerIPAddresses.CreatePager();
        }

        /// <summary>
        /// Only data rows are filled in; header, footer and pager rows are skipped.
        /// </summary>
        protected void gvIPAddressList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var ipAddress = e.Row.DataItem as RequestIPAddress;

                if (ipAddress != null)
                {
                    var ltlStatus = e.Row.FindControl("ltlStatus") as Literal;

                    if (ltlStatus != null)
                    {
                        // A status outside these three cases leaves the literal unchanged.
                        switch (ipAddress.BlockedStatus)
                        {
                            case BlockedStatus.None:
                                ltlStatus.Text = "None";
                                break;
                            case BlockedStatus.Allowed:
                                ltlStatus.Text = "Allowed";
                                break;
                            case BlockedStatus.Disallowed:
                                ltlStatus.Text = "Disallowed";
                                break;
                            default:
                                break;
                        }
                    }

                    var ltlIpGroup = e.Row.FindControl("ltlIPGroup") as Literal;

                    // A row without a group leaves the group cell as it is; each row that has a
                    // group makes its own GetRequestIPGroup call.
                    if (ipAddress.RequestIPGroupId != null)
                    {
                        var ipGroup = _spiderService.GetRequestIPGroup((int)ipAddress.RequestIPGroupId);
                        ltlIpGroup.Text = ipGroup.Name;
                    }

                    var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;

                    // Admins without update permission get a disabled edit link styled "disabled"
                    // in place of a popup URL.
                    if (AdminContext.IsAuthorized(AdminSubsystem.IpList, AdminOperation.Update))
                    {
                        var queryStrings = new Dictionary<string, string>();
                        
                        queryStrings.Add("ipid", ipAddress.Id.ToString(CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress, queryStrings);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }

                    var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                    if (lbtnDelete != null)
                    {
                        // The row's Id is stored as the command argument, and
                        // gvIPAddressList_RowCommand parses it back to find the record to delete.
                        lbtnDelete.CommandArgument = ipAddress.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        protected void gvIPAddressList_RowCommand(object sender, CommandEventArgs e)
        {
            // Only "DeleteRow" does anything, and a non-numeric argument is ignored; after a
            // delete the grid is reloaded on the same page index.
            if (e.CommandName == "DeleteRow")
            {
                int ipAddressId;
                if (int.TryParse(e.CommandArgument.ToString(), out ipAddressId))
                {

                    _spiderService.DeleteIPAddressById(ipAddressId);

                    LoadIPAddresses();
                }
            }
        }

        /// <summary>
        /// Hour-based periods are exact offsets from now, so LastHour at 15:30 gives 14:30 today.
        /// Day and month periods are cut to midnight, so Last7Days gives midnight six days ago,
        /// covering today plus the six whole days before it; Last21Days likewise covers 21 calendar
        /// days.
        /// </summary>
        public DateTime? GetDateByTimePeriod(TimePeriod timePeriod)
        {
            switch (timePeriod)
            {
                case TimePeriod.LastHour:
                    return DateTime.Now.AddHours(-1);
                case TimePeriod.Last12Hours:
                    return DateTime.Now.AddHours(-12);
                case TimePeriod.Last24Hours:
                    return DateTime.Now.AddHours(-24);
                case TimePeriod.Last7Days:
                    return DateTime.Now.AddDays(-6).Date;
                case TimePeriod.Last21Days:
                    return DateTime.Now.AddDays(-20).Date;
                case TimePeriod.LastMonth:
                    return DateTime.Now.AddMonths(-1).Date;
                case TimePeriod.Last3Months:
                    return DateTime.Now.AddMonths(-3).Date;
                default:
                    return null;
            }
        }
    }
}
