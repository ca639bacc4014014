/*
 * Calls the admin site's ASMX page methods directly with JSON posts from a browser and checks the
 * raw JSON answers. Some answers are checked against rows made through the pages first. Content
 * creates article types, articles and the signed-in browser, while AddPage, SiteId and FormId
 * scrape ids from page HTML to build the request bodies. Several tests rely on rows with fixed ids
 * (tasks, triggers, review types, an IP group, a message) that must already be in the database.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J33: the pages' web services (AjaxService, FormService) and the content picker.
    public class J33WebServices
    {
        /// <summary>
        /// Method names are appended directly to these prefixes.
        /// </summary>
        private const string Ajax = "/Services/AjaxService.asmx/";
        private const string Forms = "/Services/FormService.asmx/";

        [Fact]
        public void ArticleSearchAndContentPickerAnswerFromTheDatabase()
        {
            using (Browser browser = Content.Admin())
            {
                // Content.Unique gives names that don't clash with earlier runs, so the searches
                // below match only this test's articles.
                string typeId = Content.AddArticleType(browser, Content.Unique("Picked"));
                string prefix = Content.Unique("Picker");
                string first = Content.AddArticle(browser, typeId, prefix + " a");
                Content.AddArticle(browser, typeId, prefix + " b");
                string third = Content.AddArticle(browser, typeId, prefix + " c");
                // The site id comes from the master page, so the requests target the session's
                // chosen site.
                string siteId = SiteId(browser);

                string found = browser.PostJson(Ajax + "GetContentAutoCompleteResults",
                    "{\"siteId\":" + siteId + ",\"contentType\":\"Article\",\"searchText\":\"" + prefix + " a\",\"enabled\":null,\"vendorId\":null}");
                // The answer lists matches as Id and Name pairs; the exact fragment for the first
                // article shows it was found.
                Assert.Contains("{\"Id\":" + first + ",\"Name\":\"" + prefix + " a\"}", found);

                // the second page of two of the type's articles by name: the third article, of three
                string page = browser.PostJson(Ajax + "GetContentPickerBrowseResults",
                    "{\"options\":{\"SiteId\":" + siteId + ",\"ContentType\":\"Article\",\"PageIndex\":2,\"PageSize\":2,\"SortBy\":\"Name\"," +
                    "\"AscendingSortOrder\":true,\"SelectedArticleTypeId\":" + typeId + ",\"Enabled\":true}}");
                // PageIndex starts at 1: with a page size of 2 sorted by name ascending, page 1
                // holds a and b, and page 2 holds only c.
                Assert.Contains("\"Results\":[{\"Properties\":[\"" + third + "\",\"" + prefix + " c\"]}]", page);
                // TotalCount counts all three matches, not just the page.
                Assert.Contains("\"Columns\":[\"Id\",\"Name\"],\"TotalCount\":3", page);
            }
        }

        [Fact]
        public void FormSavedThroughFormServiceIsLoadedAgain()
        {
            using (Browser browser = Content.Admin())
            {
                string siteId = SiteId(browser);
                // The __type hints name the panel and field classes so the service can rebuild the
                // nested tree.
                string form = "{\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Panel\",\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\"," +
                    "\"Id\":1,\"FieldText\":\"Email Address\",\"IsRequired\":true}]}]}";
                browser.PostJson(Forms + "SaveRegistrationForm", "{\"siteId\":" + siteId + ",\"form\":" + form + "}");

                string loaded = browser.PostJson(Forms + "GetRegistrationForm", "{\"siteId\":" + siteId + "}");
                // A regex is used because the loaded JSON may carry other properties between the
                // type hints and Children.
                Assert.Matches("\"Children\":\\[\\{\"__type\":\"VerticalPlatform.UI.Forms.Core.Panel\",[^\\[]*\"Children\":\\[\\{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\",\"Id\":1,[^}]*\"IsRequired\":true", loaded);
                // With only field 1 sent for form type 2, the answer must mention Confirm
                // Password.
                Assert.Contains("Confirm Password", browser.PostJson(Forms + "IsValidForm", "{\"fieldIds\":[\"1\"],\"formType\":2,\"isForLoggedInUser\":false}"));
            }
        }

        [Fact]
        public void FormWithSectionIsSavedThroughFormService()
        {
            using (Browser browser = Content.Admin())
            {
                // A section sits beside the field at the top level instead of wrapping it.
                string form = "{\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Section\",\"CssClass\":\"contact\"}," +
                    "{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\",\"Id\":1,\"FieldText\":\"Email Address\",\"IsRequired\":true}]}";
                browser.PostJson(Forms + "SaveApplicationRegistrationForm", "{\"form\":" + form + "}");

                string loaded = browser.PostJson(Forms + "GetApplicationRegistrationForm", "{}");
                Assert.Matches("\"Children\":\\[\\{\"__type\":\"VerticalPlatform.UI.Forms.Core.Section\",\"CssClass\":\"contact\"", loaded);
            }
        }

        [Fact]
        public void ClosedApplicationMessageStaysClosed()
        {
            using (Browser browser = Content.Admin())
            {
                // The message element's id joins the user id and message 93301, so the user id is
                // taken from it.
                string userId = Regex.Match(browser.Get("/Default.aspx").Html, @"id='(\d+)_93301'").Groups[1].Value;
                Assert.True(browser.Has("J33 message to close"), browser.Html);

                // Marking the message as viewed must hide it on the next page load.
                browser.PostJson(Ajax + "ApplicationMessageView", "{\"userId\":" + userId + ",\"messageId\":93301}");
                Assert.False(browser.Get("/Default.aspx").Has("J33 message to close"), browser.Html);
            }
        }

        [Fact]
        public void RequestWithoutSignedInSessionIsRefused()
        {
            // A new Browser has no signed-in session.
            using (Browser browser = new Browser())
            {
                string answer = browser.PostJson(Ajax + "GetSiteList", "{}");
                // ASMX wraps JSON results in a "d" property, so its absence means no data came
                // back.
                Assert.DoesNotContain("\"d\"", answer);
                Assert.True(browser.At("/Login.aspx"), browser.Url.ToString());
            }
        }

        [Fact]
        public void TaskListLinksWorkThroughAjaxService()
        {
            using (Browser browser = Content.Admin())
            {
                // Task 9001 and trigger 9001 are fixture rows, and the returned URLs carry their
                // ids as query values.
                Assert.Contains("\"SettingPopupDialogUrl\":\"DialogHost.aspx?pconid=112&tid=9001\"", browser.PostJson(Ajax + "GetTaskSettings", "{\"taskId\":9001}"));
                Assert.Contains("{\"Id\":9001,\"TaskId\":9001,", browser.PostJson(Ajax + "GetTriggerList", "{\"taskId\":9001}"));
                Assert.Contains("\"EditPopupDialogUrl\":\"DialogHost.aspx?pconid=175&trgid=9001&tid=9001\"",
                    browser.PostJson(Ajax + "GetTriggerSettings", "{\"triggerId\":9001}"));

                // The history of fixture task 9002 holds one failed run.
                string history = browser.PostJson(Ajax + "GetTaskHistory", "{\"taskId\":9002,\"pageSize\":10,\"currentPage\":1}");
                Assert.Contains("\"Status\":\"Failed\"", history);
                Assert.Contains("\"TotalCount\":1", history);
            }
        }

        [Fact]
        public void PageTreeOrderSavedThroughAjaxServiceIsKept()
        {
            using (Browser browser = Content.Admin())
            {
                string parent = Content.Unique("Tree");
                // An empty parentId makes a top-level page.
                string parentId = AddPage(browser, parent, string.Empty);
                string firstId = AddPage(browser, parent + " first", parentId);
                string secondId = AddPage(browser, parent + " second", parentId);
                // The children are sent second before first, the reverse of their creation order.
                browser.PostJson(Ajax + "SavePageList", "{\"pages\":{\"SiteId\":" + SiteId(browser) + ",\"UIPageList\":[{\"PageId\":" + parentId +
                    ",\"ParentPageId\":null},{\"PageId\":" + secondId + ",\"ParentPageId\":" + parentId + "},{\"PageId\":" + firstId + ",\"ParentPageId\":" + parentId + "}]}}");
                string tree = browser.PostJson(Ajax + "GetOrganizedSitePages", "{\"siteId\":" + SiteId(browser) + "}");
                // The saved order must show in the tree: second's name must come before first's.
                Assert.True(tree.IndexOf(parent + " second", System.StringComparison.Ordinal) < tree.IndexOf(parent + " first", System.StringComparison.Ordinal), tree);
            }
        }

        [Fact]
        public void ReviewFormDesignedIsClonedToAnotherReviewType()
        {
            using (Browser browser = Content.Admin())
            {
                string designer = "/ModuleAdmin/Article/ReviewFormDesigner.aspx?ctid=2&cid=";
                string form = "{\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\",\"Id\":1,\"FieldText\":\"Email Address\",\"IsRequired\":true}]}";
                // Opening the designer for content 930001 gives the form id (0 when none yet) used
                // in the save.
                browser.Get(designer + "930001");
                browser.PostJson(Forms + "SaveFormData", "{\"formData\":{\"FormId\":" + FormId(browser) + ",\"UIForm\":" + form +
                    ",\"SiteId\":" + SiteId(browser) + ",\"ContentTypeId\":2,\"ContentId\":930001,\"Name\":\"Review form\"}}");

                // The review type dialog copies the form of review type 930001 to 933001.
                browser.Get("/DialogHost.aspx?pconid=97&rtid=933001").Submit("btnSave", "reviewTypeList", "930001");
                Assert.True(browser.Has("The form is copied and saved successfully."), browser.Html);
                // The designer for 933001 must now show a nonzero form id.
                string cloned = FormId(browser.Get(designer + "933001"));
                Assert.NotEqual("0", cloned);
                Assert.Matches("\"UIForm\":\\{[^\\[]*\"Children\":\\[\\{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\",\"Id\":1,[^}]*\"IsRequired\":true",
                    browser.PostJson(Forms + "RetrieveFormData", "{\"formId\":" + cloned + "}"));
            }
        }

        [Fact]
        public void IPGroupAddressesAreListedAndDeletedThroughAjaxService()
        {
            using (Browser browser = Content.Admin())
            {
                // Fixture IP group 933001 holds one listed address whose id is also 933001.
                string list = "{\"groupId\":933001,\"pageSize\":10,\"pageIndex\":1}";
                Assert.Contains("\"IPAddress\":\"10.33.0.1\"", browser.PostJson(Ajax + "GetIPAddressList", list));
                Assert.Contains("pconid=", browser.PostJson(Ajax + "GetIPAddressEditLink", "{\"ipId\":933001}"));

                // After the delete, the same list request must no longer return the address.
                browser.PostJson(Ajax + "DeleteIPAddress", "{\"ipId\":933001}");
                Assert.DoesNotContain("10.33.0.1", browser.PostJson(Ajax + "GetIPAddressList", list));
            }
        }

        /// <summary>The id of the form that the review form designer's page opens (0: none yet).</summary>
        private static string FormId(Browser browser)
        {
            // Gives an empty string when the script line is missing.
            return Regex.Match(browser.Html, @"VP\.FormDesigner\.formId = (\d+);").Groups[1].Value;
        }

        /// <summary>Adds a site page under the parent (empty: none) on Page.aspx and gives its id.</summary>
        private static string AddPage(Browser browser, string name, string parentId)
        {
            browser.Get("/Platform/Page.aspx").Submit("btnSave", "txtPageName", name, "txtTitle", name, "ddlParentPage", parentId);
            // The id is the key of the parent list's option whose text is the name, so page names
            // must be unique.
            return browser.Get("/Platform/Page.aspx").Options("ddlParentPage").First(o => o.Value == name).Key;
        }

        /// <summary>The chosen site's id, as the master page hands it to the scripts.</summary>
        private static string SiteId(Browser browser)
        {
            // Loads Default.aspx, so each call replaces the browser's current page.
            return Regex.Match(browser.Get("/Default.aspx").Html, @"VP\.SiteId = (\d+);").Groups[1].Value;
        }
    }
}
