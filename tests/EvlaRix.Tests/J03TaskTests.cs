/*
 * Drives the task pages of the admin site through a signed-in Browser and checks what they show or
 * save, in places writing to or reading from the database directly through Site.Sql. Most tests
 * change something in a dialog that DialogHost.aspx opens from a pconid. They then load the dialog
 * or the list again, so the assertion sees what was stored rather than the page that answered the
 * post. AddTask fills the add dialog, ListTasks filters TaskList.aspx by name and returns a task
 * id, Row cuts one task's table row out of the current page, and Filter resets the list before
 * each filtered query. Each helper works on the page that the previous call left loaded, so the
 * order of calls matters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J03: scheduled tasks. Tasks 9001 (J03 Sitemap: a sitemap task of the demo site, last run completed), 9002 (J03 Clear log:
    // no site, last run failed) and 9003 (J03 Rebuild: a rebuild task of the demo site, never run), and trigger 9001 (daily) of
    // task 9001 come from data.sql.
    public class J03Tasks
    {
        /// <summary>
        /// Each value is passed as pconid to DialogHost.aspx to open the dialog that the test
        /// needs.
        /// </summary>
        private const int AddEditTaskPopup = 174;
        private const int AddEditTriggerPopup = 175;
        private const int ContentRatingSettingsPopup = 107;
        private const int AssociateVendorProductsSettingsPopup = 69;
        private const int SpiderAlertSettingsPopup = 185;
        private const int DailyTriggerSettingsPopup = 116;
        private const int OnetimeTriggerSettingsPopup = 152;

        [Fact]
        public void TaskIsAddedListedWithItsSettingsAndDeleted()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // Eight hex characters of a new Guid make the name unique, so tasks left by
                // earlier runs cannot match the later name search.
                string name = "Task " + Guid.NewGuid().ToString("N").Substring(0, 8);
                AddTask(browser, name, "ops@evlarix.example");

                // The name search finds this task's row and its id, which the settings dialog and
                // the row checks then use.
                string taskId = ListTasks(browser, name);
                string row = Row(browser, taskId);
                Assert.Contains("Site Send Digest", row);
                Assert.Contains("EvlaRix Demo", row);

                // The batch size is saved, then the dialog is loaded anew, so the value checked is
                // the one that was stored.
                browser.Get("/DialogHost.aspx?pconid=" + ContentRatingSettingsPopup + "&tid=" + taskId).Submit("btnSave", "txtBatchSize", "25");
                browser.Get("/DialogHost.aspx?pconid=" + ContentRatingSettingsPopup + "&tid=" + taskId);
                // The two alternatives accept the value attribute on either side of the name
                // attribute; the name is matched by its ending because the rendered name carries
                // prefixes.
                Assert.Matches("name=\"[^\"]*txtBatchSize\"[^>]*value=\"25\"|value=\"25\"[^>]*name=\"[^\"]*txtBatchSize\"", browser.Html);

                // Filtering by the unique name again leaves only the new task's row listed when
                // the delete link is posted back, and the last assertion checks that this row is
                // gone.
                ListTasks(browser, name);
                browser.PostBack("lbtnDeleteTask");
                Assert.True(browser.Has("Deleted task"), browser.Html);
                Assert.DoesNotContain("data-task-id=\"" + taskId + "\"", browser.Html);
            }
        }

        [Fact]
        public void BatchSizeOfATaskWithoutSettingsIsSaved()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // An associate vendor products to article task (119), which the add dialog does not offer, with no settings yet.
                string taskId = Site.Sql("INSERT INTO task (task_name, task_type_id, email_notification_setting) VALUES ('Task " + Guid.NewGuid().ToString("N").Substring(0, 8) + "', 119, 4) RETURNING task_id");
                // Saving has to work even though the task had no settings yet; the reload then
                // shows the stored 40.
                browser.Get("/DialogHost.aspx?pconid=" + AssociateVendorProductsSettingsPopup + "&tid=" + taskId).Submit("btnSave", "txtBatchSize", "40");
                browser.Get("/DialogHost.aspx?pconid=" + AssociateVendorProductsSettingsPopup + "&tid=" + taskId);
                Assert.Matches("name=\"[^\"]*txtBatchSize\"[^>]*value=\"40\"|value=\"40\"[^>]*name=\"[^\"]*txtBatchSize\"", browser.Html);
            }
        }

        [Fact]
        public void SpiderAlertSettingsAreSavedWhereNoTaskConsumesThePageViews()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // A spider alert task (131); no page view queue consumer task (132) is there to compare its window with.
                string taskId = Site.Sql("INSERT INTO task (task_name, task_type_id, email_notification_setting) VALUES ('Task " + Guid.NewGuid().ToString("N").Substring(0, 8) + "', 131, 4) RETURNING task_id");
                // Window and threshold are sent together; the success message shows that the save
                // went through with no consumer task to compare against.
                browser.Get("/DialogHost.aspx?pconid=" + SpiderAlertSettingsPopup + "&tid=" + taskId).Submit("btnSave", "sliderWindow", "20", "pageViewsThreshold", "5");
                Assert.True(browser.Has("Settings Saved Successfully."), browser.Html);
            }
        }

        [Fact]
        public void AddDialogRefusesInvalidNotificationEmails()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string name = "Task " + Guid.NewGuid().ToString("N").Substring(0, 8);
                // One valid and one invalid address, separated by a semicolon, are enough for the
                // whole entry to be refused.
                AddTask(browser, name, "ops@evlarix.example; not an address");
                Assert.True(browser.Has("Notification emails contains invalid addresses."), browser.Html);

                // Searching the list for the name shows that the refused dialog added no task.
                browser.Get("/Platform/Task/TaskList.aspx").Submit("btnApply", "txtTaskName", name);
                Assert.False(browser.Has("<td>" + name), browser.Html);
            }
        }

        [Fact]
        public void ListIsFilteredBySiteTypeStatusAndName()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                browser.Get("/Platform/Task/TaskList.aspx");
                // The demo site's option is found by its visible text, so the test does not depend
                // on the id the site was given.
                string demo = browser.Options("ddlSites").First(o => o.Value.Trim() == "EvlaRix Demo").Key;

                // Each Filter call sets one list and leaves the others at All; the expected arrays
                // name the J03 tasks each value should keep, in the list's own order, so 9002,
                // which has no site, drops out of the site filter.
                Assert.Equal(new[] { "9003", "9001" }, Filter(browser, "ddlSites", demo));
                Assert.Equal(new[] { "9003" }, Filter(browser, "ddlTaskType", "63"));
                Assert.Equal(new[] { "9001" }, Filter(browser, "ddlTaskStatus", "2"));
                Assert.Equal(new[] { "9002" }, Filter(browser, "ddlTaskStatus", "3"));

                // Reset clears the filters, so tasks that the status filter had hidden appear
                // again.
                browser.Submit("btnReset");
                Assert.True(browser.Has("data-task-id=\"9003\"") && browser.Has("data-task-id=\"9002\""), browser.Html);
            }
        }

        [Fact]
        public void SettingsLinkShowsForTheTypesWithASettingsDialog()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // The "J03 " name search lists the seeded tasks so that each Row call below can
                // find its row; the returned id is not needed here.
                ListTasks(browser, "J03 ");

                // CreateSiteMapTask opens CreateSitemapTaskSetting.ascx, ClearLogTask ClearLogEntriesTaskSetting.ascx, GenerateProductReportForScrazzel
                // GenarateProductReportForRalnerenTaskSetting.ascx; RebuildSite has none.
                Assert.Contains("rel=\"9001\"", Row(browser, "9001"));
                Assert.Contains("rel=\"9002\"", Row(browser, "9002"));
                Assert.Contains("rel=\"9004\"", Row(browser, "9004"));
                Assert.DoesNotContain("taskSettings", Row(browser, "9003"));
            }
        }

        [Fact]
        public void TriggerIsSavedWithItsSettings()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The query opens the edit dialog on seeded trigger 9001 of task 9001 and is
                // reused to reload it.
                string trigger = "?pconid=" + AddEditTriggerPopup + "&tid=9001&trgid=9001";
                browser.Get("/DialogHost.aspx" + trigger);
                Assert.True(browser.Has("value=\"J03 daily\""), browser.Html);
                // Renames the trigger and changes its type; the reload checks both the new name
                // and that option 4 is now the selected one.
                browser.Submit("btnSave", "txtName", "J03 daily at six", "ddlTriggerType", "4");
                browser.Get("/DialogHost.aspx" + trigger);
                Assert.True(browser.Has("value=\"J03 daily at six\""), browser.Html);
                Assert.Matches("<option selected=\"selected\" value=\"4\">", browser.Html);

                // The task list's Settings link of the trigger that the site made opens its Daily settings.
                Assert.Contains("\"SettingPopupDialogUrl\":\"DialogHost.aspx?pconid=" + DailyTriggerSettingsPopup + "&trgid=9001&tid=9001\"",
                    browser.PostJson("/Services/AjaxService.asmx/GetTriggerSettings", "{\"triggerId\":9001}"));

                // The Daily settings dialog of the same trigger, at the same address that the
                // GetTriggerSettings reply names.
                string settings = "/DialogHost.aspx?pconid=" + DailyTriggerSettingsPopup + "&tid=9001&trgid=9001";
                // Start hour, minutes, start date and the perform-task choice are saved in one
                // post, then reloaded and checked one by one.
                browser.Get(settings).Submit("btnSave", "txtStartTimeHour", "6", "txtStartTimeMinutes", "30", "txtDailyTriggerStartDate", "2026-03-01",
                    "ddlDailyTriggerPerformTask", "2");
                browser.Get(settings);
                Assert.True(browser.Has("value=\"6\"") && browser.Has("value=\"30\"") && browser.Has("value=\"2026-03-01\""), browser.Html);
                Assert.Matches("<option selected=\"selected\" value=\"2\">", browser.Html);

                // An hour past 23 is refused and nothing is saved.
                browser.Submit("btnSave", "txtStartTimeHour", "24");
                // The reload still shows hour 6, so the refused post left the stored start time
                // unchanged.
                browser.Get(settings);
                Assert.True(browser.Has("value=\"6\""), browser.Html);
            }
        }

        [Fact]
        public void OnetimeTriggerStartThatDoesNotParseIsNotReportedSaved()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settings = "/DialogHost.aspx?pconid=" + OnetimeTriggerSettingsPopup + "&tid=9004&trgid=9002";
                // A start written with the month first parses, and the dialog reports that it
                // saved.
                browser.Get(settings).Submit("btnSave", "txtDailyTriggerStartDateTime", "03/01/2026 06:30:00 AM");
                Assert.True(browser.Has("settings saved."), browser.Html);
                browser.Get(settings);
                Assert.True(browser.Has("value=\"03/01/2026 06:30:00 AM\""), browser.Html);

                // The day written before the month: the start is kept, and the dialog does not say that it saved.
                browser.Submit("btnSave", "txtDailyTriggerStartDateTime", "25/12/2026 10:00:00 AM");
                Assert.False(browser.Has("settings saved."), browser.Html);
                browser.Get(settings);
                Assert.True(browser.Has("value=\"03/01/2026 06:30:00 AM\""), browser.Html);
            }
        }

        [Fact]
        public void RunningTasksTogglesTheSpawnSwitch()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // The button's label names the action it will take, so while tasks are spawning it
                // offers to stop them.
                browser.Get("/Platform/Task/RunningTasks.aspx");
                Assert.True(browser.Has("value=\"Stop Spawning Tasks\""), browser.Html);

                browser.Submit("spawnToggle");
                browser.Get("/Platform/Task/RunningTasks.aspx");
                Assert.True(browser.Has("value=\"Spawn New Tasks\""), browser.Html);

                // The second press switches spawning back, so the test leaves the switch as it
                // found it.
                browser.Submit("spawnToggle");
                browser.Get("/Platform/Task/RunningTasks.aspx");
                Assert.True(browser.Has("value=\"Stop Spawning Tasks\""), browser.Html);
            }
        }

        /// <summary>Adds a digest task of the demo site through the add dialog.</summary>
        private static void AddTask(Browser browser, string name, string notificationEmails)
        {
            // The type and site keys are read from the rendered lists by their visible text,
            // because the tests know only the names.
            browser.Get("/DialogHost.aspx?pconid=" + AddEditTaskPopup);
            string type = browser.Options("ddlTaskType").First(o => o.Value == "Site Send Digest").Key;
            string site = browser.Options("ddlSites").First(o => o.Value == "EvlaRix Demo").Key;
            // The notification addresses go into txtRecipientEmail exactly as given; an entry with
            // an invalid address makes the dialog refuse the task.
            browser.Submit("btnSave", "ddlTaskType", type, "txtName", name, "ddlSites", site, "txtRecipientEmail", notificationEmails);
        }

        /// <summary>Shows the tasks whose names hold the text and returns the id of the first.</summary>
        private static string ListTasks(Browser browser, string name)
        {
            // Each call starts from a fresh TaskList.aspx, so no earlier filter carries into the
            // search.
            browser.Get("/Platform/Task/TaskList.aspx").Submit("btnApply", "txtTaskName", name);
            // The name must open the first cell right after the row's data-task-id. When several
            // rows match, the first in page order wins, and when none matches the test fails with
            // the page as its message.
            Match row = Regex.Match(browser.Html, "data-task-id=\"(\\d+)\">\\s*<td>" + Regex.Escape(name));
            Assert.True(row.Success, browser.Html);
            return row.Groups[1].Value;
        }

        private static string Row(Browser browser, string taskId)
        {
            // The lazy match stops at the first </tr>, and Singleline lets it cross line breaks; a
            // task that is not on the page gives an empty string.
            return Regex.Match(browser.Html, "<tr data-task-id=\"" + taskId + "\">.*?</tr>", RegexOptions.Singleline).Value;
        }

        /// <summary>The ids of the J03 tasks listed with the one filter list set (the others at All), in the list's order.</summary>
        private static string[] Filter(Browser browser, string list, string value)
        {
            // Reset comes first, so the filter of the previous call does not carry over.
            browser.Submit("btnReset");
            // All three lists are set to -1 and the chosen list is passed again after them with
            // its value; the "J03 " name keeps the result to the seeded tasks.
            browser.Submit("btnApply", "ddlSites", "-1", "ddlTaskType", "-1", "ddlTaskStatus", "-1", list, value, "txtTaskName", "J03 ");
            // Every data-task-id on the page is collected in page order, so the result can be
            // compared as an ordered array.
            return Regex.Matches(browser.Html, "data-task-id=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
