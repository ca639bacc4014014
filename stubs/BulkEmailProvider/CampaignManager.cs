// Stand-in for the WiredMinds e-mail service (see WiredMindsProvider.cs): its campaigns, one file a campaign, and their
// sending, which writes each e-mail into the mail pickup folder of Web.config's mailSettings.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.Hosting;
using System.Xml.Serialization;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.BulkEmail.Interfaces;

namespace WiredMinds.BulkEmail
{
    /// <summary>
    /// The campaigns (campaigns/&lt;id&gt;.xml) and their sending: a scheduled campaign is sent at once to the subscribed members of
    /// its list who have its interest, one e-mail each.
    /// </summary>
    public class CampaignManager : ICampaignManager, IScheduleManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ProviderCampaign));

        private readonly string _folder;
        private readonly MailingListManager _lists;

        public CampaignManager(string folder, MailingListManager lists = null)
        {
            _folder = folder;
            _lists = lists;
            Directory.CreateDirectory(_folder);
        }

        public string SaveCampaign(ProviderCampaign campaign)
        {
            if (string.IsNullOrEmpty(campaign.ProviderCampaignId) || !File.Exists(this.CampaignFile(campaign.ProviderCampaignId)))
            {
                campaign.ProviderCampaignId = "wm-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            }

            using (FileStream stream = File.Create(this.CampaignFile(campaign.ProviderCampaignId)))
            {
                Serializer.Serialize(stream, campaign);
            }

            return campaign.ProviderCampaignId;
        }

        public void DeleteCampaign(string providerCampaignId)
        {
            File.Delete(this.CampaignFile(providerCampaignId));
        }

        public void SendTestEmails(string providerCampaignId, StringCollection emails)
        {
            ProviderCampaign campaign = this.Load(providerCampaignId);
            foreach (string email in emails)
            {
                Send(campaign, new MailAddress(email), "[Test] " + campaign.Subject);
            }
        }

        public void ScheduleCampaign(string providerCampaignId, DateTime scheduleTime)
        {
            ProviderCampaign campaign = this.Load(providerCampaignId);
            foreach (var subscriber in _lists.SubscribersWithInterest(campaign.ListId, campaign.Interest))
            {
                Send(campaign, new MailAddress(subscriber.Key, subscriber.Value), campaign.Subject);
            }
        }

        private static void Send(ProviderCampaign campaign, MailAddress to, string subject)
        {
            using (MailMessage message = new MailMessage(new MailAddress(campaign.FromEmail, campaign.FromName), to))
            using (SmtpClient client = new SmtpClient())
            {
                message.Subject = subject;
                message.Body = campaign.HtmlContent;
                message.IsBodyHtml = true;
                if (!string.IsNullOrEmpty(campaign.TextContent))
                {
                    message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(campaign.TextContent, null, "text/plain"));
                }

                SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                if (settings != null && settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    string folder = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = folder.StartsWith("~", StringComparison.Ordinal) ? HostingEnvironment.MapPath(folder) : folder;
                    Directory.CreateDirectory(client.PickupDirectoryLocation);
                }

                client.Send(message);
            }
        }

        private ProviderCampaign Load(string providerCampaignId)
        {
            string file = this.CampaignFile(providerCampaignId);
            if (!File.Exists(file))
            {
                throw new BulkEmailException(string.Format(CultureInfo.InvariantCulture, "No campaign {0} at WiredMinds.", providerCampaignId));
            }

            using (FileStream stream = File.OpenRead(file))
            {
                return (ProviderCampaign)Serializer.Deserialize(stream);
            }
        }

        private string CampaignFile(string providerCampaignId)
        {
            if (string.IsNullOrEmpty(providerCampaignId) || providerCampaignId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new BulkEmailException("No campaign " + providerCampaignId + " at WiredMinds.");
            }

            return Path.Combine(_folder, providerCampaignId + ".xml");
        }
    }
}
