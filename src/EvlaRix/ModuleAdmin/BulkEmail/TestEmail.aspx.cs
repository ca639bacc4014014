/*
 * Lets an admin send a preview of a bulk email campaign to a comma-separated list of typed
 * addresses plus any campaign owners ticked in a grid. The campaign id is read once from the
 * "cmpid" query string and cached, and each send path re-fetches the campaign by that id. On the
 * first request OnLoad fills the sending-option dropdown according to campaign status and binds
 * the owners grid; the row handler stores each owner's membership email in the row checkbox's
 * "value" attribute. On Ok, SendTestEmail validates the typed addresses, appends the ticked owner
 * emails, then hands the list to either the platform mailer, which renders the template, or the
 * provider path, which updates the campaign on the provider, saves it, then sends.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net.Mail;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Class To Handle Test Emails
    /// </summary>
    public partial class TestEmail : DialogBase
    {
        /// <summary>
        /// The services are created once per page instance, so every method of one request shares
        /// the same two service objects.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private EmailService _emailService = ServiceFactory.CreateService<EmailService>();
        /// <summary>
        /// Each of these two strings is both the text and the value of a dropdown item, and
        /// SendTestEmail compares SelectedValue against them, so each must stay identical in both
        /// places.
        /// </summary>
        private const string VerticalPlatformOption = "Vertical Platform";
        private const string EmailProviderOption = "Campaign Monitor";
        /// <summary>
        /// Zero doubles as "not yet resolved", so CampaignId only caches a non-zero parsed id.
        /// </summary>
        private int _campaignId;

        /// <summary>
        /// Gets or sets the campaign id.
        /// </summary>
        /// <value>
        /// The campaign id.
        /// </value>
        private int CampaignId
        {
            get
            {
                // A missing, non-numeric or literal "0" cmpid leaves the field at zero, so the
                // query string is re-read on each access and 0 is returned; for example
                // "cmpid=abc" fails TryParse and yields 0.
                if (_campaignId == 0)
                {
                    string campaignId = Request.QueryString["cmpid"];
                    int cmpId = 0;

                    if (!String.IsNullOrEmpty(campaignId))
                    {
                        if (Int32.TryParse(campaignId, out cmpId))
                        {
                            _campaignId = cmpId;
                        }
                    }
                }

                return _campaignId;
            }
        }

        /// <summary>
        /// Gets the dialog title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            get
            {
                return "Send Test Email";
            }
        }

        /// <summary>
        /// Gets the buttons to be displayed in the dialog ribbon.
        /// </summary>
        /// <value>
        /// The buttons.
        /// </value>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Ok;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to refresh parent on close.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if to refresh parent on close; otherwise, <c>false</c>.
        /// </value>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called when page loads.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Options and owner rows are built only on the first request; on the Ok postback the
            // dropdown selection and grid checkboxes come from the controls' restored state rather
            // than a fresh load.
            if (!IsPostBack)
            {
                LoadSendingOptions();
                LoadCampaignOwners();
            }
        }

        /// <summary>
        /// Method to Load Sending Option
        /// </summary>
        private void LoadSendingOptions()
        {
            // If no campaign is found, no option is added; with an empty dropdown SelectedValue
            // matches neither option, so SendTestEmail later sends nothing.
            var campaign = _bulkEmailService.GetCampaign(CampaignId);

            if (campaign != null)
            {
                // A Sent or Completed campaign gets a disabled dropdown with no items, so neither
                // send path can be chosen.
                if (campaign.Status == CampaignStatus.Sent || campaign.Status == CampaignStatus.Completed)
                {
                    ddlSendingOptions.Enabled = false;
                }
                else if (campaign.Status == CampaignStatus.Processed || campaign.Status == CampaignStatus.DesignGenerated ||
                    campaign.Status == CampaignStatus.Certification
                    || campaign.Status == CampaignStatus.Finalized
                    || campaign.Status == CampaignStatus.Cancelled)
                {
                    // These statuses offer only the platform mailer; every other status falls to
                    // the else branch and gets both, with the platform option first and so
                    // selected by default.
                    ddlSendingOptions.Items.Add(new ListItem(VerticalPlatformOption, VerticalPlatformOption));
                }
                else
                {
                    ddlSendingOptions.Items.Add(new ListItem(VerticalPlatformOption, VerticalPlatformOption));
                    ddlSendingOptions.Items.Add(new ListItem(EmailProviderOption, EmailProviderOption));
                }
            }
        }

        /// <summary>
        /// Called on Ok click.
        /// </summary>
        public override void OnOk()
        {
            // The base Ok handling runs before the send, so any work it does precedes the address
            // validation below.
            base.OnOk();

            SendTestEmail();
        }

        /// <summary>
        /// Method to send test emails.
        /// </summary>
        private void SendTestEmail()
        {
            string emailList = txtEmailList.Text.Trim();
            // Starting from an empty array means a blank textbox yields no typed addresses,
            // leaving ticked owners as the only possible recipients.
            string[] addresses = new string[0];

            if (!string.IsNullOrEmpty(emailList))
            {
                addresses = txtEmailList.Text.Trim().Split(',');
            }

            MailAddressCollection mailAddressList = new MailAddressCollection();
            bool hasInvalidEmails = false;

            if (addresses != null && addresses.Length > 0)
            {
                //Validate email addresses
                foreach (string address in addresses)
                {
                    // The loop keeps going after a bad entry, so every invalid address is logged
                    // before the single error message is shown.
                    try
                    {
                        MailAddress email = new MailAddress(address);
                        mailAddressList.Add(email);
                    }
                    catch (ArgumentException ex)
                    {
                        hasInvalidEmails = true;
                        Log.Error(ex);
                    }
                    catch (FormatException ex)
                    {
                        hasInvalidEmails = true;
                        Log.Error(ex);
                    }
                }
            }

            // Any invalid typed address stops the whole send before owner emails are even
            // collected.
            if (hasInvalidEmails)
            {
                NotifyHelper.SetMessage("Invalid email addresses found.", "error");
            }
            else
            {
                try
                {
                    // Owner emails are read back from checkbox attributes; a null or malformed
                    // value throws here and is treated like an invalid typed address.
                    AddSelectedCampaignOwnerEmails(mailAddressList);
                }
                catch (ArgumentException ex)
                {
                    hasInvalidEmails = true;
                    Log.Error(ex);
                }
                catch (FormatException ex)
                {
                    hasInvalidEmails = true;
                    Log.Error(ex);
                }

                if (hasInvalidEmails)
                {
                    NotifyHelper.SetMessage("Invalid email addresses found.", "error");
                }
                else if (mailAddressList.Count > 0)
                {
                    if (ddlSendingOptions.SelectedValue == EmailProviderOption)
                    {
                        SendTestEmailThroughEmailProvider(mailAddressList);
                    }
                    else if (ddlSendingOptions.SelectedValue == VerticalPlatformOption)
                    {
                        SendTestEmailThroughVerticalPlatform(mailAddressList);
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Please select/enter at least one email address.", "error");
                }
            }
        }

        /// <summary>
        /// Method to send test email through vertical platform
        /// </summary>
        private void SendTestEmailThroughVerticalPlatform(MailAddressCollection emailList)
        {
            // The campaign is fetched again so the subject and sender reflect the stored record at
            // send time.
            var campaign = _bulkEmailService.GetCampaign(CampaignId);

            if (campaign != null)
            {
                // An empty result means the template either produced nothing or failed to process,
                // since GetEmailContent swallows its errors.
                string emailContent = GetEmailContent();

                if (!string.IsNullOrEmpty(emailContent))
                {
                    try
                    {
                        // For example, a campaign subject "Spring Offers" goes out as "Spring
                        // Offers - Preview".
                        string subject = campaign.Subject + " - Preview";
                        MailAddress fromEmail = new MailAddress(campaign.FromEmail);

                        _emailService.SendMail(fromEmail, emailList, subject, emailContent, true, true, null);

                        // The success event is logged before the dialog result is raised, so the
                        // campaign log records each test send.
                        _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.TestEmailSent, "Sent through vertical platform");
                        OnDialogEvent(this, DialogEventResult.OkButtonSucceeded, "Test email sent to the entered emails", true);
                    }
                    catch (DataException ex)
                    {
                        // Only a DataException is turned into a logged failure event and a failed
                        // dialog result here.
                        _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.TestEmailSendingFailed, "Tried through vertical platform. " + ex.Message);
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.OkButtonFailed, "Test email send failed.");
                    }
                }
                else
                {
                    // This is reached when GetEmailContent returned an empty string, including
                    // after a swallowed ServiceException.
                    OnDialogEvent(this, DialogEventResult.OkButtonFailed, "Email content creation failed.");
                }
            }
        }

        /// <summary>
        /// Method to send test email through campaign monior
        /// </summary>
        private void SendTestEmailThroughEmailProvider(MailAddressCollection emailList)
        {
            var campaign = _bulkEmailService.GetCampaign(CampaignId);

            // This path needs a campaign already linked to the provider; without a
            // ProviderCampaignId it reports a generic failure and sends nothing.
            if (campaign != null && !string.IsNullOrEmpty(campaign.ProviderCampaignId))
            {
                // The provider helper takes plain address strings, so only the Address part of
                // each MailAddress is kept and display names are dropped.
                StringCollection emails = new StringCollection();

                foreach (MailAddress item in emailList)
                {
                    emails.Add(item.Address);
                }

                try
                {
                    //Update Email Template
                    Stopwatch stopWatch = Stopwatch.StartNew();

                    // The provider id returned by the update replaces the stored one and is saved
                    // before the test send, so the send and later operations use the campaign as
                    // it now exists on the provider.
                    campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                    long timeElapsed = stopWatch.ElapsedMilliseconds;

                    stopWatch.Stop();

                    _bulkEmailService.SaveCampaign(campaign);
                    BulkEmailProviderHelper.SendTestEmailsThroughProvider(campaign, emails);
                    // The logged time is the update duration in milliseconds, for example "Time :
                    // 840".
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.TestEmailSent, "Sent through email provider. Time : " + timeElapsed.ToString());

                    OnDialogEvent(this, DialogEventResult.OkButtonSucceeded, "Test email sent successfully.", true);
                }
                catch (BulkEmailConfigurationException ex)
                {
                    // Configuration and general bulk email errors are handled alike: a failure
                    // event, an error log, and the exception message shown in the dialog.
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.TestEmailSendingFailed, "Tried through email provider. " + ex.Message);
                    Log.Error(ex);
                    OnDialogEvent(this, DialogEventResult.OkButtonFailed, "Test email sending failed. " + ex.Message);
                }
                catch (BulkEmailException ex)
                {
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.TestEmailSendingFailed, "Tried through email provider. " + ex.Message);
                    Log.Error(ex);
                    OnDialogEvent(this, DialogEventResult.OkButtonFailed, "Test email sending failed. " + ex.Message);
                }
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.OkButtonFailed, "Test email sending failed.");
            }
        }

        /// <summary>
        /// Method to get processed email content from template
        /// </summary>
        private string GetEmailContent()
        {
            // Only the exact value "text" selects the text template; a missing or any other
            // "ettype" value renders the HTML template.
            string emailType = Request.QueryString["ettype"];

            string emailContent = string.Empty;

            try
            {
                //Do Processing
                if (emailType == "text")
                {
                    emailContent = _bulkEmailService.ProcessTextTemplate(CampaignId);
                }
                else
                {
                    emailContent = _bulkEmailService.ProcessHtmlTemplate(CampaignId);
                }
            }
            catch (ServiceException ex)
            {
                // The exception is logged and swallowed, so the caller gets an empty string and
                // reports content creation failure.
                Log.Error(ex);
            }

            return emailContent;
        }

        /// <summary>
        /// Method to load campaign owners.
        /// </summary>
        private void LoadCampaignOwners()
        {
            // The owners grid is bound to this campaign's user information, and the owners section
            // is hidden when the list is empty.
            CampaignUserInformationCollection campaignUserInformationList = _bulkEmailService.GetCampaignUserInformationList(CampaignId);
            gvOwnerEmails.DataSource = campaignUserInformationList;
            gvOwnerEmails.DataBind();

            if (campaignUserInformationList.Count == 0)
            {
                divCampaignOwners.Visible = false;
            }
        }

        /// <summary>
        /// Event handler for campaign owners gridview row data bound
        /// </summary>
        protected void gvOwnerEmails_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped because only data rows carry a
            // CampaignUserInformation item.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var campaignUserInformation = (CampaignUserInformation)e.Row.DataItem;

                if (campaignUserInformation != null)
                {
                    if (campaignUserInformation.User != null)
                    {
                        // The owner's membership record supplies both the displayed user name and
                        // the email; if the lookup returns null, the row keeps no value attribute.
                        var user = Membership.GetUser(campaignUserInformation.User.AspnetUserId);

                        if (user != null)
                        {
                            var ltlOwner = e.Row.FindControl("ltlOwner") as Literal;

                            if (ltlOwner != null)
                            {
                                ltlOwner.Text = user.UserName;
                            }

                            var chkSelect = e.Row.FindControl("chkSelect") as CheckBox;

                            if (chkSelect != null)
                            {
                                // Storing the email in the checkbox attribute lets
                                // AddSelectedCampaignOwnerEmails read it on postback without
                                // querying membership again.
                                chkSelect.Attributes.Add("value", user.Email);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to Add selected campaign owner's emails to the mail address collection
        /// </summary>
        private void AddSelectedCampaignOwnerEmails(MailAddressCollection mailAddressList)
        {
            //Add Selected campaign owner's email address
            foreach (GridViewRow row in gvOwnerEmails.Rows)
            {
                // Non-data rows have no checkbox to inspect, so only data rows are examined.
                if (row.RowType == DataControlRowType.DataRow)
                {
                    var chkSelect = row.FindControl("chkSelect") as CheckBox;

                    if (chkSelect != null && chkSelect.Checked)
                    {
                        // If the row handler set no value attribute, this constructor receives
                        // null and throws an ArgumentException subtype, which SendTestEmail
                        // catches and reports as invalid addresses.
                        MailAddress email = new MailAddress(chkSelect.Attributes["value"]);
                        mailAddressList.Add(email);
                    }
                }
            }
        }
    }
}
