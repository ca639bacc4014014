// Stand-in for the WiredMinds e-mail service, the outside bulk e-mail provider that sends the campaigns (it can't be had):
// a small working replacement that keeps the provider's mailing lists and campaigns as files in the folder of its parameter
// Folder (lists/<list id>.txt, one subscriber a line: e-mail, name, subscribed or unsubscribed, the time of the change, the
// interests; campaigns/<id>.xml), and sends a campaign's e-mails into the mail pickup folder of Web.config's mailSettings.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web.Hosting;
using VerticalPlatform.BulkEmail.Interfaces;

namespace WiredMinds.BulkEmail
{
    /// <summary>
    /// The WiredMinds provider, made by BulkEmailFactory with the parameters of the appSettings BulkEmail.WiredMinds.*.
    /// </summary>
    public class WiredMindsProvider : IBulkEmailProvider
    {
        private readonly string _folder;

        public WiredMindsProvider(NameValueCollection parameters)
        {
            string folder = parameters["Folder"] ?? "~/App_Data/BulkEmailProvider";
            _folder = folder.StartsWith("~/", StringComparison.Ordinal) ? HostingEnvironment.MapPath(folder) : folder;
            Directory.CreateDirectory(_folder);
        }

        public string GetProviderName()
        {
            return "WiredMinds";
        }

        public IMailingListManager GetMailingListManager()
        {
            return new MailingListManager(Path.Combine(_folder, "lists"));
        }

        public ICampaignManager GetCampaignManager()
        {
            return new CampaignManager(Path.Combine(_folder, "campaigns"));
        }

        public IScheduleManager GetScheduleManager()
        {
            return new CampaignManager(Path.Combine(_folder, "campaigns"), (MailingListManager)this.GetMailingListManager());
        }
    }
}
