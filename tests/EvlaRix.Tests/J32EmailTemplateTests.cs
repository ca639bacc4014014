using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J32: e-mail templates and their panes (~/ModuleAdmin/BulkEmail/).
    public class J32EmailTemplateTests
    {
        private const int EmailTemplate = 124;      // (int)EvlaRix.PopupControl.EmailTemplate
        private const int EmailTemplatePane = 125;  // (int)EvlaRix.PopupControl.EmailTemplatePane

        /// <summary>
        /// Makes names unique per run, as in J31.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsATemplateWithAPaneAndViewsIt()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // New template: Save and Add Panes, then the pane, then Format Template shows the template laid out with its pane.
                admin.Get("/DialogHost.aspx?pconid=" + EmailTemplate).Submit("btnSaveAndContinue", "txtTemplateName", "News " + Run);
                // Save and Add Panes moves straight on to the pane dialog, which shows in the
                // query.
                Assert.Contains("pconid=" + EmailTemplatePane, admin.Url.Query);
                admin.Submit("btnSave", "txtPane", "Body");
                Assert.True(admin.Has("Body"), admin.Html);
                admin.Submit("btnSaveAndContinue");
                // Format Template fills the editor with the mark of each pane.
                Assert.True(admin.Has("[Body]"), admin.Html);
                admin.Submit("btnSave", "txtTemplate", "<html><body><h1>Weekly</h1>[Body]</body></html>");

                admin.Get("/ModuleAdmin/BulkEmail/EmailTemplateList.aspx");
                Assert.True(admin.Has("News " + Run), admin.Html);
                string id = Site.Sql("SELECT email_template_id FROM email_template WHERE template_name = 'News " + Run + "'");
                admin.Get("/ModuleAdmin/BulkEmail/EmailTemplateView.aspx?eti=" + id);
                // The view must put the pane's content where its mark was, leaving no mark behind.
                Assert.True(admin.Has("<h1>Weekly</h1>") && admin.Has(">Body</div>") && !admin.Has("[Body]"), admin.Html);

                // Clone it, then delete the copy: each row's links post back with the row's control names.
                admin.Get("/ModuleAdmin/BulkEmail/EmailTemplateList.aspx").PostBack(RowControl(admin, "News " + Run, "lbtnClone"));
                Assert.True(admin.Has("Copy of News " + Run), admin.Html);
                admin.PostBack(RowControl(admin, "Copy of News " + Run, "lbtnDelete"));
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM email_template WHERE template_name = 'Copy of News " + Run + "'"));

                // A mark of a pane that the template has not is a process error, shown in the view.
                Site.Sql("UPDATE email_template SET template = template || '[Footer]' WHERE email_template_id = " + id);
                admin.Get("/ModuleAdmin/BulkEmail/EmailTemplateView.aspx?eti=" + id);
                Assert.True(admin.Has("Template process error") && admin.Has("Footer"), admin.Html);
            }
        }

        // The name of the control (a LinkButton's postback target) in the grid row that shows the text.
        private static string RowControl(Browser browser, string rowText, string control)
        {
            // Starting from the row's own text makes the first postback found belong to that row.
            // If the text is missing, IndexOf gives -1 and Substring throws.
            string html = browser.Html.Substring(browser.Html.IndexOf(">" + rowText + "<", StringComparison.Ordinal));
            // The quote may appear literally or HTML-encoded as &#39;. Either way the name ends at
            // the next quote or ampersand.
            return Regex.Match(html, @"__doPostBack\((?:'|&#39;)([^'&]*" + control + ")").Groups[1].Value;
        }
    }
}
