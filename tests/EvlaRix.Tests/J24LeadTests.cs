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
        private const int AddLeadType = 32;   // (int)EvlaRix.PopupControl.AddLeadType
        private const int VendorEmail = 210;  // (int)EvlaRix.PopupControl.VendorEmail

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminImportsALeadFormSeesItRenderedAndVerifiesALead()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string actionId = LeadType(admin, "Quote " + Run);

                // The application's lead form and its field are made by the form designers through FormService (J33).
                string fieldId = Site.Sql("INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id) SELECT site_id, 'Company', 21, 11 FROM site WHERE site_name = 'EvlaRix Demo' RETURNING field_id");
                Site.Sql("DELETE FROM lead_form WHERE site_id IS NULL");
                Site.Sql("INSERT INTO lead_form (for_logged_in_user, title, thank_msg, enabled, definition) VALUES (FALSE, 'Quote', 'Thanks', TRUE, " +
                    "$$<Form Title='Request a quote " + Run + "'><Children><Panel Columns='1'><Children><Field Id='" + fieldId + "' FieldType='Label' FieldText='Your company' />" +
                    "<Field Id='" + fieldId + "' FieldType='Text' IsRequired='true' /></Children></Panel></Children></Form>$$)");

                admin.Get("/Platform/Site/LeadTypeList.aspx");
                admin.PostBack(Target(admin, "Quote " + Run, "lnkImport"));
                Assert.True(admin.Has("Application level lead form imported."), admin.Html);
                string view = Regex.Match(admin.Html, "Quote " + Run + @"<.*?href=""([^""]*PublicLeadForm\.aspx\?lfid=\d+)", RegexOptions.Singleline).Groups[1].Value;

                admin.Get(WebUtility.HtmlDecode(view));
                Assert.True(admin.Has("<h1>Request a quote " + Run + "</h1>") && admin.Has("Your company <strong>*</strong>") && admin.Has("ctl_" + fieldId), admin.Html);

                // A lead that a public site made for a vendor is confirmed on the vendor's lead management.
                string vendorId = Site.Sql("INSERT INTO vendor (site_id, vendor_name) SELECT site_id, 'Acme " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING vendor_id");
                string leadId = Site.Sql("INSERT INTO lead (site_id, action_id, vendor_id, lead_status_id) SELECT site_id, " + actionId + ", " + vendorId + ", 1 FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_id");
                admin.Get("/ModuleAdmin/Lead/LeadManagement.aspx?vid=" + vendorId);
                admin.PostBack(Target(admin, ">" + leadId + "</span>", "lbtnVerify"));
                Assert.Equal("2", Site.Sql("SELECT lead_status_id FROM lead WHERE lead_id = " + leadId));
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

                admin.Get("/Platform/Site/LeadEmailDesigner.aspx?lfid=" + formId).Submit("saveButton", "emailTemplate", "<p>Dear <% name( %></p>");
                Assert.True(admin.Has("Error in ruby script."), admin.Html);
                admin.Submit("saveButton", "emailTemplate", "<p>Dear <%= name %>, thanks " + Run + "</p>");
                Assert.True(admin.At("/LeadTypeList.aspx"), admin.Url.ToString());

                admin.Get("/Platform/Site/LeadEmailTemplateView.aspx?lfid=" + formId);
                Assert.True(admin.Has("thanks " + Run + "</p>"), admin.Html);
            }
        }

        [Fact]
        public void TheLeadScheduleIsSavedAndShownAgain()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/ModuleAdmin/Lead/LeadSchedule.aspx");
                admin.Submit("btnSave", "lbWeekday", "1", "lbTime", "09:00");
                Assert.Equal("1|09:00", Site.Sql("SELECT string_agg(weekday || '|' || deploy_time, ',') FROM lead_deploy_schedule WHERE site_id = (SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo')"));

                admin.Get("/ModuleAdmin/Lead/LeadSchedule.aspx");
                Assert.Matches(@"selected=""selected"" value=""1"">Monday", admin.Html);
                Assert.Matches(@"selected=""selected"" value=""09:00"">09:00", admin.Html);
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

                // The vendor's e-mail, added on its lead management, is the one that the deployment uses.
                admin.Get("/DialogHost.aspx?pconid=" + VendorEmail + "&vid=" + vendorId).Submit("btnSave", "txtEmail", "leads-" + Run + "@robo.example");
                admin.Get("/ModuleAdmin/Lead/LeadManagement.aspx?vid=" + vendorId);
                Assert.True(admin.Has("leads-" + Run + "@robo.example"), admin.Html);

                admin.Get("/ModuleAdmin/Lead/LeadDeploymentData.aspx").Submit("btnSave", "txtFromName", "EvlaRix leads", "txtFromEmail", "leads@evlarix.example",
                    "txtSubject", "Your leads " + Run, "txtSmtpServer", "localhost");
                string leadId = Site.Sql("INSERT INTO lead (site_id, action_id, vendor_id, lead_status_id) SELECT site_id, " + actionId + ", " + vendorId + ", 3 FROM site WHERE site_name = 'EvlaRix Demo' RETURNING lead_id");

                admin.Get("/ModuleAdmin/Lead/LeadMaintenance.aspx?vid=" + vendorId);
                admin.PostBack(Target(admin, ">" + leadId + "</span>", "lbtnVerify"));
                string select = Regex.Match(admin.Html, @"name=""([^""]*chkSelect)""[^>]*/>.{0,400}?>" + leadId + "</span>", RegexOptions.Singleline).Groups[1].Value;
                admin.Submit("btnSendTop", select, "on");
                Assert.True(admin.Has("Lead Submission Successful."), admin.Html);
                Assert.Equal("7", Site.Sql("SELECT lead_status_id FROM lead WHERE lead_id = " + leadId));

                string mail = Directory.GetFiles(Path.Combine(Site.Root, "web", "App_Data", "mail"), "*.eml").Select(File.ReadAllText)
                    .FirstOrDefault(m => m.Contains("Your leads " + Run));
                Assert.NotNull(mail);
                Assert.Contains("leads-" + Run + "@robo.example", mail);
                Assert.Contains("Leads_", mail);
            }
        }

        /// <summary>A lead type of the seeded site, made with the lead type dialog; its id.</summary>
        private static string LeadType(Browser admin, string title)
        {
            admin.Get("/DialogHost.aspx?pconid=" + AddLeadType + "&acttype=1").Submit("btnSave", "txtActionName", title.Replace(" ", string.Empty), "txtActionTypeTitle", title);
            return Site.Sql("SELECT action_id FROM action WHERE title = '" + title + "'");
        }

        /// <summary>The __doPostBack target of the link named <paramref name="link"/> in the row that shows <paramref name="text"/>.</summary>
        private static string Target(Browser browser, string text, string link)
        {
            return Regex.Match(browser.Html, Regex.Escape(text) + @".*?__doPostBack\(&#39;([^&]*" + link + ")", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
