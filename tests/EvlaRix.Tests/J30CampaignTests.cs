using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J30: campaign types (their templates, schedule, content groups and pane contents) and campaigns (~/ModuleAdmin/BulkEmail/).
    public class J30CampaignTests
    {
        private const int BulkEmailType = 73;  // (int)EvlaRix.PopupControl.BulkEmailType
        private const int CampaignType = 82;   // (int)EvlaRix.PopupControl.CampaignType
        private const string Service = "/Services/BulkEmailWebService.asmx/";

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminMakesACampaignTypeThroughItsStepsAndWritesItsPane()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailType).Submit("btnSave", "txtName", "News " + Run);
                string templateId = NewTemplate("Weekly " + Run);

                // The new type's steps: the type, its templates, its schedule (the default time zone is Pacific Standard Time), its content groups.
                admin.Get("/DialogHost.aspx?pconid=" + CampaignType).Submit("btnSaveAndContinue", "ddlBulkEmailType", Site.Sql("SELECT bulk_email_type_id FROM bulk_email_type WHERE bulk_email_type_name = 'News " + Run + "'"),
                    "txtCampaignType", "Monday " + Run, "txtFromName", "Editor", "txtFromEmail", "editor@example.com", "txtSubjectLine", "This week");
                string typeId = Site.Sql("SELECT campaign_type_id FROM campaign_type WHERE campaign_type_name = 'Monday " + Run + "'");
                Assert.Contains("pconid=84", admin.Url.Query);
                admin.Submit("btnSaveAndContinue", RowField(admin, "Weekly " + Run, "chkSelect"), "on", RowField(admin, "Weekly " + Run, "defaultHtmlCheckBox"), "on");
                Assert.Contains("pconid=80", admin.Url.Query);
                admin.Submit("btnSaveAndContinue", "txtDate", "2027/01/04", "ddlHour", "10");
                Assert.Contains("pconid=83", admin.Url.Query);
                admin.Submit("btnSaveCampaignTypeContentGroup", "txtGroupName", "Articles", "txtTitle", "Top articles", "txtMinContent", "1", "txtMaxContent", "3");
                Assert.True(admin.Has("Top articles"), admin.Html);
                Assert.Equal("Pacific Standard Time 2027-01-04 10:00:00", Site.Sql("SELECT s.time_zone_id || ' ' || s.one_time FROM schedule s JOIN campaign_type t ON t.schedule_id = s.schedule_id WHERE t.campaign_type_id = " + typeId));

                // The list links the type's template to the content editor, whose script saves the pane's content.
                admin.Get("/ModuleAdmin/BulkEmail/CampaignTypeList.aspx");
                Assert.True(admin.Has("Monday " + Run) && admin.Has("Once on 2027/01/04 10:00 AM (Pacific Standard Time)"), admin.Html);
                string editor = Regex.Match(admin.Html, "href=\"([^\"]*CampaignContentEditor.aspx\\?cmptypeid=" + typeId + "[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
                admin.Get(editor);
                Assert.True(admin.Has("Campaign Type " + typeId + " - Monday " + Run + ", Template - Weekly " + Run) && admin.Has(">Body</option>"), admin.Html);
                admin.PostJson(Service + "SaveCampaignPaneContent", "{\"content\":{\"Id\":0,\"ContentId\":" + typeId + ",\"ContentTypeId\":85,\"EmailTemplateId\":" + templateId + ",\"Pane\":\"Body\",\"Content\":\"<p>Hello [[Articles]]</p>\"}}");
                admin.PostJson(Service + "GetTemplatePaneContent", "{\"contentTypeId\":85,\"contentId\":" + typeId + ",\"emailTemplateId\":" + templateId + ",\"pane\":\"Body\"}");
                Assert.True(admin.Has("Hello [[Articles]]"), admin.Html);
            }
        }

        // A template with the pane Body, as J32's steps make it.
        private static string NewTemplate(string name)
        {
            string id = Site.Sql("INSERT INTO email_template (site_id, template_name, template) VALUES (1, '" + name + "', '<html><body><h1>[##PreheaderTextPlaceHolder##]</h1>[Body]</body></html>') RETURNING email_template_id");
            Site.Sql("INSERT INTO email_template_pane (email_template_id, pane) VALUES (" + id + ", 'Body')");
            return id;
        }

        // The name of the input in the grid row that shows the text.
        private static string RowField(Browser browser, string rowText, string field)
        {
            string html = browser.Html.Substring(browser.Html.IndexOf(">" + rowText + "<", StringComparison.Ordinal));
            return Regex.Match(html, "name=\"([^\"]*" + field + ")\"").Groups[1].Value;
        }
    }
}
