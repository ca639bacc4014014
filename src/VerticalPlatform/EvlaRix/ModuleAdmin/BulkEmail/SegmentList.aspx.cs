/*
 * Code-behind for the admin page that lists the current site's bulk-email segments, with filters
 * for name, segment type and campaign status, paging and column sorting. OnLoad sets up the pager
 * on every request, fills the dropdowns and the add and resave links only on the first request,
 * and then always calls LoadSegments to query the service and bind the grid. Button, pager, sort
 * and row-command handlers run after that load and call LoadSegments again, so the grid shows the
 * new filter, page, sort or data. Sort direction and sort column persist across postbacks in
 * ViewState.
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
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class SegmentList : PageBase
    {
        #region Fields

        /// <summary>
        /// One service instance per page object, shared by the list query, delete and clone
        /// operations.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

		/// <summary>
		/// Value of the "All" campaign-status item, also assigned to the segment-type dropdown when
		/// filters are reset; LoadSegments parses it as campaign status -1.
		/// </summary>
		private const string DropdownlistDefaultSelectedValue = "-1";
        private const string SortByKey = "SortBy";
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";

        #endregion

        #region Properties

        /// <summary>
        /// Reads the stored direction without changing it, and falls back to "asc" when nothing is
        /// stored yet. It is used for every load except the one triggered by a sort click.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    return AscendingSortOrderKey;
                }
                else
                {
                    return ViewState[SortByKey].ToString();
                }
            }
        }

        /// <summary>
        /// The getter has a side effect: it flips the stored direction and returns the new value.
        /// With nothing stored it saves and returns "desc", because the implied current order was
        /// "asc". A column click therefore toggles direction even when the user switches to a
        /// different column.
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
                else
                {
                    string oldSortBy = ViewState[SortByKey].ToString();
                    if (oldSortBy == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if (oldSortBy == DescendingSortOrderKey)
                    {
                        ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }
                    else
                    {
                        // A stored value that is neither "asc" nor "desc" yields "asc" but stays
                        // in ViewState unchanged.
                        return AscendingSortOrderKey;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the column sent to the service as the order-by expression. It defaults to "name"
        /// until the first sort click stores the grid's sort expression.
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return "name";
                }
                else
                {
                    return (string)ViewState[SortExpressionKey];
                }
            }

            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        #endregion

        #region Page title and navigation

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmailSegment; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion

        #region Page Load
        /// <summary>
        /// The page OnLoad.
        /// </summary>
        /// <param name="e">
        /// The <see cref="T:System.EventArgs"/> object that contains the event data.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            // The pager is configured before the postback check so its page size matches the size
            // LoadSegments uses on every request.
            base.OnLoad(e);
            this.IntializePager();
            // Dropdown items and link URLs are only built on the first request; ViewState keeps
            // them afterwards, so adding them again would duplicate the items.
            if (!this.IsPostBack)
            {
                this.InitializeAddSegmentLink();
                this.LoadSegmentTypes();
                this.LoadCampaignStatusTypes();
                this.InitializeResaveBulkEmailSegmentLink();
            }

            // Runs on every request, including postbacks whose event handlers reload the grid
            // themselves after this call.
            this.LoadSegments(false);
        }

        #endregion

        #region Add Segment link
        /// <summary>
        /// Method to initialize the Add Segment Link control.
        /// </summary>
        private void InitializeAddSegmentLink()
        {
            // Users without Add permission on the segment subsystem get no add link at all, rather
            // than a disabled one.
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.Add))
            {
                this.lnkAddSegment.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSegment);
            }
            else
            {
                this.lnkAddSegment.Visible = false;
            }
        }

        /// <summary>
        /// Method to initialize the Resave Segment Link control.
        /// </summary>
        private void InitializeResaveBulkEmailSegmentLink()
        {
            // The resave link uses the same Add permission check as the add link.
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.Add))
            {
                this.lnkReSaveSegment.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ReSaveBulkEmailSegment);
            }
            else
            {
                this.lnkReSaveSegment.Visible = false;
            }
        }

        #endregion

        #region Pager
        /// <summary>
        /// The intialize pagers.
        /// </summary>
        private void IntializePager()
        {
            // Uses the same configured size as LoadSegments, so the pager's page count and the
            // fetched record range stay consistent.
            this.pagerSegments.RecordsPerPage = Configuration.GetDefaultPageSize();
            this.pagerSegments.PostBackPager = true;
        }

        /// <summary>
        /// Method to load the respective content based on the page number selected on the pager.
        /// </summary>
        protected void pagerSegment_PageIndexClick()
        {
            // Reloads with the stored sort direction; passing false keeps a page change from
            // toggling the order.
            this.LoadSegments(false);
        }

        #endregion

        #region Load Dropdownlist Data Management

        /// <summary>
        /// Method to load the segment types to the dropdown list
        /// </summary>
        private void LoadSegmentTypes()
        {
			// Each item shows the type's display name, and its value is the enum's integer written
			// with the invariant culture.
			this.ddlSegmentType.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Dynamic), ((int)SegmentType.Dynamic).ToString(CultureInfo.InvariantCulture)));
            this.ddlSegmentType.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.EmailList), ((int)SegmentType.EmailList).ToString(CultureInfo.InvariantCulture)));
            this.ddlSegmentType.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.FileUpload), ((int)SegmentType.FileUpload).ToString(CultureInfo.InvariantCulture)));
        }

		/// <summary>
		/// Method to load the campaign status to the dropdown list
		/// </summary>
		private void LoadCampaignStatusTypes()
		{
			// The values "1" and "2" are passed through unchanged as the campaign status filter,
			// and "All" becomes -1.
			this.campaignStatus.Items.Add(new ListItem("All", DropdownlistDefaultSelectedValue));
			this.campaignStatus.Items.Add(new ListItem("Active", "1"));
			this.campaignStatus.Items.Add(new ListItem("Inactive", "2"));
			// Index 1 preselects "Active", so the first load lists only active segments.
			this.campaignStatus.SelectedIndex = 1;
		}

        #endregion

        #region Data Management
        /// <summary>
        /// Method to load segments based on the configured page size.
        /// </summary>
        /// <param name="isSorting"></param>
        private void LoadSegments(bool isSorting)
        {
            int pageSize = Configuration.GetDefaultPageSize();
            int currentSiteId = AdminContext.Current.Site.Id;
            // The range is 1-based and inclusive. For example, page 3 with a page size of 20 gives
            // startIndex 41 and endIndex 60.
            int startIndex = (this.pagerSegments.CurrentPageNumber - 1) * pageSize + 1;
            int endIndex = startIndex + pageSize - 1;

			// Stays -1 when the selected campaign value does not parse as an integer.
			int campaignstatus = -1;
			int filterValue = 0;

            string filterByName = this.txtSegmentName.Text;
            // The selected index, not the item value, is what gets parsed. Index 0 leaves
            // segmentType null, so no type filter is applied, while index 2, for example, sends 2
            // to the service.
            string filterBySegmentType = this.ddlSegmentType.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            int intFilterBySegmentType = 0;
                        
			int? segmentType = null;

            // Get selected value of Segment filter.
            if (Int32.TryParse(filterBySegmentType, out intFilterBySegmentType) && intFilterBySegmentType > 0)
            {
                segmentType = intFilterBySegmentType;
            }

			if (Int32.TryParse(this.campaignStatus.SelectedValue, out filterValue))
			{
				campaignstatus = filterValue;
			}

            string orderByExpression = string.Empty;
            string orderByDirection = string.Empty;
            orderByExpression = this.CurrentSortExpression;

            // Only a sort click advances the direction; all other loads reuse the stored one.
            if (isSorting)
            {
                orderByDirection = this.NextSortOrder;
            }
            else
            {
                orderByDirection = this.CurrentSortOrder;
            }

			// Filtering, sorting and paging all happen in the service call, and the grid binds to
			// just the returned page.
			SegmentCollection collection = this._bulkEmailService.GetSegmentsBySiteIdFilteringAndPaging(currentSiteId, startIndex, endIndex, filterByName, segmentType, orderByExpression, orderByDirection, campaignstatus);
            this.gvSegmentList.DataSource = collection;
            this.gvSegmentList.DataBind();

            // The pager is rebuilt only when the service reports a total count; otherwise it keeps
            // its previous state.
            if (collection.TotalCount.HasValue)
            {
                this.pagerSegments.TotalRecords = collection.TotalCount.Value;
                this.pagerSegments.CreatePager();
            }
        }

		#endregion

        #region Using Events

        /// <summary>
        /// Event Handler to clear filters.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="T:System.Object"/> object that contains the event handler data.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.EventArgs"/> object that contains the event data.
        /// </param>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // Clears the name and type filters and returns to page 1. The campaign-status
            // selection is left as it is.
            this.txtSegmentName.Text = string.Empty;
            this.ddlSegmentType.SelectedValue = DropdownlistDefaultSelectedValue;
            this.pagerSegments.ResetCurrentPage();
            this.LoadSegments(false);
        }

        /// <summary>
        /// Event Handler for Apply Filters button.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="T:System.Object"/> object that contains the event handler data.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.EventArgs"/> object that contains the event data.
        /// </param>
        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // Returns to page 1 so the new filter does not land on a page number that is past the
            // end of the filtered results.
            this.pagerSegments.ResetCurrentPage();
            this.LoadSegments(false);
        }

        /// <summary>
        /// Event Handler to do stuff on each row binding of the Grid View List.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        protected void gvSegmentList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The cast yields null for header and footer rows, which have no data item, so only
            // data rows are filled.
            Segment dataItem = e.Row.DataItem as Segment;
            if (dataItem != null)
            {
                Label lblSegmentId = e.Row.FindControl("lblSegmentId") as Label;
                if (lblSegmentId != null)
                {
                    lblSegmentId.Text = dataItem.Id.ToString(CultureInfo.InvariantCulture);
                }

                Label lblSegmentName = e.Row.FindControl("lblSegmentName") as Label;
                if (lblSegmentName != null)
                {
                    // The name is HTML-encoded because a Label renders its text as raw markup.
                    lblSegmentName.Text = HttpUtility.HtmlEncode(dataItem.Name);
                }

                Label lblSegmentType = e.Row.FindControl("lblSegmentType") as Label;
                if (lblSegmentType != null)
                {
                    lblSegmentType.Text = EnumHelper.GetSegmentTypeName(dataItem.Type);
                }

                Label lblSegmentCreated = e.Row.FindControl("lblSegmentCreated") as Label;
                if (lblSegmentCreated != null)
                {
                    lblSegmentCreated.Text = dataItem.Created.ToString(CultureInfo.CurrentCulture);
                }

                Label lblSegmentModified = e.Row.FindControl("lblSegmentModified") as Label;
                if (lblSegmentModified != null)
                {
                    lblSegmentModified.Text = dataItem.Modified.ToString(CultureInfo.CurrentCulture);
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.Edit))
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("segid", dataItem.Id.ToString(CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSegment, parameters);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.Delete))
                    {
                        //Notification message will be shown on confirmation.
                        string confirmationMessageFormat = "return confirm('Are you sure you want to delete \"{0}\"?');";
                        // The name is JavaScript-string-encoded so quotes inside it cannot end the
                        // confirm() literal in the onclick attribute.
                        string confirmationMessage = string.Format(CultureInfo.InvariantCulture, confirmationMessageFormat, HttpUtility.JavaScriptStringEncode(dataItem.Name));
                        lbtnDelete.Attributes.Add("onclick", confirmationMessage);
                        // The segment id stored here is what gvSegmentList_RowCommand parses to
                        // find the segment to delete.
                        lbtnDelete.CommandArgument = dataItem.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        lbtnDelete.CssClass = lbtnDelete.CssClass + " disabled";
                    }
                }

                LinkButton cloneLinkButton = e.Row.FindControl("cloneLinkButton") as LinkButton;
                if (cloneLinkButton != null)
                {
                    // The clone button carries the segment id for the "clone" branch of
                    // gvSegmentList_RowCommand.
                    cloneLinkButton.CommandArgument = dataItem.Id.ToString(CultureInfo.InvariantCulture);
                }

                HyperLink lnkSegmentRules = e.Row.FindControl("lnkSegmentRules") as HyperLink;
                if (lnkSegmentRules != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.Edit))
                    {
                        // The current page number is passed to the rule-editor URL along with the
                        // segment id and type.
                        lnkSegmentRules.NavigateUrl = Navigation.GetSegmentRuleEditorPageUrl(dataItem.Id, dataItem.Type, pagerSegments.CurrentPageNumber);
                    }
                    else
                    {
                        lnkSegmentRules.Enabled = false;
                        lnkSegmentRules.CssClass = "disabled";
                    }
                }

                HyperLink lnkDownload = e.Row.FindControl("lnkDownload") as HyperLink;
                // A download link appears only for Dynamic segments when the user has View
                // permission; in every other case it is hidden.
                if (dataItem.Type == SegmentType.Dynamic && lnkDownload != null && AdminContext.IsAuthorized(AdminSubsystem.BulkEmailSegment, AdminOperation.View))
                {
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("segid", dataItem.Id.ToString(CultureInfo.InvariantCulture));
                    lnkDownload.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SegmentRecipientDownload, parameters);
                }
                else
                {
                    lnkDownload.Visible = false;
                }
            }
        }

        protected void gvSegmentList_RowCommand(object sender, CommandEventArgs e)
        {
            // Commands whose argument does not parse as an integer are ignored, and so are ids
            // with no matching segment.
            string segmentIdString = e.CommandArgument.ToString();
            int segmentId = 0;

            if (Int32.TryParse(segmentIdString, out segmentId))
            {
                Segment segment = this._bulkEmailService.GetSegment(segmentId);

                if (segment != null)
                {
                    if (e.CommandName == "DeleteSegment")
                    {
                        try
                        {
                            // After a successful delete the grid is reloaded, because the OnLoad
                            // binding already ran before this handler and still shows the deleted
                            // row.
                            this._bulkEmailService.DeleteSegment(segmentId);
                            this.LoadSegments(false);
                            NotifyHelper.SetMessage("Segment '" + segment.Name + "' deleted successfully.", "ok");
                        }
                        catch (DataException)
                        {
                            // Probably, there were some fields that are still referencing this segment, be it segment rules or assignment rules.
                            NotifyHelper.SetMessage("Segment '" + segment.Name + "' delete failed since it is in use.", "error");
                        }
                    }
                    else if (e.CommandName == "clone")
                    {
                        // The copy gets a prefixed name and the source's type, site and capped
                        // flag. Its recipients or rules are attached by the service call in the
                        // matching branch.
                        Segment segment1 = new Segment();
                        segment1.Name = "Copy of - " + segment.Name;
                        segment1.Type = segment.Type;
                        segment1.SiteId = segment.SiteId;
                        segment1.CappedApplicable = segment.CappedApplicable;

                        // File-upload and email-list segments are cloned by copying their stored
                        // email addresses into the new segment.
                        if (segment.Type == SegmentType.FileUpload || segment.Type == SegmentType.EmailList)
                        {
                            SegmentAdditionalEmailCollection segmentAdditionalEmailCollection = this._bulkEmailService.GetSegmentAdditionalEmailsBySegment(segmentId);
                            StringEntityCollection emailCollection = new StringEntityCollection();
                            emailCollection.AddRange(segmentAdditionalEmailCollection.Select((SegmentAdditionalEmail x) => x.Email));

                            // An empty address list saves nothing and only shows an error message.
                            if (emailCollection.Any())
                            {
                                this._bulkEmailService.SaveSegmentRecipients(segment1, emailCollection);
                                this.LoadSegments(false);
                                NotifyHelper.SetMessage("The segment '" + segment.Name + "' is cloned successfully.", "ok");
                            }
                            else
                            {
                                NotifyHelper.SetMessage("Cannot clone the segment since no email addresses exist in the list.", "error");
                            }
                        }
                        else if (segment.Type == SegmentType.Dynamic)
                        {
                            // Dynamic segments are cloned by copying their segment fields, and
                            // nothing is saved when the source has none.
                            SegmentFieldCollection segmentFieldCollection = this._bulkEmailService.GetSegmentFields(segmentId);
                            if (segmentFieldCollection.Any())
                            {
                                this._bulkEmailService.CloneExpressionTypeSegments(segment1, segmentFieldCollection);
                                this.LoadSegments(false);
                                NotifyHelper.SetMessage("The segment '" + segment.Name + "' is cloned successfully.", "ok");
                            }
                            else
                            {
                                NotifyHelper.SetMessage("Cannot assign the segment since no rules are defined in it.", "error");
                            }
                        }
                    }
                }
            }
        }

        protected void gvSegmentList_Sorting(object sender, GridViewSortEventArgs e)
        {
            // A new sort always restarts at page 1, and passing true advances the stored direction
            // through NextSortOrder.
            this.CurrentSortExpression = e.SortExpression;
            this.pagerSegments.ResetCurrentPage();
            this.LoadSegments(true);
        }

		#endregion
    }
}
