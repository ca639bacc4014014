/*
 * Covers review types, their e-mail templates and the review workflow, using the fixture ids
 * 930001 to 930003. A review type saves only with an article template that belongs to the chosen
 * article type. The e-mail designer keeps a template only when its script parses, and otherwise
 * leaves the stored one unchanged. A review can be accepted at once but is published only once
 * verified. Publishing mails the author, which Mailed detects in the pickup folder. A payment's
 * gift card code then shows on the review and in the dashboard.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J15: review types, their e-mail templates, and a review's way from accepted to published and paid.
    public class J15Reviews
    {
        /// <summary>
        /// pconid values for DialogHost.
        /// </summary>
        private const int AddEditReviewTypePopup = 18;
        private const int SendReviewPaymentPopup = 182;
        private const string ReviewTypeId = "930001"; // data.sql: review type, article type and template of the reviews

        [Fact]
        public void ReviewTypeIsAddedAndItsEmailTemplateSavedWhenItsScriptIsWhole()
        {
            using (Browser browser = Content.Admin())
            {
                string name = Content.Unique("Reviews");
                // Inserts a bare article type into the demo site; RETURNING gives its new id.
                string bare = Site.Sql("INSERT INTO article_type (site_id, article_type) SELECT site_id, '" + name + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING article_type_id");
                // Adds a template article under that bare type, so the check below can show that
                // the dialog leaves it out.
                string loose = Site.Sql("INSERT INTO article (site_id, article_type_id, article_title, is_article_template) SELECT site_id, " + bare + ", '" + name +
                    "', TRUE FROM site WHERE site_name = 'EvlaRix Demo' RETURNING article_id");
                // Choosing the article type is a postback that refills articleTemplateList.
                browser.Get("/DialogHost.aspx?pconid=" + AddEditReviewTypePopup).PostBack("articleTypes", "articleTypes", bare);
                Assert.DoesNotContain(browser.Options("articleTemplateList"), o => o.Key == loose); // a template without an article type template
                // Saving with no template chosen must give the validation message.
                browser.Submit("btnSave", "reviewTypeName", name, "reviewTitle", "Reviews of products", "sortOrder", "3");
                Assert.True(browser.Has("Please select an article template."), browser.Html);
                // The save is retried with the fixture type and its template, both 930001.
                browser.Get("/DialogHost.aspx?pconid=" + AddEditReviewTypePopup).PostBack("articleTypes", "articleTypes", "930001")
                    .Submit("btnSave", "reviewTypeName", name, "reviewTitle", "Reviews of products", "sortOrder", "3", "articleTemplateList", "930001");
                browser.Get("/ModuleAdmin/Reviews/ReviewTypeList.aspx");
                Assert.True(browser.Has(name) && browser.Has("Review test template"), browser.Html);

                // rtet=1 picks the confirmation e-mail of fixture review type 930001.
                string designer = "/ModuleAdmin/Reviews/ReviewEmailDesigner.aspx?rtid=" + ReviewTypeId + "&rtet=1"; // ReviewEmailType.Confirmation
                string template = "<p>Thanks, <%= author.first_name %>: we've got " + name + "</p>";
                browser.Get(designer).Submit("saveButton", "emailTemplate", template);
                // A good save leaves the designer for the review type list.
                Assert.True(browser.At("/ReviewTypeList.aspx"), browser.Html);
                // The page shows the stored template HTML-encoded, so the expected text is encoded
                // the same way.
                Assert.True(browser.Get(designer).Has(System.Net.WebUtility.HtmlEncode(template)), browser.Html);

                // The script expression is left unclosed, so the save must report a script error
                // and keep the earlier template.
                browser.Submit("saveButton", "emailTemplate", "<p>Thanks, <%= author.first_name(%></p>");
                Assert.True(browser.Has("Error in ruby script."), browser.Html);
                Assert.True(browser.Get(designer).Has(System.Net.WebUtility.HtmlEncode(template)), browser.Html);
            }
        }

        [Fact]
        public void ReviewIsAcceptedPublishedOnceItsAuthorVerifiedItAndPaid()
        {
            using (Browser browser = Content.Admin())
            {
                // Review 930002 is accepted, but publishing it is refused for lack of author
                // verification, so its published status stays WAITING.
                browser.Get("/ModuleAdmin/Reviews/AddEditReview.aspx?aid=930002").Submit("saveAndAcceptButton");
                Assert.Equal("COMPLETED", Status(browser, "acceptedStatus"));
                browser.Submit("publishButton");
                Assert.True(browser.Has("A review cannot be published without an author verification."), browser.Html);
                Assert.Equal("WAITING", Status(browser, "publishedStatus"));

                // Review 930003 publishes, and an e-mail naming its author and title must be in
                // the pickup folder.
                browser.Get("/ModuleAdmin/Reviews/AddEditReview.aspx?aid=930003").Submit("publishButton");
                Assert.Equal("PUBLISHED", Status(browser, "publishedStatus"));
                Assert.True(Mailed("victor.verified@example.com", "Verified test review"));

                // The payment dialog stores a gift card code, which the review page then shows as
                // its sent-payment status.
                browser.Get("/DialogHost.aspx?pconid=" + SendReviewPaymentPopup + "&aid=930003").Submit("btnSave", "giftCard", "GIFT-930003");
                browser.Get("/ModuleAdmin/Reviews/AddEditReview.aspx?aid=930003");
                Assert.Equal("GIFT-930003", Status(browser, "sentPaymentStatus"));

                // Filtering the dashboard by article id must show only that review, marked Payment
                // Sent.
                browser.Get("/ModuleAdmin/Reviews/ReviewDashboard.aspx").Submit("filterButton", "article_Id", "930003");
                Assert.True(browser.Has("Verified test review") && browser.Has("Payment Sent") && !browser.Has("Unverified test review"), browser.Html);
            }
        }

        /// <summary>
        /// Returns the text of the first element whose id ends with label, or an empty string when
        /// none matches.
        /// </summary>
        private static string Status(Browser browser, string label)
        {
            return Regex.Match(browser.Html, "id=\"[^\"]*" + label + "\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        /// <summary>Whether an e-mail to the address that names the review lies in the site's mail pickup folder (web/App_Data/mail).</summary>
        private static bool Mailed(string address, string review)
        {
            // Returns false when the folder does not exist. Otherwise it reads every .eml file and
            // looks for one holding both strings.
            string folder = Path.Combine(Site.Root, "web", "App_Data", "mail");
            return Directory.Exists(folder) && Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).Any(mail => mail.Contains(address) && mail.Contains(review));
        }
    }
}
