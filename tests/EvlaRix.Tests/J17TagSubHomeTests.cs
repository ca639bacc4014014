/*
 * Tests tags and sub-homes. A tag is attached to a new article and found through TagManagement's
 * search string. It is renamed through its popup using both ids from the edit link, then deleted.
 * Sub-homes are added through their popup against fixture categories 910001 to 910004, one
 * category per test. The tests then rename and delete a sub-home, check that a category is not
 * given a second one, and swap two sub-homes' order through the AJAX service. The Id helper reads
 * each sub-home's id from the list page.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J17: tags, sub-homes, content locations.
    public class J17TagsAndSubHomes
    {
        /// <summary>
        /// pconid values of the sub-home and tag dialogs.
        /// </summary>
        private const int AddEditSubHomePopup = 19;
        private const int TagPopup = 187;

        [Fact]
        public void ArticleTagIsFoundChangedAndDeleted()
        {
            using (Browser browser = Content.Admin())
            {
                string typeId = Content.AddArticleType(browser, Content.Unique("Tagged"));
                string articleId = Content.AddArticle(browser, typeId, Content.Unique("Tagged article"));
                // The unique value is trimmed so the tag has no surrounding spaces.
                string tag = "tag" + Content.Unique(string.Empty).Trim();
                // Adds the tag by one postback, then saves the article with a fixed URL built from
                // its id.
                browser.Get("/ModuleAdmin/Article/AddArticle.aspx?aid=" + articleId + "&iat=False")
                    .Submit("btnAddTag", "txtSelectArticleTags", tag)
                    .Submit("btnSave", "txtFixedUrl", "tagged/" + articleId);

                Search(browser, tag);
                // The edit link gives the tag id and the content id, and the tag dialog takes
                // both.
                Match edit = Regex.Match(browser.Html, @"tgid=(\d+)&amp;cntid=(\d+)");
                Assert.True(edit.Success, browser.Html);

                // The tag is renamed by appending "x", and the search below looks for the new
                // name.
                browser.Get("/DialogHost.aspx?pconid=" + TagPopup + "&tgid=" + edit.Groups[1].Value + "&cntid=" + edit.Groups[2].Value)
                    .Submit("btnSave", "txtTag", tag + "x");
                Search(browser, tag + "x");
                Assert.True(Content.Lists(browser, tag + "x"), browser.Html);

                // The delete postback carries the tag id in hdnTagId, after which the new name
                // must be gone from the list.
                browser.PostBack("lbtnDelete", "hdnTagId", edit.Groups[1].Value);
                Assert.False(Content.Lists(browser, tag + "x"), browser.Html);
            }
        }

        [Fact]
        public void SubHomeIsAddedListedChangedAndDeleted()
        {
            using (Browser browser = Content.Admin())
            {
                string categoryId = "910001"; // data.sql; the dialog's category picker sets it in hdnCategoryId
                string name = Content.Unique("Subhome");
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup).Submit("btnSave",
                    "txtSubHomeTitle", "subhome-test", "txtSubHomeName", name, "txtCategoryName", "Sub-home test category", "hdnCategoryId", categoryId);

                browser.Get("/ModuleAdmin/SubHome/SubHomeList.aspx");
                Assert.True(Content.Lists(browser, name), browser.Html);
                // The id comes from the list, since the dialog does not show it.
                string subHomeId = Id(browser, name);

                // Opening the dialog with shid edits the existing sub-home instead of adding one.
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup + "&shid=" + subHomeId).Submit("btnSave", "txtSubHomeName", name + " changed");
                browser.Get("/ModuleAdmin/SubHome/SubHomeList.aspx");
                Assert.True(Content.Lists(browser, name + " changed"), browser.Html);

                // The quote before the control name may be plain or encoded as &#39;, so both are
                // accepted. The match takes the first lbtnDelete after the name.
                browser.PostBack(Regex.Match(browser.Html, Regex.Escape(name) + @".*?__doPostBack\((?:'|&#39;)([^'&]*lbtnDelete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.False(Content.Lists(browser, name + " changed"), browser.Html);
            }
        }

        [Fact]
        public void CategoryOfASubHomeIsNotGivenASecondOne()
        {
            using (Browser browser = Content.Admin())
            {
                // Each sub-home test uses its own fixture category. Otherwise the
                // one-sub-home-per-category rule checked here would make them interfere.
                string categoryId = "910002";
                string[] set = { "txtSubHomeTitle", "first", "txtSubHomeName", Content.Unique("First"), "txtCategoryName", "c", "hdnCategoryId", categoryId };
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup).Submit("btnSave", set);

                // The same field set is posted again for the same category and must be refused.
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup).Submit("btnSave", set);
                Assert.True(browser.Has("Category already associated to a subhome."), browser.Html);
            }
        }

        [Fact]
        public void SubHomesSwapTheirOrder()
        {
            using (Browser browser = Content.Admin())
            {
                string first = Content.Unique("Ordered first"), second = Content.Unique("Ordered second");
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup).Submit("btnSave", "txtSubHomeTitle", "o1", "txtSubHomeName", first, "txtCategoryName", "c", "hdnCategoryId", "910003");
                browser.Get("/DialogHost.aspx?pconid=" + AddEditSubHomePopup).Submit("btnSave", "txtSubHomeTitle", "o2", "txtSubHomeName", second, "txtCategoryName", "c", "hdnCategoryId", "910004");
                browser.Get("/ModuleAdmin/SubHome/SubHomeList.aspx");
                Assert.True(browser.Html.IndexOf(first) < browser.Html.IndexOf(second), browser.Html);

                // The service swaps the two sub-homes' order. The ids are read from the list just
                // loaded, and the list must then show them reversed.
                browser.PostJson("/Services/AjaxService.asmx/UpdateSubhomeOrderSort", "{\"currentSubhomeId\":" + Id(browser, first) + ",\"swapSubhomeId\":" + Id(browser, second) + "}");
                browser.Get("/ModuleAdmin/SubHome/SubHomeList.aspx");
                Assert.True(browser.Html.IndexOf(second) < browser.Html.IndexOf(first), browser.Html);
            }
        }

        private static string Id(Browser browser, string name)
        {
            // Returns the first shid after the escaped name, or an empty string when the name is
            // not found.
            return Regex.Match(browser.Html, Regex.Escape(name) + @".*?shid=(\d+)", RegexOptions.Singleline).Groups[1].Value;
        }

        private static void Search(Browser browser, string tag)
        {
            // The search box takes a semicolon-separated key=value string. ContentId=0 is posted
            // alongside the tag name.
            browser.Get("/ModuleAdmin/Tag/TagManagement.aspx").Submit("btnTags", "txtSearch", "ContentType=Tag;TagName=" + tag + ";ContentId=0");
        }
    }
}
