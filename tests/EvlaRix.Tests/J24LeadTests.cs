/*
 * These tests cover the lead module: lead types, the lead form designed through FormService's JSON
 * web methods, its public view, the confirmation e-mail designer and its permissions, the
 * deployment schedule, and verifying and sending leads to a vendor. Each test signs in through
 * Users and makes a lead type with LeadType. Rows that the pages can't make for a test are
 * inserted with Site.Sql into the seeded demo site. Names carry the shared Run suffix so that
 * repeated runs against one database stay apart. Target and regex scrapes read ids and postback
 * targets from the rendered HTML, so they depend on the pages' markup order.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J24: lead types and their forms and e-mails, the public lead form, lead management, schedule, maintenance and deployment.
    public class J24LeadTests
    {
        /// <summary>
        /// Both constants are DialogHost pconid values and must match the PopupControl members
        /// named beside them.
        /// </summary>
        private const int AddLeadType = 32;   // (int)EvlaRix.PopupControl.AddLeadType
        private const int VendorEmail = 210;  // (int)EvlaRix.PopupControl.VendorEmail
        /// <summary>
        /// The ASMX service path, with a web method name appended. Its JSON replies wrap the result
        /// in a "d" property.
        /// </summary>
        private const string Forms = "/Services/FormService.asmx/";

        /// <summary>
        /// The tick count in lowercase hex has no spaces, so it fits into action names, e-mail
        /// addresses and SQL literals. Being static, it is the same for every test of the class in
        /// one run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminDesignsTheLeadFormSeesItRenderedAndVerifiesALead()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string actionId = LeadType(admin, "Quote " + Run);

                // The application's lead form, designed on its page as its script does through FormService: of the application's fields
                // offered, each added with its control; once the form holds the fields that a lead form needs, saved with the texts as
                // the user left it (the e-mail address, made required, before the submit button).
                admin.Get("/Application/LeadFormDesigner.aspx");
                // The field list comes back as HTML inside a JSON string. Regex.Unescape turns its
                // escapes back into plain characters so the option patterns below can match. The
                // content type id is read from the designer page's script.
                string fields = Regex.Unescape(admin.PostJson(Forms + "GetFieldsHtmlByFieldContentType", "{\"siteId\":0,\"fieldContentTypeId\":" +
                    Regex.Match(admin.Html, @"fieldContentTypeId = (\d+);").Groups[1].Value + ",\"fieldTypeId\":0}"));
                // Both ids are the option values of the fields whose labels end in "Email Address"
                // and "Submit", and they are left empty if either label is missing.
                string email = Regex.Match(fields, @"value='(\d+)'>[^<]*Email Address<").Groups[1].Value;
                string submit = Regex.Match(fields, @"value='(\d+)'>[^<]*Submit<").Groups[1].Value;
                // A form with only the e-mail field is rejected with a message naming Lead Submit.
                // With the submit field added, an empty "d" means the form is valid.
                Assert.Contains("Lead Submit", admin.PostJson(Forms + "IsValidForm", "{\"fieldIds\":[\"" + email + "\"],\"formType\":1,\"isForLoggedInUser\":false}"));
                Assert.Contains("\"d\":\"\"", admin.PostJson(Forms + "IsValidForm", "{\"fieldIds\":[\"" + email + "\",\"" + submit + "\"],\"formType\":1,\"isForLoggedInUser\":false}"));
                // The saved form lists the e-mail field as required before the submit button,
                // along with the thank-you text and the e-mail subject and body.
                admin.PostJson(Forms + "SaveApplicationLeadForm", "{\"form\":{\"Children\":[" + DesignedField(admin, email, true) + "," + DesignedField(admin, submit, false) +
                    "]},\"isForLoggedInUser\":false,\"thankYouMessage\":\"Thanks " + Run + "\",\"emailSubject\":\"Quote\",\"emailBody\":\"Soon\"}");

                // The pattern also checks field order, because the e-mail field must appear before
                // the submit field in the returned form.
                Assert.Matches("\"Id\":" + email + ",[^}]*\"IsRequired\":true.*\"Id\":" + submit + ",[^}]*\"IsRequired\":false",
                    admin.PostJson(Forms + "GetApplicationLeadForm", "{\"isForLoggedInUser\":false}"));
                Assert.True(admin.Get("/Application/LeadFormDesigner.aspx").Has("Thanks " + Run + "</textarea>"), admin.Html);

                admin.Get("/Platform/Site/LeadTypeList.aspx");
                // Import copies the application-level form onto this lead type, and that lead
                // type's row then gains a link to its public form.
                admin.PostBack(Target(admin, "Quote " + Run, "lnkImport"));
                Assert.True(admin.Has("Application level lead form imported."), admin.Html);
                // The link is taken from the same row as the lead type's title. Its href is
                // HTML-encoded, so it is decoded before the request.
                string view = Regex.Match(admin.Html, "Quote " + Run + @"<.*?href=""([^""]*PublicLeadForm\.aspx\?lfid=\d+)", RegexOptions.Singleline).Groups[1].Value;

                admin.Get(WebUtility.HtmlDecode(view));
                // The public form renders the e-mail control before the Submit button.
                Assert.Matches(@"id=""ctl_" + email + @""".*value=""Submit""", admin.Html.Replace("\n", " "));

                // A lead that a public site made for a vendor is confirmed on the vendor's lead management.
                string vendorId = Site.Sql("INSERT INTO vendor (site_id, vendor_name) SELECT site_id, 'Acme " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING vendor_id");
                // The lead is inserted with status 1 for the new vendor and lead type.
                string leadId = Site.Sql("INSERT INTO lead (site_id, action_id, vendor_id, lead_status_id) SELECT site_id, " + actionId + ", " + vendorId + ", 1 FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_id");
                admin.Get("/ModuleAdmin/Lead/LeadManagement.aspx?vid=" + vendorId);
                // Target finds the Verify link in the row that shows this lead's id.
                admin.PostBack(Target(admin, ">" + leadId + "</span>", "lbtnVerify"));
                Assert.Equal("2", Site.Sql("SELECT lead_status_id FROM lead WHERE lead_id = " + leadId));
                // Verifying sets the status to 2, and the grid row then shows Confirmed.
                Assert.Matches(">" + leadId + @"</span>.*?>Confirmed<", admin.Html.Replace("\n", " "));
            }
        }

        [Fact]
        public void TheConfirmationEmailTakesAValidScriptOnly()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string actionId = LeadType(admin, "Brochure " + Run);
                string formId = Site.Sql("INSERT INTO lead_form (site_id, action_id, content_type_id, content_id, for_logged_in_user, email_subject, enabled) " +
                    "SELECT site_id, " + actionId + ", 85, site_id, FALSE, 'Your brochure', TRUE FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_form_id");

                // An unclosed script tag is refused with a script error, and the test stays on the
                // designer.
                admin.Get("/Platform/Site/LeadEmailDesigner.aspx?lfid=" + formId).Submit("saveButton", "emailTemplate", "<p>Dear <% name( %></p>");
                Assert.True(admin.Has("Error in ruby script."), admin.Html);
                admin.Submit("saveButton", "emailTemplate", "<p>Dear <%= name %>, thanks " + Run + "</p>");
                // A valid template is saved, and the page then redirects to the lead type list.
                Assert.True(admin.At("/LeadTypeList.aspx"), admin.Url.ToString());

                admin.Get("/Platform/Site/LeadEmailTemplateView.aspx?lfid=" + formId);
                Assert.True(admin.Has("thanks " + Run + "</p>"), admin.Html);
            }
        }

        [Fact]
        public void TheConfirmationEmailIsNotSavedByAUserWhoMayOnlyViewIt()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            using (Browser viewer = Users.SignInWithSite(Users.Limited, Users.LimitedPassword))
            {
                string actionId = LeadType(admin, "Catalog " + Run);
                string formId = Site.Sql("INSERT INTO lead_form (site_id, action_id, content_type_id, content_id, for_logged_in_user, email_subject, confirmation_email_template) " +
                    "SELECT site_id, " + actionId + ", 85, site_id, FALSE, 'Your catalog', '<p>Thanks</p>' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_form_id");

                viewer.Get("/Platform/Site/LeadEmailDesigner.aspx?lfid=" + formId).Submit("saveButton", "emailTemplate", "<p>Changed " + Run + "</p>");
                // The limited user's save leaves the stored template unchanged.
                Assert.Equal("<p>Thanks</p>", Site.Sql("SELECT confirmation_email_template FROM lead_form WHERE lead_form_id = " + formId));
            }
        }

        [Fact]
        public void TheLeadScheduleIsSavedAndShownAgain()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/ModuleAdmin/Lead/LeadSchedule.aspx");
                admin.Submit("btnSave", "lbWeekday", "1", "lbTime", "09:00");
                // The schedule is stored as one row per weekday and time, joined here as
                // "weekday|time"; exactly one row, "1|09:00", is expected for the site.
                Assert.Equal("1|09:00", Site.Sql("SELECT string_agg(weekday || '|' || deploy_time, ',') FROM lead_deploy_schedule WHERE site_id = (SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo')"));

                admin.Get("/ModuleAdmin/Lead/LeadSchedule.aspx");
                Assert.Matches(@"selected=""selected"" value=""1"">Monday", admin.Html);
                Assert.Matches(@"selected=""selected"" value=""09:00"">09:00", admin.Html);
                // On reload, only the saved weekday and time are selected again, so an unselected
                // weekday such as Tuesday must not be marked.
                Assert.DoesNotMatch(@"selected=""selected"" value=""2"">Tuesday", admin.Html);
            }
        }

        [Fact]
        public void AVerifiedLeadGoesToTheVendorsEmailAddress()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string actionId = LeadType(admin, "Demo " + Run);
                string vendorId = Site.Sql("INSERT INTO vendor (site_id, vendor_name) SELECT site_id, 'Robo " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING vendor_id");

                // The vendor's e-mail, added on its lead management, is the one that the deployment uses; a malformed one is passed over.
                admin.Get("/DialogHost.aspx?pconid=" + VendorEmail + "&vid=" + vendorId).Submit("btnSave", "txtEmail", "not an address");
                admin.Get("/DialogHost.aspx?pconid=" + VendorEmail + "&vid=" + vendorId).Submit("btnSave", "txtEmail", "leads-" + Run + "@robo.example");
                admin.Get("/ModuleAdmin/Lead/LeadManagement.aspx?vid=" + vendorId);
                Assert.True(admin.Has("leads-" + Run + "@robo.example"), admin.Html);

                // These deployment settings give the sender, the subject with Run, and the SMTP
                // server. The subject is later used to find this test's mail.
                admin.Get("/ModuleAdmin/Lead/LeadDeploymentData.aspx").Submit("btnSave", "txtFromName", "EvlaRix leads", "txtFromEmail", "leads@evlarix.example",
                    "txtSubject", "Your leads " + Run, "txtSmtpServer", "localhost");
                // This lead starts at status 3, is verified below, and after sending is expected
                // at 7.
                string leadId = Site.Sql("INSERT INTO lead (site_id, action_id, vendor_id, lead_status_id) SELECT site_id, " + actionId + ", " + vendorId + ", 3 FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_id");

                admin.Get("/ModuleAdmin/Lead/LeadMaintenance.aspx?vid=" + vendorId);
                admin.PostBack(Target(admin, ">" + leadId + "</span>", "lbtnVerify"));
                // The row's checkbox is found by taking the nearest chkSelect input within 400
                // characters before the lead id span. Its field name is then posted as "on" to
                // select that row.
                string select = Regex.Match(admin.Html, @"name=""([^""]*chkSelect)""[^>]*/>.{0,400}?>" + leadId + "</span>", RegexOptions.Singleline).Groups[1].Value;
                admin.Submit("btnSendTop", select, "on");
                Assert.True(admin.Has("Lead Submission Successful."), admin.Html);
                Assert.Equal("7", Site.Sql("SELECT lead_status_id FROM lead WHERE lead_id = " + leadId));

                // The .eml files under App_Data/mail are searched for this run's subject, so mail
                // left by other runs or tests is ignored.
                string mail = Directory.GetFiles(Path.Combine(Site.Root, "web", "App_Data", "mail"), "*.eml").Select(File.ReadAllText)
                    .FirstOrDefault(m => m.Contains("Your leads " + Run));
                Assert.NotNull(mail);
                Assert.Contains("leads-" + Run + "@robo.example", mail);
                // The message must also contain the text "Leads_".
                Assert.Contains("Leads_", mail);
            }
        }

        /// <summary>A field of the form designer, as its script adds it: the field's text and control from FormService.GetField.</summary>
        private static string DesignedField(Browser admin, string fieldId, bool required)
        {
            // GetField's JSON reply supplies the field's text and type. The text is captured up to
            // the first double quote that follows it.
            string field = admin.PostJson(Forms + "GetField", "{\"fieldId\":" + fieldId + "}");
            // "__type" is ASP.NET AJAX's type hint, which lets the service deserialize the object
            // as a Field.
            return "{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\",\"Id\":" + fieldId + ",\"FieldText\":\"" + Regex.Match(field, "\"FieldText\":\"([^\"]*)").Groups[1].Value +
                "\",\"FieldType\":" + Regex.Match(field, "\"FieldType\":(\\d+)").Groups[1].Value + ",\"IsRequired\":" + (required ? "true" : "false") + "}";
        }

        /// <summary>A lead type of the seeded site, made with the lead type dialog; its id.</summary>
        private static string LeadType(Browser admin, string title)
        {
            // The action name is the title with spaces removed, while the title is kept as typed
            // and used to look up the new row's id.
            admin.Get("/DialogHost.aspx?pconid=" + AddLeadType + "&acttype=1").Submit("btnSave", "txtActionName", title.Replace(" ", string.Empty), "txtActionTypeTitle", title);
            return Site.Sql("SELECT action_id FROM action WHERE title = '" + title + "'");
        }

        /// <summary>The __doPostBack target of the link named <paramref name="link"/> in the row that shows <paramref name="text"/>.</summary>
        private static string Target(Browser browser, string text, string link)
        {
            // The lazy, Singleline match takes the first __doPostBack target ending in the link
            // name after the given text. It returns an empty string when nothing matches.
            return Regex.Match(browser.Html, Regex.Escape(text) + @".*?__doPostBack\(&#39;([^&]*" + link + ")", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
