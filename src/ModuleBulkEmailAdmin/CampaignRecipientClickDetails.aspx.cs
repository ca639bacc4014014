/*
 * Shows, for one campaign, which recipients clicked a chosen link in its emails. On first load the
 * drop-down is filled with every distinct URL clicked by recipients whose status is Click. The
 * paged grid then shows the recipients who clicked the selected URL, with first and last names
 * taken from matching public user profiles. Changing the URL resets the pager to the first page,
 * and pager clicks rerun the same query for the new page; the dialog changes no data and offers
 * only Ok.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using System.Collections.Specialized;



namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignRecipientClickDetails : DialogBase
    {
        private int _campaignId;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        protected DropDownList ddlUrls;
        protected GridView gvRecipientClickDetails;
        protected Pager pagerRecipients;

        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            int campaignId = 0;

            var campaignRequest = Request.QueryString["cmpid"];
            if (!string.IsNullOrEmpty(campaignRequest) && int.TryParse(campaignRequest, out campaignId))
            {
                _campaignId = campaignId;
            }

            // Wired on every request, not only the first, so pager clicks on a postback reach
            // pageIndex_Click.
            pagerRecipients.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);
            pagerRecipients.RecordsPerPage = PageSize;

            if (!IsPostBack)
            {
                DisplayRecipientClicksUrls();
                // SelectedIndex is -1 when no URL was clicked; the list query reads SelectedItem,
                // so it runs only when a URL is selected.
                if (ddlUrls.SelectedIndex != -1)
                {
                    DisplayRecipientClicksList();
                }
            }
        }

        protected void pageIndex_Click()
        {
            DisplayRecipientClicksList();
        }

        private void DisplayRecipientClicksUrls()
        {
            if (_campaignId > 0)
            {
                // === Get all recipents who clicked atleast one link in email
                var allClickedRecipients = _bulkEmailService.GetCampaignRecipients(_campaignId);
                CampaignRecipientCollection clickedRecipients = new CampaignRecipientCollection();
                foreach (var recipient in allClickedRecipients)
                {
                    // Keeps only recipients in Click status; their click URLs are then fetched one
                    // recipient at a time.
                    if (recipient.Status == CampaignRecipientStatus.Click)
                    {
                        clickedRecipients.Add(recipient);
                    }
                }

                // === Get all clicked urls
                var allRecipientCampaignClickUrls = new CampaignRecipientClickUrlCollection();
                foreach (var recipient in clickedRecipients)
                {
                    allRecipientCampaignClickUrls.AddRange(_bulkEmailService.GetCampaignRecipientClickUrls(recipient.Id));
                }

                // === Fill name value collection
                NameValueCollection availableRecipients = new NameValueCollection();
                foreach (var clickedUrl in allRecipientCampaignClickUrls)
                {
                    // NameValueCollection groups values under one key and compares keys
                    // case-insensitively by default, so a URL clicked by two recipients becomes a
                    // single entry.
                    availableRecipients.Add(clickedUrl.ClickUrl, clickedUrl.Id.ToString(CultureInfo.InvariantCulture));
                }

                // === Fill drop down
                for (int i = 0; i < availableRecipients.Count; i++)
                {
                    // Both the text and the value are the URL; the collected click ids are not
                    // used by the drop-down.
                    ddlUrls.Items.Add(new ListItem(availableRecipients.GetKey(i), availableRecipients.GetKey(i)));
                }
            }
        }

        private void DisplayRecipientClicksList()
        {
            if (_campaignId > 0)
            {
                // The range is 1-based and inclusive: page 3 with a page size of 20 gives 41 to
                // 60.
                int startIndex = ((pagerRecipients.CurrentPageNumber - 1) * PageSize) + 1;
                int endIndex = startIndex + PageSize - 1;

                var recipients = _bulkEmailService.GetClickedCampaignRecipientsWithPaging(_campaignId, ddlUrls.SelectedItem.Value, startIndex, endIndex);
                gvRecipientClickDetails.DataSource = recipients;
                gvRecipientClickDetails.DataBind();

                pagerRecipients.TotalRecords = recipients.TotalCount.Value;
                pagerRecipients.CreatePager();
            }
        }

        protected void ddlUrls_SelectedIndexChange(object sender, EventArgs e)
        {
            // Returns to page one so the range starts inside the new URL's results.
            pagerRecipients.ResetCurrentPage();
            DisplayRecipientClicksList();
        }

        protected void gvRecipientClickDetails_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var entity = e.Row.DataItem as CampaignRecipient;
            if (entity != null)
            {
                // The campaign is fetched for each row to get its SiteId, which scopes the public
                // user lookup by email.
                Campaign campaign = _bulkEmailService.GetCampaign(entity.CampaignId);
                string firstName = string.Empty;
                string lastName = string.Empty;

                PublicUser user = _userService.GetPublicUser(campaign.SiteId, entity.Email);
                // Names stay empty when no public user on the campaign's site has this email.
                if (user != null)
                {
                    PublicUserProfile userProfile = _userService.GetPublicUserProfileByUserId(user.Id);
                    firstName = userProfile.FirstName;
                    lastName = userProfile.LastName;
                }

                var ltlFirstName = e.Row.FindControl("ltlFirstName") as Literal;
                if (ltlFirstName != null)
                {
                    ltlFirstName.Text = firstName;
                }

                var ltlLastName = e.Row.FindControl("ltlLastName") as Literal;
                if (ltlLastName != null)
                {
                    ltlLastName.Text = lastName;
                }

                var ltlEmail = e.Row.FindControl("ltlEmail") as Literal;
                if (ltlEmail != null)
                {
                    // The email is HTML-encoded before it is written into the Literal.
                    ltlEmail.Text = Server.HtmlEncode(entity.Email);
                }
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                // No data changes in this dialog, so the parent is not asked to refresh.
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
            // Runs the base handling first, then raises the Ok dialog event.
            base.OnOk();
            OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
        }

        public override string Title
        {
            get
            {
                return "Recipient Click Statistics";
            }
        }
    }
}
