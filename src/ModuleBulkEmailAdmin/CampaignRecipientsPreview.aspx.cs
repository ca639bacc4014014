/*
 * Shows a dialog that lists a campaign's recipients 50 at a time, with an optional email search.
 * OnInit reads the campaign id from "cmpid", wires the pager and renders the list only on the
 * first request. After that, pager clicks and the filter buttons rebuild the list. Each rebuild
 * computes a row range from the pager's current page, builds segment information, fetches a flat
 * string list from the service, pairs alternate entries for the grid and updates the pager total,
 * which the dialog title also shows.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Collections.Generic;
using System.Web.UI.WebControls;


namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignRecipientsPreview : DialogBase
    {
        private int _campaignId;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// This is the fixed page size. It is given to the pager as RecordsPerPage and drives the
        /// row-range calculation.
        /// </summary>
        private int PageSize
        {
            get { return 50; }
        }

        protected TextBox txtEmail;
        protected Button btnApply;
        protected Button btnRestFilter;
        protected GridView gvRecipients;
        protected Pager pagerRecipients;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            int campaignId = 0;

            var campaignRequest = Request.QueryString["cmpid"];
            if (!string.IsNullOrEmpty(campaignRequest) && int.TryParse(campaignRequest, out campaignId))
            {
                _campaignId = campaignId;
            }

            // The handler is attached on every request, postbacks included, so that pager clicks
            // raised on postback reach pageIndex_Click.
            pagerRecipients.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);
            pagerRecipients.RecordsPerPage = PageSize;

            // Postbacks do not rebind here, because the button and pager handlers rebind after the
            // pager state and filter text are restored.
            if (!IsPostBack)
            {
                DisplayCampaignRecipientPreviewList();
            }
        }

        private void DisplayCampaignRecipientPreviewList()
        {
            if (_campaignId > 0)
            {
                string emailToSearch = txtEmail.Text;
                // The range is 1-based and inclusive: page 3 gives startIndex 101 and endIndex
                // 150.
                int startIndex = ((pagerRecipients.CurrentPageNumber - 1) * PageSize) + 1;
                int endIndex = startIndex + PageSize - 1;

                var campaignSegmentInformation = _bulkEmailService.BuildCampaignSegmentInformation(_campaignId);
                // The service takes the search text between the start and end indexes, not after
                // them.
                var recipientsDetails = _bulkEmailService.GetCampaignRecipientsPreview(campaignSegmentInformation, startIndex, emailToSearch, endIndex);

                // A single entry cannot form a pair, so it is bound as a plain list.
                if (recipientsDetails.Count == 1)
                {
                    // === No recipietns found
                    gvRecipients.DataSource = recipientsDetails;
                    gvRecipients.DataBind();
                }
                else
                {
                    Dictionary<string, string> dicRecipients = new Dictionary<string, string>();
                    // Entries alternate key then value. For example [a, x, b, y, c] becomes {a: x,
                    // b: y, c: ""}. Dictionary.Add throws on a repeated key.
                    for (int i = 0; i < recipientsDetails.Count; i += 2)
                    {
                        if (recipientsDetails.Count > i + 1)
                        {
                            dicRecipients.Add(recipientsDetails[i], recipientsDetails[i + 1]);
                        }
                        else
                        {
                            dicRecipients.Add(recipientsDetails[i], string.Empty);
                        }
                    }

                    gvRecipients.DataSource = dicRecipients;
                    gvRecipients.DataBind();
                }

                // TotalCount is nullable, and .Value throws if the service left it unset.
                // TotalRecords must be set before CreatePager builds the page links.
                pagerRecipients.TotalRecords = recipientsDetails.TotalCount.Value;
                pagerRecipients.CreatePager();
            }
        }

        protected void pageIndex_Click()
        {
            DisplayCampaignRecipientPreviewList();
        }

        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            txtEmail.Text = string.Empty;
            // Resetting the page makes the unfiltered list start again from the first page.
            pagerRecipients.ResetCurrentPage();
            DisplayCampaignRecipientPreviewList();
        }

        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // An empty search box shows an error message, and the grid keeps its current contents.
            if (!string.IsNullOrEmpty(txtEmail.Text))
            {
                pagerRecipients.ResetCurrentPage();
                DisplayCampaignRecipientPreviewList();
            }
            else
            {
                NotifyHelper.SetMessage("Please enter text to search.", "error");
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Ok;
            }
        }

        public override void OnOk()
        {
            base.OnOk();
            OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
        }

        public override string Title
        {
            get
            {
                // The count is whatever the last list display stored in the pager, and it is 0 if
                // nothing has been displayed.
                return "Campaign Recipients Preview (" + pagerRecipients.TotalRecords + ")";
            }
        }
    }
}
