/*
 * Lists an admin's soft-deleted campaigns page by page and lets them permanently delete or restore
 * each one. Each load fetches the current pager page, binds it to the repeater, and passes the
 * total count to the pager. The item-bound handler fills each row's labels, its logs popup link,
 * and delete and restore buttons that carry the campaign id. The row command handler reads that id
 * back and either hard-deletes the campaign or sets it active again, then reloads the list so the
 * row disappears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class DeletedCampaignList : PageBase
    {
        BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        #region Controls
        protected Repeater deletedCampaignList;
        protected Pager pagerCampaign;
        protected Literal ltlNoCampaigns;
        #endregion

        #region Properties

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Delete; }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Campaign; }
        }

        /// <summary>
        /// The number of rows per page comes from configuration, not from the page.
        /// </summary>
        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// Kept in ViewState across postbacks. It defaults to 1 when the value is missing or empty,
        /// so the first page is 1-based.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !String.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }
            set { ViewState["PageIndex"] = value; }
        }
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The list loads on every request, postbacks included, so it already reflects the
            // current pager page before any command handler runs.
            LoadDeletedCampaigns();
            pagerCampaign.RecordsPerPage = PageSize;
            pagerCampaign.PostBackPager = false;
        }
        #endregion

        #region Methods
        private void LoadDeletedCampaigns()
        {
            // The pager's current page number is the source of truth; PageIndex simply mirrors it
            // before the query runs.
            PageIndex = pagerCampaign.CurrentPageNumber;
            CampaignCollection campaigns = _bulkEmailService.GetSoftDeletedCampaigns(SiteId, PageSize, PageIndex);
            deletedCampaignList.DataSource = campaigns;
            deletedCampaignList.DataBind();

            // The total count may be null; in that case the pager keeps whatever total it already
            // had.
            if (campaigns.TotalCount != null)
            {
                pagerCampaign.TotalRecords = campaigns.TotalCount.Value;
            }

            pagerCampaign.CreatePager();
        }
        #endregion

        #region Event Handlers

        protected void deletedCampaignList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Campaign campaign = e.Item.DataItem as Campaign;
            if (campaign != null)
            {
                CampaignType campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
                var lblId = e.Item.FindControl("lblId") as Label;
                lblId.Text = campaign.Id.ToString(CultureInfo.InvariantCulture);

                var lblName = e.Item.FindControl("lblName") as Label;
                lblName.Text = System.Web.HttpUtility.HtmlEncode(campaign.Name);

                var lblCreated = e.Item.FindControl("lblCreated") as Label;
                lblCreated.Text = campaign.Created.ToString(CultureInfo.InvariantCulture);

                var lblModified = e.Item.FindControl("lblModified") as Label;
                lblModified.Text = campaign.Modified.ToString(CultureInfo.InvariantCulture);

                var lblType = e.Item.FindControl("lblType") as Label;
                lblType.Text = campaignType.Name;

                // A date is shown only when the campaign was scheduled, and a rescheduled date
                // takes priority over the first one. Both use the en-US short "g" pattern, for
                // example 3/9/2024 4:05 PM.
                if (campaign.CampaignScheduledDate != null)
                {
                    var lblScheduledDate = e.Item.FindControl("lblScheduledDate") as Label;
                    lblScheduledDate.Text = campaign.CampaignRescheduledDate != null ? ((DateTime)campaign.CampaignRescheduledDate).ToString("g", CultureInfo.CreateSpecificCulture("en-us")) : ((DateTime)campaign.CampaignScheduledDate).ToString("g", CultureInfo.CreateSpecificCulture("en-us"));
                }

                var lblStatus = e.Item.FindControl("lblStatus") as Label;
                lblStatus.Text = EnumHelper.GetCampaignStatusName(campaign.Status);

                var lnkLogs = e.Item.FindControl("lnkLogs") as HyperLink;
                var parameters = new Dictionary<string, string>();
                parameters.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));
                lnkLogs.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ViewCampaignLogs, parameters);

                var lbtnDelete = e.Item.FindControl("lbtnDelete") as LinkButton;
                // Users without Delete rights see a disabled button with no command argument and
                // no confirmation prompt.
                if (AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Delete))
                {
                    string javaScriptText = "return confirm('Are you sure want to permanently delete {0}?');";
                    // The name is JavaScript-string-encoded before it goes into the confirm()
                    // call, so quotes in a campaign name cannot end the string early.
                    lbtnDelete.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, javaScriptText, System.Web.HttpUtility.JavaScriptStringEncode(campaign.Name)));
                    lbtnDelete.CommandArgument = campaign.Id.ToString();
                }
                else
                {
                    lbtnDelete.Enabled = false;
                    lbtnDelete.CssClass += " disabled";
                }

                var lbtnRestore = e.Item.FindControl("lbtnRestore") as LinkButton;
                // Restore always gets the id, whatever the user's delete permission.
                lbtnRestore.CommandArgument = campaign.Id.ToString();
            }
        }

        protected void deletedCampaignList_ItemCommand(object source, CommandEventArgs e)
        {
            int deletedCampaignId = 0;
            // An argument that is not numeric, or an id with no campaign behind it, is silently
            // ignored.
            if (Int32.TryParse(e.CommandArgument.ToString(), out deletedCampaignId))
            {
                Campaign deletedCampaign = _bulkEmailService.GetCampaign(deletedCampaignId);
                if (deletedCampaign != null)
                {
                    if (e.CommandName == "DeleteCampaign")
                    {
                        try
                        {
                            // This permanent delete is separate from the soft delete that put the
                            // campaign on this list, and restoring it afterwards is not possible.
                            _bulkEmailService.DeleteCampaign(deletedCampaignId);
                            LoadDeletedCampaigns();
                            NotifyHelper.SetMessage("Campaign '" + deletedCampaign.Name + "' Deleted.", "ok");
                        }
                        catch (System.Data.DataException dataEx)
                        {
                            Log.Error(dataEx);
                            NotifyHelper.SetMessage("Campaign '" + deletedCampaign.Name + "' Delete failed.", "error");
                        }

                    }
                    else if (e.CommandName == "RestoreCampaign")
                    {
                        try
                        {
                            // Restoring sets the campaign's status back to Active and logs the
                            // event; reloading then drops it from the deleted list.
                            _bulkEmailService.ToggleCampaignDeleteStatus(deletedCampaignId, StatusType.Active);
                            _bulkEmailService.LogCampaignEvent(deletedCampaign, CampaignLogEvent.CampaignRestored, string.Empty);
                            LoadDeletedCampaigns();
                            NotifyHelper.SetMessage("Campaign '" + deletedCampaign.Name + "' Restored.", "ok");
                        }
                        catch (System.Data.DataException dataEx)
                        {
                            Log.Error(dataEx);
                            NotifyHelper.SetMessage("Campaign '" + deletedCampaign.Name + "' Restore failed.", "error");
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Reloads the grid for the clicked page; LoadDeletedCampaigns reads the page number from
        /// the pager again itself.
        /// </summary>
        protected void pagerCampaign_PageIndexClick()
        {
            PageIndex = pagerCampaign.CurrentPageNumber;
            LoadDeletedCampaigns();
        }
        #endregion
    }
}
