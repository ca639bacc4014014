/*
 * Tests the Rapid job queue list and the Rapid page. Vendor, job and log rows are inserted
 * straight into the database, standing in for the separate Rapid client. The list's filter, reset
 * and log link are then driven through a signed-in Browser, and the Rapid page's CONFIG script is
 * checked for the current site id and the admin's user flags.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J28: the Rapid page (~/ModuleAdmin/Rapid/Rapid.aspx) and the Rapid client's job queue with its logs (~/Platform/Task/).
    public class J28RapidTests
    {
        /// <summary>
        /// Hex of UTC ticks, shared by both tests, which keeps vendor names, actions and messages
        /// unique to this run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void TheJobQueueShowsTheRapidClientsJobsFiltersThemAndShowsALog()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The Rapid client (another program) fills the queue and logs its jobs.
                string vendorId = Site.Sql("INSERT INTO vendor (site_id, vendor_name) SELECT site_id, 'Feeds " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING vendor_id");
                // There are three jobs: completed without errors, failed with a description, and
                // untouched. The assertions below expect them to be shown as statusSuccessful,
                // statusFailed and statusNew. The 200 x's make the description long enough that
                // the list shows it cut short with "..." while the full text stays in a title
                // attribute.
                Site.Sql("INSERT INTO rapid_job_queue (vendor_id, action, completed, has_errors, error_description) VALUES " +
                    "(" + vendorId + ", 'import" + Run + "', TRUE, FALSE, NULL), (" + vendorId + ", 'export" + Run + "', NULL, TRUE, 'Feed " + Run + " " + new string('x', 200) + "'), " +
                    "(" + vendorId + ", 'export" + Run + "', NULL, NULL, NULL)");
                string importId = Site.Sql("SELECT job_queue_id FROM rapid_job_queue WHERE action = 'import" + Run + "'");
                // The two log lines are attached to the import job only, so only that job's log
                // dialog should show them.
                Site.Sql("INSERT INTO rapid_log (job_queue_id, message) VALUES (" + importId + ", 'Read 12 rows " + Run + "'), (" + importId + ", 'Saved 12 products " + Run + "')");

                admin.Get("/Platform/Task/RapidJobQueueList.aspx").Submit("filter", "vendorId", vendorId);
                // Each of the three rows names the vendor once, so the vendor name must occur
                // exactly three times.
                Assert.Equal(3, Regex.Matches(admin.Html, "Feeds " + Run).Count);
                Assert.True(admin.Has("statusSuccessful") && admin.Has("statusFailed") && admin.Has("statusNew"), admin.Html);
                Assert.True(admin.Has("title=\"Feed " + Run) && admin.Has("..."), admin.Html);

                // Adding the action filter leaves only the two export jobs.
                admin.Submit("filter", "vendorId", vendorId, "actionList", "export" + Run);
                Assert.Equal(2, Regex.Matches(admin.Html, "Feeds " + Run).Count);
                admin.Submit("reset");
                // After reset, the vendorId field has no numeric value, and the action list is
                // back on the option with value -1.
                Assert.DoesNotMatch(@"name=""[^""]*vendorId""[^>]*value=""\d", admin.Html);
                Assert.Matches(@"selected=""selected"" value=""-1""", admin.Html);

                // A job that ran has its log.
                admin.Submit("filter", "vendorId", vendorId, "actionList", "import" + Run);
                // Finds the link to dialog 165 whose query ends with the import job's id, giving
                // that job's log.
                string log = Regex.Match(admin.Html, @"href=""([^""]*pconid=165[^""]*rqid=" + importId + ")").Groups[1].Value;
                admin.Get(WebUtility.HtmlDecode(log));
                Assert.True(admin.Has("Read 12 rows " + Run) && admin.Has("Saved 12 products " + Run), admin.Html);
            }
        }

        [Fact]
        public void TheRapidPageWritesTheRapidClientsSettings()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/ModuleAdmin/Rapid/Rapid.aspx");
                string siteId = Site.Sql("SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo'");
                // The admin's CONFIG must carry the seeded site's id and true add, edit and delete
                // flags, in this order within one line.
                Assert.Matches(@"var CONFIG = \{ .*currentSite : '" + siteId + "',.*userAdd : 'true',userEdit : 'true',userDelete : 'true',", admin.Html);
            }
        }
    }
}
