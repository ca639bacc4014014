/*
 * Creates, changes and deletes sites through the admin pages, checking the result both in the
 * pages and in the database through Site.Sql. A new site starts when the site chooser is submitted
 * with -1, which leads to AddSite.aspx. Aliases added after that belong to the unsaved site until
 * btnSaveSite stores both. CreateSite wraps this sequence with one primary alias of the form
 * code.evlarix.localhost, and NewCode gives each test a fresh code, so tests do not clash over
 * site names or aliases. Several checks strip all whitespace from the page so that table markup
 * matches regardless of its layout.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J04: sites. A new site is made from "<New Site>" of the site dialog: AddSite.aspx?sid=0, its HTTP aliases added
    // through the AddHttpAlias dialog (pconid 30) and kept until the site is saved.
    public class J04Sites
    {
        /// <summary>
        /// pconid values for DialogHost.aspx: the site chooser and the alias dialog.
        /// </summary>
        private const int SelectSitePopup = 181;
        private const int AddHttpAliasPopup = 30;

        [Fact]
        public void NewSiteIsSavedWithItsAliasAndChosen()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                CreateSite(browser, "Site " + code, code);

                browser.Get("/Default.aspx");
                // After saving, the new site is the chosen one, so the default page shows its name
                // and links to its primary alias.
                Assert.True(browser.Has(">Site " + code + "<"), browser.Html);
                Assert.True(browser.Has("href=\"http://" + code + ".evlarix.localhost\""), browser.Html);
            }
        }

        [Fact]
        public void AliasesAreSavedOnlyWithTheSite()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                StartNewSite(browser, code);
                browser.Get("/Platform/Site/AddSite.aspx?sid=0");
                // An alias that is not yet saved shows 0 in the first cell of its row.
                Assert.Matches(@"<td[^>]*>0</td><td[^>]*>" + code + @"\.evlarix\.localhost</td>", Regex.Replace(browser.Html, @"\s+", string.Empty));

                browser.Submit("btnSaveSite", "txtSiteName", "Site " + code, "txtCode", code);
                browser.Get("/Platform/Site/AddSite.aspx");
                // After the site is saved, the same alias carries a positive number, which shows
                // it was written together with the site.
                Assert.Matches(@"<td[^>]*>[1-9]\d*</td><td[^>]*>" + code + @"\.evlarix\.localhost</td>", Regex.Replace(browser.Html, @"\s+", string.Empty));
            }
        }

        [Fact]
        public void NewSiteHasItsDefaultCompressionGroups()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                CreateSite(browser, "Site " + code, code);

                browser.Get("/Platform/Site/CompressionGroups.aspx");
                Assert.True(browser.Has("Default Group"), browser.Html);
                Assert.True(browser.Has("Related Products"), browser.Html);
            }
        }

        [Fact]
        public void DeletedUnsavedAliasIsTheOneOfItsRow()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup).Submit("btnOk", "ddlSite", "-1");
                // Three aliases are added to the unsaved site, in this order.
                foreach (string alias in new[] { "one", "two", "three" })
                {
                    browser.Get("/DialogHost.aspx?pconid=" + AddHttpAliasPopup).Submit("btnSave", "txtHttpAliasName", alias + "." + code + ".example");
                }

                browser.Get("/Platform/Site/AddSite.aspx?sid=0");
                // The tempered pattern stays inside the row of the third alias to find the
                // postback target of its delete link; the quote may be written raw or as &#39;.
                browser.PostBack(Regex.Match(browser.Html, @"three\." + code + @"(?:(?!</tr>).)*?__doPostBack\((?:'|&#39;)([^'&]*lbtnDeleteHttpAlias)", RegexOptions.Singleline).Groups[1].Value);
                string html = Regex.Replace(browser.Html, @"\s+", string.Empty);
                // One and two must remain, in that order within the table, and three must be gone,
                // so the delete removed the row it was clicked on.
                Assert.Matches(@"<td[^>]*>one\." + code + @"\.example</td>(?:(?!</table>).)*<td[^>]*>two\." + code + @"\.example</td>", html);
                Assert.DoesNotMatch(@"<td[^>]*>three\." + code, html);
            }
        }

        [Fact]
        public void AliasEditThatIsRefusedLeavesTheAliasAsItWas()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup).Submit("btnOk", "ddlSite", "-1");
                foreach (string alias in new[] { "one", "two" })
                {
                    browser.Get("/DialogHost.aspx?pconid=" + AddHttpAliasPopup).Submit("btnSave", "txtHttpAliasName", alias + "." + code + ".example");
                }

                // The dialog opened with colIndx=1 is given the name the first alias already has,
                // and the duplicate check refuses it.
                browser.Get("/DialogHost.aspx?pconid=" + AddHttpAliasPopup + "&colIndx=1").Submit("btnSave", "txtHttpAliasName", "one." + code + ".example");
                Assert.True(browser.Has("Http alias already exists."), browser.Html);

                string html = Regex.Replace(browser.Get("/Platform/Site/AddSite.aspx?sid=0").Html, @"\s+", string.Empty);
                // Two is still listed, which shows the refused edit changed nothing.
                Assert.Matches(@"<td[^>]*>two\." + code + @"\.example</td>", html);
            }
        }

        [Fact]
        public void SiteIsDeletedWhileNoSiteIsChosen()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                string code = NewCode();
                CreateSite(browser, "Site " + code, code);
                // The new site's id is read from the table so that the delete page can be posted
                // with it.
                string siteId = Site.Sql("SELECT site_id FROM site WHERE site_name = 'Site " + code + "'");

                // Submitting -1 leaves no site chosen before the delete page is posted.
                browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup).Submit("btnOk", "ddlSite", "-1");
                browser.Get("/Platform/Site/DeleteSite.aspx").Submit("btnDelete", "ddlSite", siteId);
                Assert.True(browser.Has("Site " + code + " deleted."), browser.Html);
                // A row count of zero shows that the delete reached the database, not just the
                // message.
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM site WHERE site_id = " + siteId));
            }
        }

        [Fact]
        public void ClientTokenIsNotDeletedByAUserWhoMayOnlyViewIt()
        {
            using (Browser viewer = Users.SignInWithSite(Users.Limited, Users.LimitedPassword))
            {
                string code = NewCode();
                // The token is written directly into the database for the demo site, using the
                // fresh code both as the token and in the client name.
                string tokenId = Site.Sql("INSERT INTO client_token (site_id, client_name, token) SELECT site_id, 'Client " + code + "', '" + code +
                    "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING client_token_id");

                viewer.Get("/Platform/Site/ClientTokens.aspx");
                // The limited user posts back the delete link of the token's row; the count must
                // still be 1 afterwards.
                viewer.PostBack(Regex.Match(viewer.Html, "Client " + code + @".*?__doPostBack\((?:'|&#39;)([^'&]*delete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM client_token WHERE client_token_id = " + tokenId));
            }
        }

        [Fact]
        public void SiteDeletePageRefusesAUserWhoMayOnlyEditSites()
        {
            using (Browser editor = Users.SignInWithSite(Users.Limited, Users.LimitedPassword))
            {
                // At checks the address the request ended on after redirects, and the message
                // shows that address when it differs.
                Assert.True(editor.Get("/Platform/Site/DeleteSite.aspx").At("/UnauthorizedAccess.aspx"), editor.Url.ToString());
            }
        }

        [Fact]
        public void SiteConfigurationShowsTheAdminDatabase()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                browser.Get("/Platform/SiteConfiguration.aspx");
                // The database name read through Site.Sql must appear in the page's Database row.
                Assert.Contains("<th>Database</th><td>" + Site.Sql("SELECT current_database()") + "</td>", Regex.Replace(browser.Html, @"\s+", string.Empty));
            }
        }

        internal static void CreateSite(Browser browser, string name, string code)
        {
            StartNewSite(browser, code);
            // The site is saved with its name and code once StartNewSite has left the primary
            // alias pending.
            browser.Get("/Platform/Site/AddSite.aspx?sid=0").Submit("btnSaveSite", "txtSiteName", name, "txtCode", code);
        }

        internal static string NewCode()
        {
            // An "s" followed by ten hex characters of a new Guid, eleven characters in all, gives
            // each call its own code.
            return "s" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        private static void StartNewSite(Browser browser, string code)
        {
            browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup).Submit("btnOk", "ddlSite", "-1");
            // The test stops here if the chooser did not lead to AddSite.aspx.
            Assert.True(browser.At("/Platform/Site/AddSite.aspx"), browser.Url.ToString());
            // chkIsPrimary makes this alias the primary one, which the default page later links
            // to.
            browser.Get("/DialogHost.aspx?pconid=" + AddHttpAliasPopup).Submit("btnSave", "txtHttpAliasName", code + ".evlarix.localhost", "chkIsPrimary", "on");
        }
    }
}
