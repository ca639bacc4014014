/*
 * Checks lists of e-mail addresses and sends mail through System.Net.Mail, with delivery
 * configured from the application's mailSettings section. SendEmailToReviewAuthor loads one row
 * for an article: its title, its site, its first author, that author's gift card and the first
 * review-type templates. It picks a subject and template from the e-mail type, fills the
 * template's marks with HTML-encoded values and passes the message to the static Send. The
 * SendMail overloads build their own messages, and they also end in Send. Send sets up the pickup
 * folder and a fallback sender before handing off to SmtpClient.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Templating;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// E-mail addresses, and the e-mails to the authors of reviews (System.Net.Mail, set in Web.config).
    /// </summary>
    public class EmailService
    {
        /// <summary>
        /// Whitespace counts as a separator, so a list with one address per line also splits;
        /// RemoveEmptyEntries drops the empty pieces that runs such as ", " leave behind.
        /// </summary>
        private static readonly char[] Separators = { ',', ';', ' ', '\r', '\n', '\t' };

        /// <summary>
        /// True when each address of the list (separated by commas, semicolons or spaces) is a valid e-mail address; an empty list is valid.
        /// </summary>
        public bool ValidateEmails(string emails)
        {
            // A null list is treated like an empty one, so the loop is skipped and the method
            // returns true.
            foreach (string email in (emails ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    if (new MailAddress(email).Address != email)
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the author of a review the e-mail of its kind: the confirmation or published template of the review's type (ERB
        /// marks review.title, author.first_name, author.last_name, site.name, gift_card are filled in), or the notes of a gift
        /// voucher or payment. Nothing is sent when the review has no author with an e-mail address.
        /// </summary>
        public void SendEmailToReviewAuthor(int articleId, ReviewEmailType emailType)
        {
            // The two subselects take the lowest-sort_order review_type for the article's site and
            // article type. The inner join on article_author means an article without an author
            // yields no row. ORDER BY with LIMIT 1 keeps only the first author by sort_order, then
            // by id.
            var review = DataAccess.QuerySingle(
                "SELECT a.article_title, s.site_name, au.first_name, au.last_name, au.email, aa.gift_card_id, " +
                "(SELECT rt.confirmation_email_template FROM review_type rt WHERE rt.site_id = a.site_id AND rt.article_type_id = a.article_type_id ORDER BY rt.sort_order LIMIT 1) AS confirmation, " +
                "(SELECT rt.published_email_template FROM review_type rt WHERE rt.site_id = a.site_id AND rt.article_type_id = a.article_type_id ORDER BY rt.sort_order LIMIT 1) AS published " +
                "FROM article a JOIN site s ON s.site_id = a.site_id JOIN article_author aa ON aa.article_id = a.article_id JOIN author au ON au.author_id = aa.author_id " +
                "WHERE a.article_id = @articleId ORDER BY aa.sort_order, aa.article_author_id LIMIT 1",
                new { articleId },
                r => new
                {
                    Title = r.Get<string>("article_title"),
                    SiteName = r.Get<string>("site_name"),
                    FirstName = r.Get<string>("first_name"),
                    LastName = r.Get<string>("last_name"),
                    Email = r.Get<string>("email"),
                    GiftCard = r.Get<string>("gift_card_id"),
                    Confirmation = r.Get<string>("confirmation"),
                    Published = r.Get<string>("published")
                });
            // No matching row, or an author with a blank e-mail, ends the call quietly without
            // sending anything.
            if (review == null || string.IsNullOrWhiteSpace(review.Email))
            {
                return;
            }

            string subject;
            string template;
            // Published and ReviewPublished share one branch. Every other value falls to the
            // default branch, which uses a built-in voucher template. A null template column from
            // the database falls back to the ScriptingContent default for that kind.
            switch (emailType)
            {
                case ReviewEmailType.Confirmation:
                    subject = "Please verify your review";
                    template = review.Confirmation ?? ScriptingContent.GetDefaultReviewConfirmationEmailTemplate();
                    break;
                case ReviewEmailType.Published:
                case ReviewEmailType.ReviewPublished:
                    subject = "Your review is published";
                    template = review.Published ?? ScriptingContent.GetDefaultReviewPublishedEmailTemplate();
                    break;
                default:
                    subject = "Thank you for your review";
                    template = "<p>Dear <%= author.first_name %>,</p>\n<p>Thank you for your review <strong><%= review.title %></strong>. " +
                        "Your gift voucher: <%= gift_card %>.</p>\n<p><%= site.name %></p>";
                    break;
            }

            Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "review.title", review.Title },
                { "author.first_name", review.FirstName },
                { "author.last_name", review.LastName },
                { "site.name", review.SiteName },
                { "gift_card", review.GiftCard }
            };
            // Matches "<%= name %>" with optional spaces, where the name is made of word
            // characters and dots. Known names are replaced by their HTML-encoded value, with null
            // becoming empty. For example, FirstName "Ann & Co" becomes "Ann &amp; Co". An unknown
            // mark such as "<%= foo %>" is left in the body unchanged.
            string body = Regex.Replace(template, @"<%=\s*([\w.]+)\s*%>", match =>
            {
                string value;
                return values.TryGetValue(match.Groups[1].Value, out value) ? HttpUtility.HtmlEncode(value ?? string.Empty) : match.Value;
            });

            // From is left unset here so that Send supplies the configured sender address.
            using (MailMessage message = new MailMessage { Subject = subject, Body = body, IsBodyHtml = true })
            {
                message.To.Add(review.Email);
                Send(message);
            }
        }

        /// <summary>
        /// Sends the message from the address to the addresses: one message to all, or one to each when sendSeparately.
        /// </summary>
        public void SendMail(MailAddress from, MailAddressCollection to, string subject, string body, bool isBodyHtml, bool sendSeparately, IEnumerable<Attachment> attachments = null)
        {
            // With sendSeparately, each address becomes a one-element group, so three addresses
            // mean three messages. Otherwise the whole collection forms one group, and everyone
            // receives a single message.
            foreach (IEnumerable<MailAddress> recipients in sendSeparately ? to.Select(address => (IEnumerable<MailAddress>)new[] { address }) : new[] { (IEnumerable<MailAddress>)to })
            {
                using (MailMessage message = new MailMessage { From = from, Subject = subject, Body = body, IsBodyHtml = isBodyHtml })
                {
                    foreach (MailAddress address in recipients)
                    {
                        message.To.Add(address);
                    }

                    foreach (Attachment attachment in attachments ?? Enumerable.Empty<Attachment>())
                    {
                        // The same attachments are reused for every message, and an earlier send
                        // reads their streams to the end, so seekable streams are rewound first.
                        if (attachment.ContentStream.CanSeek)
                        {
                            attachment.ContentStream.Position = 0;
                        }

                        message.Attachments.Add(attachment);
                    }

                    Send(message);
                    // Disposing a MailMessage also disposes its attachments. Clearing the
                    // collection first keeps the caller's attachments open for the next group and
                    // for the caller.
                    message.Attachments.Clear();
                }
            }
        }

        /// <summary>
        /// Sends the message from the address to the address.
        /// </summary>
        public void SendMail(MailAddress from, MailAddress to, string subject, string body, bool isBodyHtml, bool sendSeparately)
        {
            // With a single recipient, sendSeparately changes nothing, and no attachments are
            // passed.
            this.SendMail(from, new MailAddressCollection { to }, subject, body, isBodyHtml, sendSeparately);
        }

        /// <summary>
        /// Sends the message as Web.config's mailSettings say, from their address; a pickup folder under the site (~/...) is
        /// made when missing.
        /// </summary>
        public static void Send(MailMessage message)
        {
            // The section is read on every call, so it can be null when no smtp element is
            // configured.
            SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // The parameterless SmtpClient reads the same mailSettings for host and credentials on
            // its own. Only the pickup folder is overridden below, so that "~" paths can be
            // mapped.
            using (SmtpClient client = new SmtpClient())
            {
                if (settings != null && settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    string folder = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    // Site-relative "~" paths are mapped to a physical folder through the hosting
                    // environment; other paths are used as written.
                    folder = folder.StartsWith("~", StringComparison.Ordinal) ? HostingEnvironment.MapPath(folder) : folder;
                    // CreateDirectory does nothing when the folder already exists, so this is safe
                    // to run on each send.
                    Directory.CreateDirectory(folder);
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = folder;
                }

                if (message.From == null)
                {
                    // When no section or no from attribute is configured, a fixed local fallback
                    // address is used as the sender.
                    message.From = new MailAddress(settings == null || string.IsNullOrEmpty(settings.From) ? "evlarix@localhost" : settings.From);
                }

                client.Send(message);
            }
        }
    }
}
