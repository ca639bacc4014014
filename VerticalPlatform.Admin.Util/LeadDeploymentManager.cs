/*
 * Both public Deploy calls funnel into one private Deploy. It checks the site's deployment e-mail,
 * filters the given lead ids down to the site's Verified leads, and then handles them vendor by
 * vendor. For each vendor it collects usable addresses, writes the CSV built by ToCsv to disk and
 * mails it. Only after the send does it mark that vendor's leads Deployed. A vendor without
 * addresses is skipped and makes the result false, while the other vendors still go out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace VerticalPlatform.Admin.Util
{
    /// <summary>
    /// Sends a site's verified leads to their vendors: for each vendor, a CSV file of its leads, written to the folder given, goes
    /// as the attachment of the site's deployment e-mail (LeadDeployData) to the vendor's e-mail addresses (EmailService.Send, as the
    /// configuration's mail settings say); the leads sent become Deployed.
    /// </summary>
    public class LeadDeploymentManager
    {
        private readonly int _siteId;
        /// <summary>
        /// The three services are created once per manager and shared by every Deploy call on it.
        /// </summary>
        private readonly LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private readonly ContactService _contactService = ServiceFactory.CreateService<ContactService>();
        private readonly EmailService _emailService = ServiceFactory.CreateService<EmailService>();

        public LeadDeploymentManager(int siteId)
        {
            _siteId = siteId;
        }

        /// <summary>
        /// Sends the verified ones of the leads; false when the site has no deployment e-mail or a vendor has no e-mail address.
        /// </summary>
        public bool Deploy(List<int> leadIds, string saveLeadDirPath)
        {
            return this.Deploy(null, leadIds, saveLeadDirPath);
        }

        /// <summary>
        /// Sends the verified ones of the vendor's (-1: any vendor's) leads among those given.
        /// </summary>
        public bool Deploy(int vendorId, List<int> leadIds, string saveLeadDirPath)
        {
            // The cast to int? makes this call bind to the private overload; without it, the call
            // would bind to this method and recurse without end.
            return this.Deploy((int?)vendorId, leadIds, saveLeadDirPath);
        }

        private bool Deploy(int? vendorId, List<int> leadIds, string saveLeadDirPath)
        {
            LeadDeployData deployData = _leadService.GetLeadDeployData(_siteId);
            // Without a From address nothing is filtered, written or sent, so no lead changes
            // status.
            if (deployData == null || string.IsNullOrEmpty(deployData.FromEmail))
            {
                Log.Error("the site " + _siteId.ToString(CultureInfo.InvariantCulture) + " has no lead deployment e-mail.", "Lead deployment");
                return false;
            }

            bool deployed = true;
            // Ids that aren't the site's or aren't Verified are dropped silently. When a vendor
            // other than -1 is given, ids of other vendors are dropped too. If none remain, the
            // loop never runs and the result is true.
            IEnumerable<LeadDeployInformation> leads = _leadService.GetLeadDeployInformation(leadIds)
                .Where(l => l.Lead.SiteId == _siteId && l.Lead.LeadStatus == LeadStatus.Verified && (!vendorId.HasValue || vendorId == -1 || l.Lead.VendorId == vendorId.Value));
            foreach (IGrouping<int, LeadDeployInformation> vendorLeads in leads.GroupBy(l => l.Lead.VendorId))
            {
                List<Email> emails = _contactService.GetEmailCollection(ContactEntityType.Vendor, vendorLeads.Key)
                    .Where(e => e.Enabled && !string.IsNullOrWhiteSpace(e.EmailAddress) && _emailService.ValidateEmails(e.EmailAddress)).ToList();
                if (emails.Count == 0)
                {
                    Log.Error("the vendor " + vendorLeads.Key.ToString(CultureInfo.InvariantCulture) + " has no e-mail address.", "Lead deployment");
                    // This vendor's leads keep their Verified status, so a later run can send them
                    // once an address exists.
                    deployed = false;
                    continue;
                }

                // The name carries the site, the vendor and the UTC time to the second, e.g.
                // Leads_3_42_ followed by fourteen digits. A second run for the same vendor in the
                // same second overwrites the earlier file.
                string filePath = Path.Combine(saveLeadDirPath, string.Format(
                    CultureInfo.InvariantCulture, "Leads_{0}_{1}_{2:yyyyMMddHHmmss}.csv", _siteId, vendorLeads.Key, DateTime.UtcNow));
                System.IO.File.WriteAllText(filePath, ToCsv(vendorLeads), Encoding.UTF8);

                // Disposing the message also disposes the attachment, which releases the CSV file
                // it opened.
                using (MailMessage message = new MailMessage())
                {
                    message.From = new MailAddress(deployData.FromEmail, deployData.FromName);
                    foreach (Email email in emails)
                    {
                        message.To.Add(email.EmailAddress);
                    }

                    message.Subject = deployData.Subject ?? string.Empty;
                    message.Body = deployData.Body ?? string.Empty;
                    message.Attachments.Add(new Attachment(filePath));
                    EmailService.Send(message);
                }

                // This is reached only after Send returns, so if sending throws, this vendor's
                // leads stay Verified and later vendors aren't processed. The ids go as one comma
                // list, e.g. "101,102".
                _leadService.UpdateLeadList(string.Join(",", vendorLeads.Select(l => l.Lead.Id.ToString(CultureInfo.InvariantCulture))), LeadStatus.Deployed);
            }

            return deployed;
        }

        private static string ToCsv(IEnumerable<LeadDeployInformation> leads)
        {
            // CRLF ends every row, the header included.
            StringBuilder csv = new StringBuilder("Lead Id,Created,Product,Name,Address,Phone,E-mail\r\n");
            foreach (LeadDeployInformation lead in leads)
            {
                string[] values =
                {
                    lead.Lead.Id.ToString(CultureInfo.InvariantCulture),
                    lead.Lead.Created.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    lead.Product == null ? string.Empty : lead.Product.Name,
                    lead.Profile == null ? string.Empty : lead.Profile.GetName(),
                    lead.Profile == null ? string.Empty : lead.Profile.GetAddress(),
                    lead.Profile == null ? string.Empty : lead.Profile.PhoneNumber,
                    lead.User == null ? string.Empty : lead.User.Email
                };
                // Every field is quoted and inner quotes are doubled, so He said "hi" becomes "He
                // said ""hi""". Null fields become "", and commas inside a field don't split it.
                csv.Append(string.Join(",", values.Select(v => "\"" + (v ?? string.Empty).Replace("\"", "\"\"") + "\""))).Append("\r\n");
            }

            return csv.ToString();
        }
    }
}
