/*
 * Lists the email campaigns tied to one vendor in a repeater, with three tabs (all vendor-related,
 * content-associated, vendor-specific), a date filter for the all tab, and a pager. OnInit binds
 * the all tab on every request. The click handlers then reload the grid for the tab named by a
 * button's command argument, or for the tab kept in hdnCurrentCommand. The current page lives in
 * ViewState, while the filter dates are instance fields that ValidateDateRange refills from the
 * text boxes whenever a request needs them. Each bound row also gets an HTML summary of the
 * vendor's products and solutions linked to that campaign.
 */
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorReportsControl : ControlBase
    {
        #region Services

        /// <summary>
        /// Each control instance creates its own services through the factory. The bulk email
        /// service supplies campaign lists and types, and the product and content services supply
        /// the data used to narrow a campaign's content to this vendor.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion

        #region privateMembers
        /// <summary>
        /// These command names are stored in hdnCurrentCommand and compared in LoadCampaigns and
        /// SetGridTitle. A tab's CommandArgument, read in lbtn_Click, must equal one of them, or no
        /// campaigns load and no title is set.
        /// </summary>
        private const string CommandNameForAllCampaigns = "All";
        private const string CommandNameContentAssociatedCampaigns = "Content";
        private const string CommandNameVendorSpecificCampaigns = "Specific";
        /// <summary>
        /// Only ValidateDateRange sets these, and they are not persisted. On a postback that does
        /// not call it, both stay null and LoadCampaigns uses the unfiltered all-campaigns query.
        /// </summary>
        private DateTime? _startDate = null;
        private DateTime? _endDate = null;

        #region protectedMembers
        protected HyperLink lnkAddCampaign;
        protected LinkButton lbtnScheduledCampaigns;
        protected LinkButton lbtnContentAssociatedCampaigns;
        protected LinkButton lbtnVendorSpecificCampaigns;
        protected TextBox txtStartDate;
        protected TextBox txtEndDate;
        protected Button btnfilter;
        protected Button btnReset;
        protected Literal ltlTotalCount;
        protected Repeater rptCampaignList;
        protected Pager pagerReport;
        protected Label lblMessage;
        /// <summary>
        /// Holds the active command across postbacks so that a pager click reloads the same tab.
        /// </summary>
        protected HiddenField hdnCurrentCommand;
        #endregion

        #endregion

        #region Protected members
        /// <summary>
        /// Runs on every request, postbacks included, so the all tab is bound first and a later
        /// event handler rebinds the grid for its own tab or filter. The pager size is set before
        /// LoadCampaigns so that visibility and title math use the configured page size.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SetControlData();
            pagerReport.RecordsPerPage = PageSize;
            hdnCurrentCommand.Value = CommandNameForAllCampaigns;

            LoadCampaigns(CommandNameForAllCampaigns);
            SetActiveLinkButton(lbtnScheduledCampaigns);

            bool isCampaignProductAccess = AdminContext.IsAuthorized(AdminSubsystem.PromotionCampaigns, AdminOperation.View);

            // Without view permission on promotion campaigns, the add-campaign link is hidden
            // instead of being given a URL.
            if (isCampaignProductAccess)
            {
                SetCampaignPopupUrl(lnkAddCampaign);
            }
            else
            {
                lnkAddCampaign.Visible = false;
            }
        }

        /// <summary>
        /// Passes the model's vendor id under the dshvid key, formatted invariantly so the digits
        /// don't vary by culture.
        /// </summary>
        private static void SetCampaignPopupUrl(HyperLink lnkCampaign)
        {
            Dictionary<string, string> queryParams = new Dictionary<string, string>();
            queryParams.Add("dshvid", VendorInfoModel.Vendor.Id.ToString(CultureInfo.InvariantCulture));
            lnkCampaign.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCampaign, queryParams);
        }

        /// <summary>
        /// Resets all three tabs to the base class, then adds active to the chosen tab, which ends
        /// up as vendor_tab_button active.
        /// </summary>
        private void SetActiveLinkButton(LinkButton lbtnTab)
        {
            string cssNormal = "vendor_tab_button";
            string cssActive = cssNormal + " active";

            lbtnContentAssociatedCampaigns.CssClass = cssNormal;
            lbtnScheduledCampaigns.CssClass = cssNormal;
            lbtnVendorSpecificCampaigns.CssClass = cssNormal;
            lbtnTab.CssClass = cssActive;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Reads the vid query value on each access and returns 0 when it is missing or not an
        /// integer. The queries receive that 0 unchanged.
        /// </summary>
        private int VendorId
        {
            get
            {
                int actId = 0;
                int retVal;

                if (int.TryParse(Request.QueryString["vid"], out retVal))
                {
                    actId = retVal;
                }

                return actId;
            }
        }

        /// <summary>
        /// Re-read from configuration on each access. It serves as the query page size and is also
        /// used in the pager visibility and title calculations.
        /// </summary>
        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// One-based page number kept in ViewState so it survives postbacks. It reads as 1 when
        /// nothing, or an empty value, has been stored.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int indexNumber = 1;

                if (this.ViewState["PageIndex"] != null && !string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                {
                    indexNumber = Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return indexNumber;
            }
            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }

        private void SetControlData()
        {
            Vendor vendor = VendorInfoModel.Vendor;

            // A vendor id of 0 disables the three tabs, so tab clicks cannot switch lists.
            if (vendor.Id == 0)
            {
                lbtnContentAssociatedCampaigns.Enabled = false;
                lbtnScheduledCampaigns.Enabled = false;
                lbtnVendorSpecificCampaigns.Enabled = false;
            }
        }

        /// <summary>
        /// Fills one repeater row. Each control is looked up by ID and skipped when absent. The
        /// campaign type name costs one service call per row.
        /// </summary>
        protected void rptCampaignList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Campaign campaign = e.Item.DataItem as Campaign;

            if (campaign != null)
            {
                Label lblId = e.Item.FindControl("lblId") as Label;
                if (lblId != null)
                {
                    lblId.Text = campaign.Id.ToString(CultureInfo.InvariantCulture);
                }

                Label lblName = e.Item.FindControl("lblName") as Label;
                if (lblName != null)
                {
                    lblName.Text = campaign.Name;
                }

                Label lblCampaignType = e.Item.FindControl("lblCampaignType") as Label;

                if (lblCampaignType != null)
                {
                    CampaignType campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
                    lblCampaignType.Text = campaignType.Name;
                }

                Label lblScheduledDate = e.Item.FindControl("lblScheduledDate") as Label;
                if (lblScheduledDate != null)
                {
                    // Null dates show a fixed placeholder text. Set dates use the current
                    // culture's short date and short time pattern.
                    if (campaign.CampaignScheduledDate.HasValue)
                    {
                        lblScheduledDate.Text = campaign.CampaignScheduledDate.Value.ToString("g", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        lblScheduledDate.Text = "Not Scheduled";
                    }
                }

                Label lblRescheduledDate = e.Item.FindControl("lblRescheduledDate") as Label;
                if (lblRescheduledDate != null)
                {
                    if (campaign.CampaignRescheduledDate.HasValue)
                    {
                        lblRescheduledDate.Text = campaign.CampaignRescheduledDate.Value.ToString("g", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        lblRescheduledDate.Text = "Not Scheduled";
                    }
                }

                Label lblDeployedDate = e.Item.FindControl("lblDeployedDate") as Label;
                if (lblDeployedDate != null)
                {
                    if (campaign.CampaignDeployedDate.HasValue)
                    {
                        lblDeployedDate.Text = campaign.CampaignDeployedDate.Value.ToString("g", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        lblDeployedDate.Text = "Not Deployed";
                    }
                }

                Label lblEnabled = e.Item.FindControl("lblEnabled") as Label;
                if (lblEnabled != null)
                {
                    lblEnabled.Text = campaign.Enabled.ToString();
                }

                Label lblStatus = e.Item.FindControl("lblStatus") as Label;
                if (lblStatus != null)
                {
                    lblStatus.Text = campaign.Status.ToString();
                }

                Literal ltlSummary = e.Item.FindControl("ltlSummary") as Literal;
                TableCell tblColClick = e.Item.FindControl("tblColClick") as TableCell;

                // The click column is shown only when the row has a summary literal to fill.
                if (ltlSummary != null)
                {
                    ltlSummary.Text = GetCampaignContentData(campaign);
                    tblColClick.Visible = true;
                }
                else
                {
                    tblColClick.Visible = false;
                }
            }
        }

        /// <summary>
        /// Picks the query by command. The all command uses the date-filtered query only when both
        /// filter dates are set. An unknown command keeps the empty collection and ends at the
        /// no-campaigns message. The pager total changes only when the result reports a total, and
        /// the pager is rebuilt before the repeater binds.
        /// </summary>
        private void LoadCampaigns(string command)
        {
            CampaignCollection campaigns = new CampaignCollection();

            if (command == CommandNameContentAssociatedCampaigns)
            {
                campaigns = _bulkEmailService.GetCampaignWithVendorAssociatedContentsBySiteIdVendorId(AdminContext.Current.Site.Id, VendorId, PageSize, PageIndex);
            }
            else if (command == CommandNameVendorSpecificCampaigns)
            {
                campaigns = _bulkEmailService.GetCampaignsVendorSpecificByVendorId(AdminContext.Current.Site.Id, VendorId, PageSize, PageIndex);
            }
            else if (command == CommandNameForAllCampaigns && _startDate != null && _endDate != null)
            {
                campaigns = _bulkEmailService.GetFilteredVendorRelatedCampaigns(AdminContext.Current.Site.Id, VendorId, _startDate, _endDate, PageSize, PageIndex);
            }
            else if (command == CommandNameForAllCampaigns)
            {
                campaigns = _bulkEmailService.GetCampaignsOrderedByScheduledDate(AdminContext.Current.Site.Id, VendorId, PageSize, PageIndex);
            }

            if (campaigns.TotalCount.HasValue)
            {
                pagerReport.TotalRecords = campaigns.TotalCount.Value;
            }

            pagerReport.CreatePager();
            rptCampaignList.DataSource = campaigns;
            rptCampaignList.DataBind();

            if (campaigns != null && campaigns.Count > 0)
            {
                rptCampaignList.Visible = true;
                SetGridTitle(pagerReport, command);
                // The pager is hidden when the records fit below one full page, for example 15
                // records with a page size of 20.
                if (pagerReport.TotalRecords < PageSize)
                {
                    pagerReport.Visible = false;
                }
                else
                {
                    pagerReport.Visible = true;
                }

                lblMessage.Visible = false;
            }
            else
            {
                ltlTotalCount.Visible = false;
                rptCampaignList.Visible = false;
                pagerReport.Visible = false;
                lblMessage.Visible = true;

                lblMessage.Text = "There are no campaigns in the selected criteria.";
            }
        }

        /// <summary>
        /// Counts the rows on the current page as the total minus the rows on earlier pages, capped
        /// at one page. With 45 records and a page size of 20, page 1 gives 45, capped to 20 (20 of
        /// 45). Page 3 gives 45 - 40 = 5 (5 of 45).
        /// </summary>
        private void SetGridTitle(Pager pager, string commandArgument)
        {
            ltlTotalCount.Visible = true;
            int totalCountPerPage = pager.TotalRecords - (pager.CurrentPageNumber - 1) * PageSize;

            if (totalCountPerPage > PageSize)
            {
                totalCountPerPage = PageSize;
            }

            string totalCountText = totalCountPerPage.ToString(CultureInfo.InvariantCulture) + " of " + pager.TotalRecords.ToString(CultureInfo.InvariantCulture);

            if (commandArgument == CommandNameContentAssociatedCampaigns)
            {
                ltlTotalCount.Text = "Content Associated Campaigns : " + totalCountText;
            }
            else if (commandArgument == CommandNameVendorSpecificCampaigns)
            {
                ltlTotalCount.Text = "Vendor Specific Campaigns : " + totalCountText;
            }
            else if (commandArgument == CommandNameForAllCampaigns)
            {
                ltlTotalCount.Text = "All Vendor Related Campaigns : " + totalCountText;
            }
        }

        /// <summary>
        /// Renders the product summary and then the solution summary into one string. Either part
        /// is empty when the vendor has no matching content of that type.
        /// </summary>
        private string GetCampaignContentData(Campaign campaign)
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            HtmlTextWriter htw = new HtmlTextWriter(sw);

            GetContentSummary(campaign.Id, htw, ContentType.Product);
            GetContentSummary(campaign.Id, htw, ContentType.Solution);

            return sw.ToString();
        }

        /// <summary>
        /// Fetches the campaign's content of the given type, passing 0 as the content id, and keeps
        /// only the items linked to this vendor. It writes them as a div with a bold heading and a
        /// list. The heading appends s to the type name, so Product gives Associated Products:.
        /// Names are HTML-encoded, and nothing is written when no items remain.
        /// </summary>
        private void GetContentSummary(int campaignId, HtmlTextWriter writer, ContentType contentType)
        {
            CampaignContentDataCollection contentData = new CampaignContentDataCollection();

            contentData = _bulkEmailService.GetCampaignContentDataByCampaignIdContentIdContentType(campaignId, 0, contentType);
            contentData = GetCurrentVendorAssociatedContentData(contentData, contentType);

            if (contentData.Count > 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                writer.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.WriteEncodedText("Associated " + contentType.ToString() + "s:");
                writer.RenderEndTag();

                writer.RenderBeginTag(HtmlTextWriterTag.Ul);

                foreach (CampaignContentData content in contentData)
                {

                    writer.RenderBeginTag(HtmlTextWriterTag.Li);
                    writer.WriteEncodedText(_contentService.GetContentName(contentType, content.ContentId));
                    writer.RenderEndTag(); //li
                }

                writer.RenderEndTag(); //ul
                writer.RenderEndTag(); //div
            }
        }

        /// <summary>
        /// Returns a new collection, in original order, of the content items whose ContentId
        /// matches one of the vendor's products or a solution associated with the vendor on the
        /// current site. The inner break adds each item at most once, even when several
        /// associations match. Any other content type, or a vendor with no associations, yields an
        /// empty collection.
        /// </summary>
        private CampaignContentDataCollection GetCurrentVendorAssociatedContentData(CampaignContentDataCollection contentData, ContentType contentType)
        {
            CampaignContentDataCollection newContentData = new CampaignContentDataCollection();

            if (contentType == ContentType.Product)
            {
                ProductVendorCollection productVendors = _productService.GetProductVendorsByVendorId(VendorId);

                if (productVendors.Count > 0)
                {
                    foreach (CampaignContentData data in contentData)
                    {
                        foreach (ProductVendor productVendor in productVendors)
                        {
                            if (productVendor.ProductId == data.ContentId)
                            {
                                newContentData.Add(data);
                                break;
                            }
                        }
                    }
                }
            }
            else if (contentType == ContentType.Solution)
            {
                ContentToContentCollection solutionVendorAssociations = _contentService.GetContentAssociations(ContentType.Solution, ContentType.Vendor, VendorId, AdminContext.Current.Site.Id);

                if (solutionVendorAssociations.Count > 0)
                {
                    foreach (CampaignContentData content in contentData)
                    {
                        foreach (ContentToContent solutionVendorAssociation in solutionVendorAssociations)
                        {
                            if (solutionVendorAssociation.ContentId == content.ContentId)
                            {
                                newContentData.Add(content);
                                break;
                            }
                        }
                    }
                }
            }

            return newContentData;
        }

        /// <summary>
        /// Shared handler for the three tabs. It resets paging to page 1, marks the clicked tab,
        /// remembers its command for later pager clicks and loads that tab. The date boxes are
        /// cleared afterwards. No filter was validated in this request, so an all-tab load here is
        /// unfiltered.
        /// </summary>
        protected void lbtn_Click(object sender, EventArgs e)
        {
            LinkButton lbtn = sender as LinkButton;

            if (lbtn != null)
            {
                pagerReport.CurrentPageNumber = 1;
                PageIndex = 1;
                SetActiveLinkButton(lbtn);
                hdnCurrentCommand.Value = lbtn.CommandArgument;
                LoadCampaigns(lbtn.CommandArgument);
                ResetFilterControls();
            }
        }

        /// <summary>
        /// Clears both the ViewState page and the pager's own page, along with the date boxes.
        /// </summary>
        private void ResetFilterControls()
        {
            PageIndex = 1;
            pagerReport.ResetCurrentPage();
            txtStartDate.Text = string.Empty;
            txtEndDate.Text = string.Empty;
        }

        /// <summary>
        /// Only a complete, valid range switches to the all tab and reloads from page 1 with the
        /// stored dates. Otherwise the grid keeps what OnInit bound.
        /// </summary>
        protected void btnfilter_Click(object sender, EventArgs e)
        {
            if (ValidateDateRange())
            {
                SetActiveLinkButton(lbtnScheduledCampaigns);
                hdnCurrentCommand.Value = CommandNameForAllCampaigns;
                PageIndex = 1;
                pagerReport.ResetCurrentPage();
                LoadCampaigns(CommandNameForAllCampaigns);
            }
        }

        /// <summary>
        /// ValidateDateRange is not called here, so the filter fields stay null and the all tab
        /// reloads unfiltered.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            ResetFilterControls();
            hdnCurrentCommand.Value = CommandNameForAllCampaigns;
            LoadCampaigns(CommandNameForAllCampaigns);
        }

        /// <summary>
        /// Can return true only when both boxes hold text, and on success it stores the parsed
        /// dates for LoadCampaigns. If exactly one box is filled, it shows a message; if both are
        /// blank, it clears them. Both of those cases return false.
        /// </summary>
        private bool ValidateDateRange()
        {
            bool validRange = true;
            DateTime? startDate = null;
            DateTime? endDate = null;
            int minValue = 1753;

            if (!string.IsNullOrEmpty(txtStartDate.Text) && !string.IsNullOrEmpty(txtEndDate.Text))
            {
                DateTime value;

                if (DateTime.TryParse(txtStartDate.Text, out value))
                {
                    // Years up to and including 1753 are rejected, so a date within 1753 itself
                    // fails.
                    if (value.Year <= minValue)
                    {
                        NotifyHelper.SetMessage("Invalid start date.", "error");
                        validRange = false;
                    }
                    else
                    {
                        startDate = value;
                    }
                }

                if (DateTime.TryParse(txtEndDate.Text, out value))
                {
                    if (value.Year <= minValue)
                    {
                        NotifyHelper.SetMessage("Invalid end date.", "error");
                        validRange = false;
                    }
                    else
                    {
                        endDate = value;
                    }
                }

                // A nullable comparison is false when either side is null, so this error arises
                // only when both dates parsed and the start is later. Equal dates pass.
                if (startDate > endDate)
                {
                    NotifyHelper.SetMessage("End date must be greater than start date.", "error");
                    validRange = false;
                }
                else
                {
                    _startDate = startDate;
                    _endDate = endDate;
                }
                // Both boxes get the active class whenever both were filled, whatever the outcome.
                txtEndDate.CssClass = " active";
                txtStartDate.CssClass = " active";
            }
            else if (((!string.IsNullOrEmpty(txtStartDate.Text.Trim()) && string.IsNullOrEmpty(txtEndDate.Text.Trim())) || (string.IsNullOrEmpty(txtStartDate.Text.Trim()) && !string.IsNullOrEmpty(txtEndDate.Text.Trim()))))
            {
                NotifyHelper.SetMessage("Please enter both start and end dates.", "error");
                validRange = false;
            }
            else
            {
                txtStartDate.Text = string.Empty;
                txtEndDate.Text = string.Empty;
                validRange = false;
            }

            return validRange;
        }

        /// <summary>
        /// The pager keeps its own page number, which is copied into ViewState here. The dates are
        /// revalidated to refill the filter fields lost since the previous request, and the tab
        /// remembered in hdnCurrentCommand is reloaded.
        /// </summary>
        protected void pagerReport_PageIndexClick()
        {
            PageIndex = pagerReport.CurrentPageNumber;
            ValidateDateRange();
            LoadCampaigns(hdnCurrentCommand.Value);
        }

        #endregion
    }

}
