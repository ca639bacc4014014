/*
 * Shared helpers for the content tests, followed by the article tests, all run in admin Browser
 * sessions bound to a site. Content.Admin signs in and picks a site. AddArticleType and AddArticle
 * create records through the admin pages and scrape the new ids out of the list pages with regular
 * expressions, giving an empty string when nothing matches. The J14 tests chain these helpers with
 * page posts, ASMX JSON calls and direct SQL through Site.Sql. They check listing, renaming,
 * deleting and restoring, the type-driven short-title rule, publishing, archived searches,
 * changing an article's type and author images.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    /// <summary>The signed-in admin with the seeded site chosen, and what the content tests (J14 to J18) make through the site.</summary>
    public static class Content
    {
        public const int ArticleTypePopup = 62;
        public const int ArticleTypeParametersPopup = 63;

        public static Browser Admin()
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            // This is the dialog id that J21Categories names SelectSitePopup; its ddlSite list is
            // read before submitting.
            browser.Get("/DialogHost.aspx?pconid=181");
            // Takes the first option whose key parses as a positive integer, which skips a 0 or
            // non-numeric placeholder. First throws if there is no such option.
            string site = browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key;
            return browser.Submit("btnOk", "ddlSite", site);
        }

        public static string Unique(string name)
        {
            // "N" writes the GUID as 32 hex digits without hyphens, so Unique("News") gives "News
            // " plus eight of them, for example "News 3f2a9c1b".
            return name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>Adds an article type through its dialog and gives its id.</summary>
        public static string AddArticleType(Browser browser, string name)
        {
            browser.Get("/DialogHost.aspx?pconid=" + ArticleTypePopup).Submit("btnSave", "txtArticleType", name);
            browser.Get("/ModuleAdmin/Article/ArticleTypeList.aspx");
            Assert.True(browser.Has(name), browser.Html);
            // Singleline lets .*? cross line breaks. Because it is lazy, it stops at the first
            // atypeid= after the cell holding the name, so the id comes from that name's row. With
            // no match, Groups[1].Value is empty.
            return Regex.Match(browser.Html, Regex.Escape(name) + @"</td>.*?atypeid=(\d+)", RegexOptions.Singleline).Groups[1].Value;
        }

        /// <summary>Adds an article of the type on AddArticle.aspx and gives its id, found in the article list (empty when not listed).</summary>
        public static string AddArticle(Browser browser, string typeId, string title, params string[] set)
        {
            // The posted fields are the type, then the title, then the caller's pairs, so set must
            // alternate names and values.
            browser.Get("/ModuleAdmin/Article/AddArticle.aspx").Submit("btnSave", new[] { "ddlArticleType", typeId, "txtTitle", title }.Concat(set).ToArray());
            // The list is read in a separate session, which leaves the caller's browser on the
            // page AddArticle.aspx returned after saving, where validation messages can still be
            // checked.
            using (Browser list = Admin())
            {
                list.Get("/ModuleAdmin/Article/ArticleList.aspx").Submit("btnfilter", "txtArticleTitle", title);
                // Takes the first edit link in the filtered list. When the save was refused
                // nothing is listed, so the id is empty.
                return Regex.Match(list.Html, @"AddArticle\.aspx\?aid=(\d+)").Groups[1].Value;
            }
        }

        /// <summary>Whether the page's grid has a cell with the text.</summary>
        public static bool Lists(Browser browser, string text)
        {
            // The text is HTML-encoded before it is escaped because the grid renders it encoded.
            // The \s* allows whitespace around the cell's content.
            return Regex.IsMatch(browser.Html, @"<td>\s*" + Regex.Escape(System.Net.WebUtility.HtmlEncode(text)) + @"\s*</td>");
        }
    }

    // J14: articles, their lists, types and the section editor.
    public class J14Articles
    {
        [Fact]
        public void ArticleIsAddedListedChangedDeletedAndRestored()
        {
            using (Browser browser = Content.Admin())
            {
                string typeId = Content.AddArticleType(browser, Content.Unique("News"));
                string title = Content.Unique("Article");
                string articleId = Content.AddArticle(browser, typeId, title);
                Assert.NotEqual(string.Empty, articleId);

                browser.Get("/ModuleAdmin/Article/ArticleList.aspx");
                Assert.True(Content.Lists(browser, title), browser.Html);

                browser.Get("/ModuleAdmin/Article/AddArticle.aspx?aid=" + articleId + "&iat=False");
                browser.Submit("btnSave", "txtTitle", title + " changed", "txtFixedUrl", "articles/" + articleId);
                // Filters by the old title, which the renamed title still begins with.
                browser.Get("/ModuleAdmin/Article/ArticleList.aspx").Submit("btnfilter", "txtArticleTitle", title);
                Assert.True(Content.Lists(browser, title + " changed"), browser.Html);

                // Deletes the article shown in the filtered list. It must then leave this list and
                // show up in the deleted list.
                browser.PostBack("lbtnDelete");
                Assert.False(Content.Lists(browser, title + " changed"), browser.Html);
                browser.Get("/ModuleAdmin/Article/DeletedArticleList.aspx").Submit("btnfilter", "txtDeletedArticleTitle", title);
                Assert.True(Content.Lists(browser, title + " changed"), browser.Html);

                // Restoring takes it off the deleted list, and the live list then shows it again.
                browser.PostBack("lbtnRestore");
                Assert.False(Content.Lists(browser, title + " changed"), browser.Html);
                browser.Get("/ModuleAdmin/Article/ArticleList.aspx").Submit("btnfilter", "txtArticleTitle", title);
                Assert.True(Content.Lists(browser, title + " changed"), browser.Html);
            }
        }

        [Fact]
        public void ShortTitleThatTheTypeParametersRequireIsAskedForOnSave()
        {
            using (Browser browser = Content.Admin())
            {
                string typeId = Content.AddArticleType(browser, Content.Unique("Reports"));
                // Ticking the short-title box for the type is what makes the short title mandatory
                // on save.
                browser.Get("/DialogHost.aspx?pconid=" + Content.ArticleTypeParametersPopup + "&atypeid=" + typeId)
                    .Submit("dialogButtons$btnSave", "chkArticleShortTitleEnabled", "on");

                string title = Content.Unique("Report");
                // The save is refused, so AddArticle finds no listed article and returns an empty
                // id. The caller's browser still holds the refusal message.
                Assert.Equal(string.Empty, Content.AddArticle(browser, typeId, title));
                Assert.True(browser.Has("The short title is mandatory for this article type."), browser.Html);

                Assert.NotEqual(string.Empty, Content.AddArticle(browser, typeId, title, "txtShortTitle", "Short"));
            }
        }

        [Fact]
        public void ArticlePublishesOnceTheSectionEditorSavedASection()
        {
            using (Browser browser = Content.Admin())
            {
                string typeId = Content.AddArticleType(browser, Content.Unique("Guides"));
                string articleId = Content.AddArticle(browser, typeId, Content.Unique("Guide"));

                browser.Get("/ModuleAdmin/Article/AddArticle.aspx?aid=" + articleId + "&iat=False").Submit("btnPublish");
                // With no section saved yet, publishing is refused.
                Assert.True(browser.Has("Can not publish article without sections"), browser.Html);

                string saved = browser.PostJson("/Services/ArticleEditorService.asmx/SaveArticle",
                    "{\"article\":{\"Id\":" + articleId + ",\"Sections\":[{\"Title\":\"Intro\",\"Resources\":[{\"Text\":\"<p>Hello</p>\"}]}]}}");
                // ASMX JSON responses wrap the result in a "d" property; null there is
                // SaveArticle's answer when it returns nothing and raises no error.
                Assert.Contains("\"d\":null", saved);
                Assert.Contains("<p>Hello</p>", browser.PostJson("/Services/ArticleEditorService.asmx/GetArticle", "{\"articleId\":" + articleId + "}")
                    .Replace("\\u003c", "<").Replace("\\u003e", ">"));

                // Once a section exists, publishing succeeds; the fixed URL is posted along with
                // it.
                browser.Get("/ModuleAdmin/Article/AddArticle.aspx?aid=" + articleId + "&iat=False").Submit("btnPublish", "txtFixedUrl", "guides/" + articleId);
                Assert.Matches("lblPublished\"[^>]*>Yes<", browser.Html);
            }
        }

        [Fact]
        public void ArchivedArticlesShowAfterASearchAndAreMarkedToBeRestored()
        {
            using (Browser browser = Content.Admin())
            {
                browser.Get("/ModuleAdmin/Article/ArticleList.aspx").PostBack("lbtnArchivedArticles");
                Assert.True(browser.Has("Please Enter Search Criteria"), browser.Html);

                // "Archived test article" is not created here and must already be in the site's
                // data.
                browser.Submit("btnArchivedfilter", "txtArticleTitle", "Archived test article");
                Assert.True(Content.Lists(browser, "Archived test article"), browser.Html);
                Assert.True(browser.Has("title=\"Restore Article\""), browser.Html);

                // Marking the row for restore switches its button's title to the disable form.
                browser.Submit("ibtnArticleRestore");
                Assert.True(browser.Has("title=\"Disable Restore Article\""), browser.Html);
            }
        }

        [Fact]
        public void ArchivedArticlesAskForSearchCriteriaWhileAnotherAdminSearches()
        {
            // Two separate admin sessions: a search in one must not fill the archived view of the
            // other.
            using (Browser other = Content.Admin())
            using (Browser browser = Content.Admin())
            {
                browser.Get("/ModuleAdmin/Article/ArticleList.aspx").PostBack("lbtnArchivedArticles");
                Assert.True(browser.Has("Please Enter Search Criteria"), browser.Html);

                other.Get("/ModuleAdmin/Article/ArticleList.aspx").PostBack("lbtnArchivedArticles").Submit("btnArchivedfilter", "txtArticleTitle", "Archived test article");
                Assert.True(Content.Lists(other, "Archived test article"), other.Html);

                // After the other session's search, this session's archived view still asks for
                // criteria.
                browser.PostBack("lbtnArchivedArticles");
                Assert.True(browser.Has("Please Enter Search Criteria"), browser.Html);
            }
        }

        [Fact]
        public void ArticlesOfATypeWithoutTemplatesChangeToTheNewType()
        {
            using (Browser browser = Content.Admin())
            {
                string oldType = Content.AddArticleType(browser, Content.Unique("Notes"));
                string newType = Content.AddArticleType(browser, Content.Unique("Memos"));
                // Inserted straight into the table under the site named EvlaRix Demo; RETURNING
                // hands the new id back through Site.Sql.
                string articleId = Site.Sql("INSERT INTO article (site_id, article_type_id, article_title) SELECT site_id, " + oldType +
                    ", 'Typed note' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING article_id");

                // Order of steps in the pconid=88 dialog: pick the old type by postback, add the
                // article id, pick the new type by postback, then save.
                browser.Get("/DialogHost.aspx?pconid=88").PostBack("ddlOldArticleType", "ddlOldArticleType", oldType).Submit("btnAdd", "txtArticle", articleId)
                    .PostBack("ddlNewArticleType", "ddlNewArticleType", newType).Submit("btnSave");
                Assert.True(browser.Has("Article type changed."), browser.Html);
                Assert.Equal(newType, Site.Sql("SELECT article_type_id FROM article WHERE article_id = " + articleId));
            }
        }

        [Fact]
        public void AuthorWhoseNameIsTakenLeavesItsImageUnstored()
        {
            using (Browser browser = Content.Admin())
            {
                string lastName = Content.Unique("Writer");
                // The first author takes the name, so the second one, with the same names and an
                // image, must be refused.
                browser.Get("/DialogHost.aspx?pconid=71").Submit("btnSave", "txtFirstName", "Ann", "txtLastName", lastName);
                byte[] image = System.Text.Encoding.UTF8.GetBytes("portrait of " + lastName);
                browser.Get("/DialogHost.aspx?pconid=71").Upload("btnSave", "fuImage", "ann.jpg", image, "txtFirstName", "Ann", "txtLastName", lastName, "chkHasImage", "on");
                Assert.True(browser.Has("already exists"), browser.Html);
                string folder = System.IO.Path.Combine(Site.Root, "web", "Media", "demo", "42");
                // A missing folder counts as empty; otherwise, no file in it may hold the uploaded
                // bytes.
                Assert.DoesNotContain(System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder) : new string[0], f => System.IO.File.ReadAllBytes(f).SequenceEqual(image));
            }
        }
    }
}
