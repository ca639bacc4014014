/*
 * Resends an existing bulk email campaign to a comma-separated list of addresses typed into the
 * dialog. The send handler parses every entry and calls ResendEmail only when all of them are
 * valid and at least one exists. ResendEmail loads the campaign named by the "cmpid" query string,
 * builds its HTML body through the bulk email service, and mails each recipient from the
 * campaign's sender address. Send outcomes go back through dialog events, while input problems are
 * shown with the notify helper.
 */
using System;
using System.Net.Mail;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using VerticalPlatform.Core;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignResend : DialogBase
    {
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private EmailService _emailService = ServiceFactory.CreateService<EmailService>();
        /// <summary>
        /// Holds the parsed campaign id, so the query string is parsed once; it stays 0 while
        /// "cmpid" is missing or not an integer.
        /// </summary>
        private int _campaignId;
        private int CampaignId
        {
            get
            {
                string campaignIdText = Request.QueryString["cmpid"];
                int campaignId = 0;
                // With "cmpid=42" the first read stores 42 and later reads return it; because 0
                // means unset, a failed parse is retried on every access.
                if (_campaignId == 0 && !string.IsNullOrEmpty(campaignIdText) && int.TryParse(campaignIdText, out campaignId))
                {
                    _campaignId = campaignId;
                }

                return _campaignId;
            }
        }

        public override string Title
        {
            get { return "Resend Campaign"; }
        }

        public override DialogButtons Buttons
        {
            get { return DialogButtons.Save; }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }

        public override void OnOk()
        {
            base.OnOk();
            OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            string emails = txtEmailList.Text.Trim();            
            // An empty array lets blank input skip the loop and reach the "at least one email
            // address" message.
            string[] toList = new string[0];
            if (!string.IsNullOrEmpty(emails))
                toList = txtEmailList.Text.Trim().Split(',');
            
            MailAddressCollection allReceipents = new MailAddressCollection();
            bool invalidEmail = false;
            foreach (string toEmail in toList)
            {
                try
                {
                    MailAddress to = new MailAddress(toEmail.Trim());
                    allReceipents.Add(to);
                }
                catch (ArgumentException ex)
                {
                    invalidEmail = true;
                    Log.Error(ex);
                }
                catch (FormatException feex)
                {
                    invalidEmail = true;
                    Log.Error(feex);
                }
            }

            // One bad address blocks the entire send; each failure has already been logged on its
            // own.
            if (invalidEmail)
            {
                NotifyHelper.SetMessage("Invalid email addresses found.", "error");
            }
            else
            {
                if (allReceipents.Count > 0)
                {
                    ResendEmail(allReceipents);
                }
                else
                {
                    NotifyHelper.SetMessage("Please enter at least one email address.", "error");
                }
            }   
        }

        private void ResendEmail(MailAddressCollection emailList)
        {
            // When no campaign matches the id, the method ends without raising any dialog event.
            Campaign c = _bulkEmailService.GetCampaign(CampaignId);
       
            if (c != null)
            {
                string emailContent = GetEmailContent();

                if (!string.IsNullOrEmpty(emailContent))
                {
                    try
                    {
                        MailAddress from = new MailAddress(c.FromEmail);                        

                        // Each recipient gets a separate message; if a send throws DataException
                        // partway through, earlier recipients have already been mailed before the
                        // error event is raised.
                        foreach (MailAddress to in emailList)
                        {
                            _emailService.SendMail(from, to, c.Subject, emailContent, true, true);
                        }

                        // The Ok result is raised before the Info message that reports success.
                        OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
                        OnDialogEvent(this, DialogEventResult.Info, "Campaign resent to the entered emails.");
                    }
                    catch (DataException dataEx)
                    {
                        Log.Error(dataEx);
                        this.OnDialogEvent(this, DialogEventResult.Error, "Resending campaign failed.");
                    }
                }
                else
                {
                    this.OnDialogEvent(this, DialogEventResult.Error, "Email content creation failed.");
                }
            }
        }

        private string GetEmailContent()
        {
            string htmlContent = string.Empty;

            try
            {
                // On ServiceException the empty string is kept, which ResendEmail reports as a
                // content creation failure.
                htmlContent = _bulkEmailService.ProcessHtmlTemplate(CampaignId);
            }
            catch (ServiceException serviceEx)
            {
                Log.Error(serviceEx);
            }

            return htmlContent;
        }

    }

}
