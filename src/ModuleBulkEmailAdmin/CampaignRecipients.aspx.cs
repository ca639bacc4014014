/*
 * Lists, page by page, the recipients of one campaign whose status matches the 'cuaction' query
 * value, with names from matching public user profiles on the current admin site. OnInit reads the
 * campaign id and the status, wires the pager on every request, and fills the grid on first load;
 * later page clicks refill it. Before the paged service call, the requested status is widened into
 * a comma-separated list of status numbers.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;



namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignRecipients : DialogBase
    {
        private int _campaignId;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        /// <summary>
        /// Numeric CampaignRecipientStatus from the query; 0 when the value is missing or is not an
        /// integer.
        /// </summary>
        private int _campaignRecipientStatus;

        protected GridView gvRecipients;
        protected Pager pagerRecipients;

        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            int campaignId = 0;
            int recipientStatus = 0;

            var campaignRequest = Request.QueryString["cmpid"];
            if (!string.IsNullOrEmpty(campaignRequest) && int.TryParse(campaignRequest, out campaignId))
            {
                _campaignId = campaignId;
            }

            var recipientsRequest = Request.QueryString["cuaction"];
            if (!string.IsNullOrEmpty(recipientsRequest) && int.TryParse(recipientsRequest, out recipientStatus))
            {
                _campaignRecipientStatus = recipientStatus;
            }

            // The handler is attached on every request so that page clicks on a postback are
            // handled.
            pagerRecipients.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);
            pagerRecipients.RecordsPerPage = PageSize;

            if (!IsPostBack)
            {
                DisplayCampaignRecipientList();
            }
        }

        private void DisplayCampaignRecipientList()
        {
            // Nothing is shown unless both a campaign id and a status above 0 were supplied.
            if (_campaignId > 0 && _campaignRecipientStatus > 0)
            {
                // The range is 1-based and inclusive: page 2 with a page size of 25 gives 26 to
                // 50.
                int startIndex = ((pagerRecipients.CurrentPageNumber - 1) * PageSize) + 1;
                int endIndex = startIndex + PageSize - 1;

                StringBuilder recipientStatuesList = new StringBuilder();

                recipientStatuesList.Append(_campaignRecipientStatus);

                // Sent also covers Click and Open recipients, and PendingToSend and Processing
                // each include the other; any other status stays alone. For example, Sent yields
                // the Sent, Click and Open numbers joined by commas.
                CampaignRecipientStatus recipientStauts = (CampaignRecipientStatus)_campaignRecipientStatus;
                if (recipientStauts == CampaignRecipientStatus.Sent)
                {
                    recipientStatuesList.Append("," + ((int)CampaignRecipientStatus.Click));
                    recipientStatuesList.Append("," + ((int)CampaignRecipientStatus.Open));
                }
                else if (recipientStauts == CampaignRecipientStatus.PendingToSend)
                {
                    recipientStatuesList.Append("," + ((int)CampaignRecipientStatus.Processing));
                }
                else if (recipientStauts == CampaignRecipientStatus.Processing)
                {
                    recipientStatuesList.Append("," + ((int)CampaignRecipientStatus.PendingToSend));
                }

                var recipients = _bulkEmailService.GetCampaignRecipientsWithPaging(_campaignId, recipientStatuesList.ToString(), startIndex, endIndex);
                gvRecipients.DataSource = recipients;
                gvRecipients.DataBind();

                // The pager total comes from the count returned with the page, not from the number
                // of rows shown.
                pagerRecipients.TotalRecords = recipients.TotalCount.Value;
                pagerRecipients.CreatePager();
            }
        }

        protected void gvRecipients_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var entity = e.Row.DataItem as CampaignRecipient;
            if (entity != null)
            {
                string firstName = string.Empty;
                string lastName = string.Empty;

                // Looks up the public user by email on the admin's current site; names stay empty
                // when none is found.
                PublicUser user = _userService.GetPublicUser(AdminContext.Current.Site.Id, entity.Email);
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
                    // The email is HTML-encoded before it is written out.
                    ltlEmail.Text = Server.HtmlEncode(entity.Email);
                }
            }
        }

        protected void pageIndex_Click()
        {
            DisplayCampaignRecipientList();
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                // This listing changes no data, so the parent is not refreshed on close.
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
                return "Campaign Recipients";
            }
        }
    }
}
