/*
 * Shows a paged, sortable grid of regions for the current site and handles deleting them. Sort
 * column, sort direction and page number live in view state, defaulting to "name", ascending and
 * page 1. LoadRegions reads them on each call to query LocationService and rebind the grid and
 * pager. Super users get a different service query, a visible site column and a link to add a
 * region for all sites. A delete is refused while the region is referenced by a location segment
 * condition or a content location; otherwise its region locations are removed before the region
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;


namespace EvlaRix.Platform.Region
{
    public partial class RegionList : PageBase
    {
        #region Constants

        /// <summary>
        /// Sort By key
        /// </summary>
        private const string SortByKey = "SortBy";

        /// <summary>
        /// Sort expression
        /// </summary>
        private const string SortExpressionKey = "SortExpression";

        /// <summary>
        /// Ascending
        /// </summary>
        private const string AscendingSortOrderKey = "asc";

        /// <summary>
        /// Descending 
        /// </summary>
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// Segment condition field type used for locations.
        /// </summary>
        private const int LocationSegmentFieldType = 1;

        /// <summary>
        /// The bulk email service is used only for segment-condition lookups, and the user service
        /// only for deleting regions and their locations.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        /// <summary>
        /// Index of the site column in gvRegionList, which is hidden for users who are not super
        /// users.
        /// </summary>
        private const int SiteNameColumnIndex = 2;
        #endregion


        #region Current Page Number

        /// <summary>
        /// The PageIndex for pager.
        /// </summary>
        private int PageIndex
        {
            get
            {
                // Page 1 is returned when view state holds nothing or an empty string; a stored 3
                // returns 3.
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(@ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }


        /// <summary>
        /// The current sort order
        /// </summary>
        private string SortOrder
        {
            get
            {
                // The first read stores ascending, so later reads and the toggle in the sorting
                // handler start from "asc".
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                }
                return (string)ViewState[SortByKey];
            }
            set
            {
                ViewState[SortByKey] = value;
            }

        }

        /// <summary>
        /// The next sort order
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                string sortExpession;
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = AscendingSortOrderKey;
                    sortExpession = DescendingSortOrderKey;
                }
                else
                {
                    var sortByCurrentOrder = (string)ViewState[SortByKey];
                    if (sortByCurrentOrder == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        sortExpession = DescendingSortOrderKey;
                    }
                    else if (sortByCurrentOrder == DescendingSortOrderKey)
                    {
                        ViewState[SortByKey] = AscendingSortOrderKey;
                        sortExpession = AscendingSortOrderKey;
                    }
                    else
                    {
                        sortExpession = DescendingSortOrderKey;
                    }
                }

                return sortExpession;
            }
        }

        private string SortExpression
        {
            get
            {
                // The first read stores "name", so a list never sorted by the user is requested
                // ordered by name.
                if (ViewState[SortExpressionKey] == null)
                {
                    ViewState[SortExpressionKey] = "name";
                }
                return (string)ViewState[SortExpressionKey];
            }
            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        #endregion

        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }


        #region Protected Properties

        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Region; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion


        #region Page Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set on every request, postbacks included, so the pager uses the configured size
            // before any event handler rebinds.
            pagerRegion.RecordsPerPage = this.PageSize;
            Page.Title = "Region List";
            // Data is loaded here only on the first request; on postbacks the paging, sorting and
            // row-command handlers call LoadRegions themselves.
            if (!IsPostBack)
            {
                pagerRegion.ResetCurrentPage();
                SetRegionEditorUrl();
                LoadRegions();
            }
        }

        /// <summary>
        /// Sets the region editor URL
        /// </summary>
        private void SetRegionEditorUrl()
        {
            // A null region id opens the editor for a new region, and SiteId ties it to the
            // current site; without Add permission the link is hidden instead.
            if (AdminContext.IsAuthorized(AdminSubsystem.Region, AdminOperation.Add))
            {
                //-- Site wise region
                lnkAddRegion.NavigateUrl = Navigation.GetRegionEditorPageUrl(null, SiteId);
            }
            else
            {
                lnkAddRegion.Visible = false;
            }

            if (AdminContext.IsSuperUser)
            {
                //-- Global region
                lnkAddRegionForAllSites.Visible = true;
                // With both ids null the editor creates a region not tied to any site.
                lnkAddRegionForAllSites.NavigateUrl = Navigation.GetRegionEditorPageUrl(null, null);
            }
            else
            {
                gvRegionList.Columns[SiteNameColumnIndex].Visible = false;
                lnkAddRegionForAllSites.Visible = false;
            }
        }

        private void LoadRegions()
        {
            RegionCollection regions = null;
            // Both branches pass the same site, paging and sort arguments; only the service method
            // differs for super users.
            if (AdminContext.IsSuperUser)
            {
                regions = _locationService.GetAllRegionsForSite(SiteId, PageSize, PageIndex, SortExpression, SortOrder);
            }
            else
            {
                regions = _locationService.GetRegionsList(SiteId, PageSize, PageIndex,
                               SortExpression, SortOrder);
            }


            gvRegionList.DataSource = regions;
            gvRegionList.DataBind();

            // The pager is built from TotalCount reported with the page of regions, not from the
            // number of rows just bound.
            pagerRegion.TotalRecords = regions.TotalCount.Value;
            pagerRegion.CreatePager();
        }

        protected void pageIndex_Click()
        {
            // The pager's page is copied into view state so a reload after a delete stays on the
            // same page.
            PageIndex = pagerRegion.CurrentPageNumber;
            LoadRegions();
        }

        protected void gvRegionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and other rows without a Region data item give null here and are
            // skipped.
            var region = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Region;
            if (region != null)
            {
                var ltlRegionName = e.Row.FindControl("ltlRegionName") as Literal;
                if (ltlRegionName != null)
                {
                    // Name and description are HTML-encoded because Literals write their text into
                    // the page as markup.
                    ltlRegionName.Text = HttpUtility.HtmlEncode(region.Name);
                }

                var ltlRegionType = e.Row.FindControl("ltlRegionType") as Literal;
                if (ltlRegionType != null)
                {
                    ltlRegionType.Text = EnumHelper.GetRegionTypeName(region.Type);
                }

                var ltlDescription = e.Row.FindControl("ltlDescription") as Literal;
                if (ltlDescription != null)
                {
                    ltlDescription.Text = HttpUtility.HtmlEncode(region.Description);
                }

                var lnkEditRegion = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEditRegion != null)
                {
                    // Without Edit permission the link stays in the row but is disabled and given
                    // the "disabled" class.
                    if (AdminContext.IsAuthorized(AdminSubsystem.Region, AdminOperation.Edit))
                    {
                        lnkEditRegion.NavigateUrl = Navigation.GetRegionEditorPageUrl(region.Id, region.SiteId);
                    }
                    else
                    {
                        lnkEditRegion.Enabled = false;
                        lnkEditRegion.CssClass = "disabled";
                    }

                }

                var lnkDeleteMenu = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lnkDeleteMenu != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Region, AdminOperation.Delete))
                    {
                        // The name is JavaScript-string-encoded before it goes inside the quoted
                        // confirm text, so a quote in the name cannot end the string; cancelling
                        // the confirm stops the postback.
                        const string submitConfirmationScript = "return confirm('Are you sure to remove {0}?');";
                        var okToSubmitCode = string.Format(CultureInfo.InvariantCulture, submitConfirmationScript, HttpUtility.JavaScriptStringEncode(region.Name));
                        lnkDeleteMenu.Attributes.Add("onclick", okToSubmitCode);
                        // The region id travels as CommandArgument and is parsed back with the
                        // invariant culture in the row-command handler.
                        lnkDeleteMenu.CommandArgument = region.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lnkDeleteMenu.Enabled = false;
                        // The class is appended so any class already on the button is kept.
                        lnkDeleteMenu.CssClass += " disabled";
                    }
                }

                var lblSiteName = e.Row.FindControl("lblSite") as Label;
                if (lblSiteName != null)
                {
                    // A region without SiteId shows "All Sites"; any other is labelled with the
                    // current site's name rather than a name looked up from its own SiteId.
                    if (!region.SiteId.HasValue)
                    {
                        lblSiteName.Text = "All Sites";
                    }
                    else
                    {
                        lblSiteName.Text = AdminContext.Current.Site.Name;
                    }
                    
                }
            }
        }

        protected void gvRegionList_Sorting(object sender, GridViewSortEventArgs e)
        {
            SortExpression = e.SortExpression;
            // Sorting returns to page 1 in both the pager and view state, so the first page of the
            // new order is loaded.
            pagerRegion.ResetCurrentPage();
            PageIndex = 1;
            // The direction flips on every sort click, even when another column is chosen; since
            // the getter defaults to ascending, the first click gives descending and the next
            // gives ascending.
            SortOrder = SortOrder == AscendingSortOrderKey
                            ? DescendingSortOrderKey
                            : AscendingSortOrderKey;
            LoadRegions();
        }

        protected void gvRegionList_RowCommand(object source, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteRegion")
            {
                // The region is fetched again by id; if it no longer exists nothing is deleted and
                // no message is set.
                var id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                var region = _locationService.GetRegionById(id);
                if (region != null)
                {
                    // Segment references are checked first, so a region used by both a segment and
                    // a content location reports only the segment failure.
                    if (IsAssosiatedWithSegments(region.Id))
                    {
                        NotifyHelper.SetMessage("Delete failed. Region '" + region.Name + "' is associated to a Segment", "error");
                    }
                    else if (IsAssosiatedWithContentLocation(region.Id))
                    {
                        NotifyHelper.SetMessage("Delete failed. Region '" + region.Name + "' is associated to a Content Location", "error");
                    }
                    else
                    {
                        // Region locations are removed before the region; if that call returns
                        // false the region is left in place and no message is set.
                        var isRegionLocationDeleted = _userService.DeleteRegionLocationsByRegionId(region.Id);
                        if (isRegionLocationDeleted == true)
                        {
                            var isRegionDeletedd = _userService.DeleteRegionByRegionId(region.Id);
                            if (isRegionDeletedd == true)
                                NotifyHelper.SetMessage("Region '" + region.Name + "' deleted.", "ok");

                            else
                                NotifyHelper.SetMessage("Region '" + region.Name + "' Delete failed.", "error");
                        }
                    }
                }
            }
            // The grid is reloaded after any row command, whether or not a delete happened.
            LoadRegions();
        }
        #endregion

        /// <summary>
        /// Is the region assosiated with segments
        /// </summary>
        /// <param name="regionId">Region id</param>
        /// <returns></returns>
        private bool IsAssosiatedWithSegments(int regionId)
        {
            bool associated = false;
            // Location conditions are matched by parsing their Value as an integer region id;
            // values that do not parse are skipped.
            var segmentConditions = _bulkEmailService.GetSegmentConditionsByFieldType(LocationSegmentFieldType);
            foreach (var segmentCondition in segmentConditions)
            {
                int segmentConditionRegionId = 0;
                if (int.TryParse(segmentCondition.Value, out segmentConditionRegionId))
                {
                    if (regionId == segmentConditionRegionId)
                    {
                        associated = true;
                        // The loop stops at the first matching condition.
                        break;
                    }
                }
            }
            return associated;
        }

        /// <summary>
        /// Is the region assosiated with Content location
        /// </summary>
        /// <param name="regionId">Region id</param>
        /// <returns></returns>
        private bool IsAssosiatedWithContentLocation(int regionId)
        {
            bool isAssociated = false;
            var contentLocations = _locationService.GetContentLocations(LocationType.Region, regionId);
            // Any content location of type Region for this id counts as an association.
            if (contentLocations.Count > 0)
            {
                isAssociated = true;
            }
            return isAssociated;
        }
    }
}
