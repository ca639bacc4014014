/*
 * Drives the bulk e-mail admin pages end to end from a signed-in Browser. It mixes dialog
 * submissions with direct Site.Sql inserts and reads, which set up rows and check what the pages
 * stored. Each test builds a bulk e-mail type, a campaign type and usually a campaign through the
 * dialog chain. It then asserts on the current URL's pconid, the page HTML, the database or the
 * mail pickup folder. NewCampaignType and NewCampaign repeat those chains and read each new id
 * back by name, so every name carries the Run suffix to stay unique. Each Submit posts the
 * browser's current page, so the order of calls follows the dialogs' own step order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J30: campaign types (their templates, schedule, content groups and pane contents) and campaigns (~/ModuleAdmin/BulkEmail/).
    public class J30CampaignTests
    {
        /// <summary>
        /// Dialog ids passed as the pconid query value to DialogHost.aspx; the later steps of each
        /// chain are only checked by their literal pconid in the URL.
        /// </summary>
        private const int BulkEmailType = 73;  // (int)EvlaRix.PopupControl.BulkEmailType
        private const int CampaignType = 82;   // (int)EvlaRix.PopupControl.CampaignType
        private const int AddCampaign = 4;     // (int)EvlaRix.PopupControl.AddCampaign
        private const int TestEmail = 189;     // (int)EvlaRix.PopupControl.TestEmail
        private const int CampaignLogs = 219;  // (int)EvlaRix.PopupControl.ViewCampaignLogs
        private const int CampaignSegments = 179;  // (int)EvlaRix.PopupControl.SelectCampaignSegments
        /// <summary>
        /// Page method names are appended directly to this prefix, so it must keep its trailing
        /// slash.
        /// </summary>
        private const string Service = "/Services/BulkEmailWebService.asmx/";

        /// <summary>
        /// Hex form of the UTC tick count taken when the class loads, appended to created names so
        /// rows from earlier runs against the same database don't match; all tests in one run share
        /// it, so their own name prefixes keep them apart.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminMakesACampaignTypeThroughItsStepsAndWritesItsPane()
        {
            // Each test opens its own signed-in session, and the using block disposes it at the
            // end.
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The bulk e-mail type comes first because the campaign type dialog's
                // ddlBulkEmailType takes its id, looked up below by the unique name.
                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailType).Submit("btnSave", "txtName", "News " + Run);
                // The template is inserted straight into the database, so it appears as a row in
                // the campaign type's template grid.
                string templateId = NewTemplate("Weekly " + Run);

                // The new type's steps: the type, its templates, its schedule (the default time zone is Pacific Standard Time), its content groups.
                admin.Get("/DialogHost.aspx?pconid=" + CampaignType).Submit("btnSaveAndContinue", "ddlBulkEmailType", Site.Sql("SELECT bulk_email_type_id FROM bulk_email_type WHERE bulk_email_type_name = 'News " + Run + "'"),
                    "txtCampaignType", "Monday " + Run, "txtFromName", "Editor", "txtFromEmail", "editor@example.com", "txtSubjectLine", "This week");
                // The id is read back by name because the dialog does not hand it over; the
                // schedule query and the pane content posts below need it.
                string typeId = Site.Sql("SELECT campaign_type_id FROM campaign_type WHERE campaign_type_name = 'Monday " + Run + "'");
                // After Save and Continue the host moves to the next step, so each step is checked
                // by the pconid in the URL before the next Submit posts that page's form.
                Assert.Contains("pconid=84", admin.Url.Query);
                // The grid's input names are generated per row, so RowField finds the select and
                // default HTML boxes in the row that shows the template's name.
                admin.Submit("btnSaveAndContinue", RowField(admin, "Weekly " + Run, "chkSelect"), "on", RowField(admin, "Weekly " + Run, "defaultHtmlCheckBox"), "on");
                Assert.Contains("pconid=80", admin.Url.Query);
                // Only date and hour are posted, so the schedule keeps the page's default time
                // zone, which the SQL check below reads back with the one-time value.
                admin.Submit("btnSaveAndContinue", "txtDate", "2027/01/04", "ddlHour", "10");
                Assert.Contains("pconid=83", admin.Url.Query);
                // The group name Articles is what the pane content below uses as its placeholder.
                admin.Submit("btnSaveCampaignTypeContentGroup", "txtGroupName", "Articles", "txtTitle", "Top articles", "txtMinContent", "1", "txtMaxContent", "3");
                Assert.True(admin.Has("Top articles"), admin.Html);
                // The SQL || operator joins the zone id and the timestamp into one string, so one
                // Assert.Equal checks both.
                Assert.Equal("Pacific Standard Time 2027-01-04 10:00:00", Site.Sql("SELECT s.time_zone_id || ' ' || s.one_time FROM schedule s JOIN campaign_type t ON t.schedule_id = s.schedule_id WHERE t.campaign_type_id = " + typeId));

                // The list links the type's template to the content editor, whose script saves the pane's content.
                admin.Get("/ModuleAdmin/BulkEmail/CampaignTypeList.aspx");
                // The list shows the one-time schedule in 12-hour form followed by the zone name
                // in parentheses.
                Assert.True(admin.Has("Monday " + Run) && admin.Has("Once on 2027/01/04 10:00 AM (Pacific Standard Time)"), admin.Html);
                // The editor link is taken from the list's HTML by its cmptypeid; the attribute
                // value is HTML-encoded, so &amp; is turned back into & before the link is
                // requested.
                string editor = Regex.Match(admin.Html, "href=\"([^\"]*CampaignContentEditor.aspx\\?cmptypeid=" + typeId + "[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
                admin.Get(editor);
                // The heading names the type and its default template, and the pane list offers
                // Body, taken from the template's pane row.
                Assert.True(admin.Has("Campaign Type " + typeId + " - Monday " + Run + ", Template - Weekly " + Run) && admin.Has(">Body</option>"), admin.Html);
                // Saves the Body pane through the service as the editor's script would, with
                // ContentTypeId 95 and the campaign type id as ContentId; the read below uses the
                // same pair.
                admin.PostJson(Service + "SaveCampaignPaneContent", "{\"content\":{\"Id\":0,\"ContentId\":" + typeId + ",\"ContentTypeId\":95,\"EmailTemplateId\":" + templateId + ",\"Pane\":\"Body\",\"Content\":\"<p>Hello [[Articles]]</p>\"}}");
                admin.PostJson(Service + "GetTemplatePaneContent", "{\"contentTypeId\":95,\"contentId\":" + typeId + ",\"emailTemplateId\":" + templateId + ",\"pane\":\"Body\"}");
                // The check relies on Has reading the last response, here the pane content
                // returned by GetTemplatePaneContent.
                Assert.True(admin.Has("Hello [[Articles]]"), admin.Html);

                // A campaign of the type keeps a content item of the group (a Text group's content is its id).
                admin.Get("/DialogHost.aspx?pconid=" + AddCampaign).Submit("btnSaveAndContinue", "ddlCampaignTypes", typeId, "txtName", "Monday issue " + Run);
                // The owner step adds the list's preselected user, then the content data step
                // picks the type's content group, expected here to be the single group added
                // above.
                admin.Submit("btnAddOwner").Submit("btnSaveAndContinue").Submit("btnSaveCampaignContentData", "ddlContentGroups",
                    Site.Sql("SELECT campaign_type_content_group_id FROM campaign_type_content_group WHERE campaign_type_id = " + typeId), "txtContentId", "7", "txtSortOrder", "1");
                Assert.True(admin.Has("Campaign content data saved."), admin.Html);
            }
        }

        [Fact]
        public void CampaignTypeWithoutAScheduleGetsAMonthlyOne()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // One statement inserts the bulk e-mail type and the campaign type through a CTE,
                // so the campaign type skips the dialog chain and gets no schedule row.
                string typeId = Site.Sql("WITH b AS (INSERT INTO bulk_email_type (site_id, bulk_email_type_name) VALUES (1, 'Monthly " + Run + "') RETURNING bulk_email_type_id) " +
                    "INSERT INTO campaign_type (site_id, bulk_email_type_id, campaign_type_name) SELECT 1, bulk_email_type_id, 'Monthly " + Run + "' FROM b RETURNING campaign_type_id");

                // The kind chosen (an AutoPostBack list) stays through to Save.
                admin.Get("/DialogHost.aspx?pconid=80&cmptypeid=" + typeId).PostBack("rblCampaignScheduleType", "rblCampaignScheduleType", "4")
                    .Submit("btnSave", "txtMonthlyRecurringPeriod", "1", "ddlDayOfMonth", "5", "txtStartDate", "2027/01/01", "txtEndDate", "2027/06/30");
                // The query joins the schedule type chosen through the postback and the day of
                // month; "4 5" shows the choice survived to Save and that a schedule row was
                // linked to the type.
                Assert.Equal("4 5", Site.Sql("SELECT s.schedule_type_id || ' ' || s.day_of_month FROM schedule s JOIN campaign_type t ON t.schedule_id = s.schedule_id WHERE t.campaign_type_id = " + typeId));
            }
        }

        [Fact]
        public void AdminAddsACampaignWithAnOwnerAndSendsItsTestEmail()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The type goes through the full dialog chain; TypeId looks its id up again below
                // by name.
                NewCampaignType(admin, "Tuesday " + Run);

                // The new campaign's steps: the campaign (of the type's sender, subject and default template), its owners, its content data.
                admin.Get("/DialogHost.aspx?pconid=" + AddCampaign).Submit("btnSaveAndContinue", "ddlCampaignTypes", TypeId("Tuesday " + Run), "txtName", "Issue " + Run);
                // After the campaign step the host moves on to the owner step, then to the content
                // data step.
                Assert.Contains("pconid=147", admin.Url.Query);
                // Options yields pairs whose Key is the submitted value and whose Value is the
                // shown text, so the option shown as admin is chosen by its key.
                admin.Submit("btnAddOwner", "ddlUsers", admin.Options("ddlUsers").First(o => o.Value == "admin").Key);
                admin.Submit("btnSaveAndContinue");
                Assert.Contains("pconid=77", admin.Url.Query);
                string campaignId = Site.Sql("SELECT campaign_id FROM campaign WHERE campaign_name = 'Issue " + Run + "'");
                // Exactly one owner row shows that the single Add Owner post stored one user.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM campaign_user WHERE campaign_id = " + campaignId));

                // A new campaign is in progress: the list's default filter (the active campaigns) shows it, the inactive ones don't.
                admin.Get("/ModuleAdmin/BulkEmail/CampaignList.aspx");
                Assert.True(admin.Has("Issue " + Run) && admin.Has(">In Progress<"), admin.Html);
                // The sort postback must still list the campaign.
                Assert.True(admin.PostBack("lbtnCampaign").Has("Issue " + Run), admin.Html); // sorted by name
                // Filtering to Inactive must hide the new campaign, which shows the status filter
                // is applied.
                admin.Submit("btnApply", "ddlStatus", "Inactive");
                Assert.False(admin.Has("Issue " + Run), admin.Html);

                // Its test e-mail lands in the mail pickup folder, and the campaign's log shows it.
                admin.Get("/DialogHost.aspx?pconid=" + TestEmail + "&cmpid=" + campaignId + "&ettype=html")
                    .Submit("btnOk", "txtEmailList", "tester" + Run + "@example.com", "ddlSendingOptions", "Vertical Platform");
                // Single fails if the message was written more than once or not at all; the
                // Run-based address ties the file to this test.
                string message = Mails().Single(m => m.Contains("To: tester" + Run + "@example.com"));
                // The subject is the type's subject line with a Preview suffix.
                Assert.Contains("Subject: This week - Preview", message);
                admin.Get("/DialogHost.aspx?pconid=" + CampaignLogs + "&cmpid=" + campaignId);
                Assert.True(admin.Has("TestEmailSent") && admin.Has("Sent through vertical platform"), admin.Html);
            }
        }

        [Fact]
        public void DeployedCampaignSendsOneMessageToEachRecipientButNoneToAnUnsubscribedUser()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Both helpers run the full dialog chains; their ids feed the segment and status
                // steps below.
                string typeId = NewCampaignType(admin, "Wednesday " + Run);
                string campaignId = NewCampaign(admin, typeId, "Deploy " + Run);

                // Its segment: three addresses, one of a public user who opted out of e-mail.
                string listId = Site.Sql("INSERT INTO segment (site_id, segment_name, segment_type_id) VALUES (1, 'Readers " + Run + "', 2) RETURNING segment_id");
                // Three extra addresses go into the list segment; the third one also becomes an
                // opted-out public user below.
                foreach (string user in new[] { "ann", "bob", "out" })
                {
                    Site.Sql("INSERT INTO segment_additional_email (segment_id, email) VALUES (" + listId + ", '" + user + Run + "@example.com')");
                }

                // The opted-out public user shares the segment's third address, which is what must
                // keep that recipient from being sent to.
                Site.Sql("INSERT INTO public_user (site_id, email, email_opt_out) VALUES (1, 'out" + Run + "@example.com', TRUE)");
                // Choosing segment type 2 through the AutoPostBack list reloads ddlSegments with
                // segments of that type, so the new segment's id can be picked next.
                admin.Get("/DialogHost.aspx?pconid=" + CampaignSegments + "&cmpid=" + campaignId).PostBack("ddlSegmentTypes", "ddlSegmentTypes", "2");
                admin.Submit("btnAddSegment", "ddlSegments", listId).Submit("btnSave");
                // The body goes on the campaign's own content (ContentTypeId 81, ContentId the
                // campaign id) under its HTML template, and its Run text later picks this
                // campaign's messages out of the pickup folder.
                admin.PostJson(Service + "SaveCampaignPaneContent", "{\"content\":{\"Id\":0,\"ContentId\":" + campaignId + ",\"ContentTypeId\":81,\"EmailTemplateId\":" +
                    Site.Sql("SELECT html_template_id FROM campaign WHERE campaign_id = " + campaignId) + ",\"Pane\":\"Body\",\"Content\":\"<p>Hello " + Run + "</p>\"}}");

                // Submitted (it goes to the provider, Materials Received), approved, deployed.
                admin.Get("/DialogHost.aspx?pconid=" + AddCampaign + "&cmpid=" + campaignId).Submit("btnSave", "ddlStatus", "2");
                // Posting status 2 leaves the stored status at 3.
                Assert.Equal("3", Site.Sql("SELECT campaign_status_id FROM campaign WHERE campaign_id = " + campaignId));
                admin.Get("/DialogHost.aspx?pconid=" + AddCampaign + "&cmpid=" + campaignId).Submit("btnSave", "ddlStatus", "4");
                // The progress page carries out the deployment; its success text is checked before
                // the pickup folder is read.
                admin.Get("/ModuleAdmin/BulkEmail/CampaignDeployProgress.aspx?cmpid=" + campaignId);
                Assert.True(admin.Has("Campaign deployed successfully."), admin.Html);

                // Messages are matched by body text, so files left by runs with another Run value
                // are not counted.
                string[] sent = Mails().Where(m => m.Contains("Hello " + Run)).ToArray();
                // Two messages, to ann and bob; the opted-out address gets none.
                Assert.Equal(2, sent.Length);
                Assert.Contains(sent, m => m.Contains("To: ann" + Run + "@example.com"));
                Assert.Contains(sent, m => m.Contains("To: bob" + Run + "@example.com"));
            }
        }

        [Fact]
        public void SentCampaignsDialogSavesItsComments()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string typeId = NewCampaignType(admin, "Thursday " + Run);
                string campaignId = NewCampaign(admin, typeId, "Sent " + Run);

                // Sent, as the background programs record it: the dialog has no status to choose, and saves.
                Site.Sql("UPDATE campaign SET campaign_status_id = 12 WHERE campaign_id = " + campaignId);
                // With status 12 set directly, only the comments field is posted, and the save
                // must still store it.
                admin.Get("/DialogHost.aspx?pconid=" + AddCampaign + "&cmpid=" + campaignId).Submit("btnSave", "txtSpecialComments", "Went out " + Run);
                Assert.Equal("Went out " + Run, Site.Sql("SELECT special_comments FROM campaign WHERE campaign_id = " + campaignId));
            }
        }

        [Fact]
        public void CampaignKeepsItsSegmentsWhenAnotherCampaignsSegmentsAreOpenedMeanwhile()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string typeId = NewCampaignType(admin, "Friday " + Run);
                string first = NewCampaign(admin, typeId, "First " + Run);
                // Two campaigns of one type; only the first gets the segment.
                string second = NewCampaign(admin, typeId, "Second " + Run);
                string listId = Site.Sql("INSERT INTO segment (site_id, segment_name, segment_type_id) VALUES (1, 'Friday readers " + Run + "', 2) RETURNING segment_id");
                Site.Sql("INSERT INTO segment_additional_email (segment_id, email) VALUES (" + listId + ", 'fri" + Run + "@example.com')");
                admin.Get("/DialogHost.aspx?pconid=" + CampaignSegments + "&cmpid=" + first).PostBack("ddlSegmentTypes", "ddlSegmentTypes", "2");
                admin.Submit("btnAddSegment", "ddlSegments", listId).Submit("btnSave");
                // One row before the two dialogs overlap.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM campaign_segment WHERE campaign_id = " + first));

                // The first campaign's segments open, then the second's in another window; the first's are saved as they are.
                admin.Get("/DialogHost.aspx?pconid=" + CampaignSegments + "&cmpid=" + first).InDialog("/DialogHost.aspx?pconid=" + CampaignSegments + "&cmpid=" + second, dialog => { });
                // Saving the first page afterwards must write back its own segment rather than the
                // second campaign's empty list, so the count stays at one.
                admin.Submit("btnSave");
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM campaign_segment WHERE campaign_id = " + first));
            }
        }

        [Fact]
        public void CampaignTypeOfACampaignKeepsItsUserFieldOptionWhenItsDeleteFails()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string typeId = NewCampaignType(admin, "Saturday " + Run);
                // The field dialog takes the bulk e-mail type id (bemtid), so it is read from the
                // campaign type.
                string bulkTypeId = Site.Sql("SELECT bulk_email_type_id FROM campaign_type WHERE campaign_type_id = " + typeId);
                // A field made for this test; the last check counts its option named after the
                // campaign type.
                string fieldId = Site.Sql("INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id) VALUES (1, 'Issues " + Run + "', 25, 12) RETURNING field_id");
                admin.Get("/DialogHost.aspx?pconid=74&bemtid=" + bulkTypeId).Submit("btnAddField", "ddlFields", fieldId, "chkIsCampaignTypeRelated", "on");
                // The campaign is what makes the type's delete fail.
                NewCampaign(admin, typeId, "Saturday issue " + Run);

                // The list is filtered to this new bulk e-mail type, so the Delete link clicked
                // belongs to the Saturday type.
                admin.Get("/ModuleAdmin/BulkEmail/CampaignTypeList.aspx?bemtid=" + bulkTypeId).Click("Delete");
                Assert.True(admin.Has("associated to a campaign"), admin.Html);
                // The failed delete must leave the field option that carries the type's name.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM field_option WHERE field_id = " + fieldId + " AND field_option_value = 'Saturday " + Run + "'"));
            }
        }

        // A campaign type of a new bulk e-mail type through its steps (Weekly's template, a schedule, no content groups); its id.
        private static string NewCampaignType(Browser admin, string name)
        {
            // The Bulk prefix keeps the bulk e-mail type's name apart from the campaign type's.
            admin.Get("/DialogHost.aspx?pconid=" + BulkEmailType).Submit("btnSave", "txtName", "Bulk " + name);
            // The template's id is not kept; its grid row is found by name instead.
            NewTemplate("Template " + name);
            admin.Get("/DialogHost.aspx?pconid=" + CampaignType).Submit("btnSaveAndContinue", "ddlBulkEmailType", Site.Sql("SELECT bulk_email_type_id FROM bulk_email_type WHERE bulk_email_type_name = 'Bulk " + name + "'"),
                "txtCampaignType", name, "txtFromName", "Editor", "txtFromEmail", "editor@example.com", "txtSubjectLine", "This week");
            admin.Submit("btnSaveAndContinue", RowField(admin, "Template " + name, "chkSelect"), "on", RowField(admin, "Template " + name, "defaultHtmlCheckBox"), "on");
            // The date box gets a date one year ahead in yyyy/MM/dd form; btnOk closes the content
            // groups step with none added.
            admin.Submit("btnSaveAndContinue", "txtDate", DateTime.Now.AddYears(1).ToString("yyyy/MM/dd")).Submit("btnOk");
            return TypeId(name);
        }

        // A campaign of the type through its steps (the signed-in user its owner), and its id.
        private static string NewCampaign(Browser admin, string typeId, string name)
        {
            admin.Get("/DialogHost.aspx?pconid=" + AddCampaign).Submit("btnSaveAndContinue", "ddlCampaignTypes", typeId, "txtName", name);
            admin.Submit("btnAddOwner").Submit("btnSaveAndContinue").Submit("btnOk");
            // The id is read back by name, so the name must be unique.
            return Site.Sql("SELECT campaign_id FROM campaign WHERE campaign_name = '" + name + "'");
        }

        private static string TypeId(string name)
        {
            // The name is spliced into the SQL text as is, so callers pass names without quotes.
            return Site.Sql("SELECT campaign_type_id FROM campaign_type WHERE campaign_type_name = '" + name + "'");
        }

        // The messages of the mail pickup folder.
        private static string[] Mails()
        {
            // The pickup folder lies at web/App_Data/mail under the site root.
            string folder = Path.Combine(Site.Root, "web", "App_Data", "mail");
            // A missing folder gives an empty array, not an exception; every .eml file is read,
            // including older ones, so callers filter by the Run text.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).ToArray() : new string[0];
        }

        // A template with the pane Body, as J32's steps make it.
        private static string NewTemplate(string name)
        {
            // The template carries a preheader placeholder and a [Body] marker; the pane row
            // inserted next is what lists Body as a pane.
            string id = Site.Sql("INSERT INTO email_template (site_id, template_name, template) VALUES (1, '" + name + "', '<html><body><h1>[##PreheaderTextPlaceHolder##]</h1>[Body]</body></html>') RETURNING email_template_id");
            Site.Sql("INSERT INTO email_template_pane (email_template_id, pane) VALUES (" + id + ", 'Body')");
            return id;
        }

        // The name of the input in the grid row that shows the text.
        private static string RowField(Browser browser, string rowText, string field)
        {
            // The search starts at the first element whose text is exactly rowText; if there is
            // none, IndexOf gives -1 and Substring throws.
            string html = browser.Html.Substring(browser.Html.IndexOf(">" + rowText + "<", StringComparison.Ordinal));
            // Takes the first input name ending in the field id after that point, so the wanted
            // input must follow the row text; no match gives an empty string.
            return Regex.Match(html, "name=\"([^\"]*" + field + ")\"").Groups[1].Value;
        }
    }
}
