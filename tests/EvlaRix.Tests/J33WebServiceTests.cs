using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J33: the pages' web services (AjaxService, FormService) and the content picker.
    public class J33WebServices
    {
        private const string Ajax = "/Services/AjaxService.asmx/";
        private const string Forms = "/Services/FormService.asmx/";

        [Fact]
        public void ArticleSearchAndContentPickerAnswerFromTheDatabase()
        {
            using (Browser browser = Content.Admin())
            {
                string typeId = Content.AddArticleType(browser, Content.Unique("Picked"));
                string prefix = Content.Unique("Picker");
                string first = Content.AddArticle(browser, typeId, prefix + " a");
                Content.AddArticle(browser, typeId, prefix + " b");
                string third = Content.AddArticle(browser, typeId, prefix + " c");
                string siteId = SiteId(browser);

                string found = browser.PostJson(Ajax + "GetContentAutoCompleteResults",
                    "{\"siteId\":" + siteId + ",\"contentType\":\"Article\",\"searchText\":\"" + prefix + " a\",\"enabled\":null,\"vendorId\":null}");
                Assert.Contains("{\"Id\":" + first + ",\"Name\":\"" + prefix + " a\"}", found);

                // the second page of two of the type's articles by name: the third article, of three
                string page = browser.PostJson(Ajax + "GetContentPickerBrowseResults",
                    "{\"options\":{\"SiteId\":" + siteId + ",\"ContentType\":\"Article\",\"PageIndex\":2,\"PageSize\":2,\"SortBy\":\"Name\"," +
                    "\"AscendingSortOrder\":true,\"SelectedArticleTypeId\":" + typeId + ",\"Enabled\":true}}");
                Assert.Contains("\"Results\":[{\"Properties\":[\"" + third + "\",\"" + prefix + " c\"]}]", page);
                Assert.Contains("\"Columns\":[\"Id\",\"Name\"],\"TotalCount\":3", page);
            }
        }

        [Fact]
        public void FormSavedThroughFormServiceIsLoadedAgain()
        {
            using (Browser browser = Content.Admin())
            {
                string siteId = SiteId(browser);
                string form = "{\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Panel\",\"Children\":[{\"__type\":\"VerticalPlatform.UI.Forms.Core.Field\"," +
                    "\"Id\":1,\"FieldText\":\"Email Address\",\"IsRequired\":true}]}]}";
                browser.PostJson(Forms + "SaveRegistrationForm", "{\"siteId\":" + siteId + ",\"form\":" + form + "}");

                string loaded = browser.PostJson(Forms + "GetRegistrationForm", "{\"siteId\":" + siteId + "}");
                Assert.Contains("\"d\":" + form, loaded);
                Assert.Contains("Confirm Password", browser.PostJson(Forms + "IsValidForm", "{\"fieldIds\":[\"1\"],\"formType\":2,\"isForLoggedInUser\":false}"));
            }
        }

        [Fact]
        public void ClosedApplicationMessageStaysClosed()
        {
            using (Browser browser = Content.Admin())
            {
                string userId = Regex.Match(browser.Get("/Default.aspx").Html, @"id='(\d+)_93301'").Groups[1].Value;
                Assert.True(browser.Has("J33 message to close"), browser.Html);

                browser.PostJson(Ajax + "ApplicationMessageView", "{\"userId\":" + userId + ",\"messageId\":93301}");
                Assert.False(browser.Get("/Default.aspx").Has("J33 message to close"), browser.Html);
            }
        }

        [Fact]
        public void RequestWithoutSignedInSessionIsRefused()
        {
            using (Browser browser = new Browser())
            {
                string answer = browser.PostJson(Ajax + "GetSiteList", "{}");
                Assert.DoesNotContain("\"d\"", answer);
                Assert.True(browser.At("/Login.aspx"), browser.Url.ToString());
            }
        }

        /// <summary>The chosen site's id, as the master page hands it to the scripts.</summary>
        private static string SiteId(Browser browser)
        {
            return Regex.Match(browser.Get("/Default.aspx").Html, @"VP\.SiteId = (\d+);").Groups[1].Value;
        }
    }
}
