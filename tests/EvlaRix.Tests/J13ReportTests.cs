/*
 * Tests the content metadata report's total, paging and type filter, and the spider tool's
 * sorting, refresh and spreadsheet download. Both tests seed rows directly with SQL. They compute
 * the expected values with their own queries rather than fixed numbers, so the checks hold
 * whatever rows earlier runs left behind. SignInWithSite also hands back the chosen site id for
 * those queries.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J13: the content metadata report and the spider tool.
    public class J13ReportTests
    {
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void ReportShowsItsFirstPageAndTheTotal()
        {
            using (Browser admin = SignInWithSite(out string siteId))
            {
                // Content metadata is written by the content pages of other areas: 12 rows of news for this run.
                Site.Sql("INSERT INTO content_metadata (site_id, content_type_id, content_id, title) SELECT " + siteId + ", 17, g + 1000 * (SELECT count(*) FROM content_metadata), 'News " + Run + " ' || g FROM generate_series(1, 12) g");
                // The seed just above offsets content_id by 1000 times the existing row count:
                // with 24 rows, the ids become 24001 to 24012. The expected total is read back
                // because the site may already hold other enabled rows.
                string total = Site.Sql("SELECT count(*) FROM content_metadata WHERE site_id = " + siteId + " AND enabled");

                admin.Get("/Platform/Report/ContentMetadataReport.aspx");
                Assert.Equal(total, Regex.Match(admin.Html, @"lblTotalRecords"">(\d+)<").Groups[1].Value);
                // With at least 12 rows, the first page shows 10 data rows, each matched as a tr
                // opening straight into a td. The next link must be offered.
                Assert.Equal(10, Regex.Matches(admin.Html, @"<tr>\s*<td>").Count);
                Assert.True(admin.Has("lbtnNext"), admin.Html);

                // Filtering by type 17, the seeded type, must show the count of that type alone.
                admin.PostBack("ddlContentType", "ddlContentType", "17");
                Assert.Equal(Site.Sql("SELECT count(*) FROM content_metadata WHERE site_id = " + siteId + " AND content_type_id = 17"),
                    Regex.Match(admin.Html, @"lblTotalRecords"">(\d+)<").Groups[1].Value);
            }
        }

        [Fact]
        public void SpiderSortsTheAddressesByPageViewsAndDownloadsThemAsASpreadsheet()
        {
            using (Browser admin = SignInWithSite(out string siteId))
            {
                // The cross join keeps only pairs where v <= ip, so address suffix n gets n views:
                // 1, 2 and 3, six rows in all.
                Site.Sql("INSERT INTO spider_page_view (ip_address, fixed_url, user_agent) SELECT '198.51.100.' || ip, '/page-" + Run + "', 'bot' FROM generate_series(1, 3) ip, generate_series(1, 3) v WHERE v <= ip");
                // The expected top row is worked out over the whole table, with ties broken by
                // address, to mirror the page's first row.
                const string ByViews = "SELECT ip_address FROM spider_page_view GROUP BY ip_address ORDER BY count(*) {0}, ip_address LIMIT 1";

                // The first click sorts by page views ascending, the next descending.
                admin.Get("/Platform/Tools/Spider.aspx").PostBack("countLink");
                // The first ipAddressLabel on the page is the top row of the grid.
                Assert.Equal(Site.Sql(string.Format(ByViews, "ASC")), Regex.Match(admin.Html, @"ipAddressLabel[^>]*>([^<]+)<").Groups[1].Value);
                admin.PostBack("countLink");
                Assert.Equal(Site.Sql(string.Format(ByViews, "DESC")), Regex.Match(admin.Html, @"ipAddressLabel[^>]*>([^<]+)<").Groups[1].Value);

                // Refresh keeps the order chosen.
                admin.Submit("refresh");
                // A refresh must keep the descending order chosen by the second click.
                Assert.Equal(Site.Sql(string.Format(ByViews, "DESC")), Regex.Match(admin.Html, @"ipAddressLabel[^>]*>([^<]+)<").Groups[1].Value);

                admin.Submit("downloadSpiderDetails");
                // "PK" is the zip signature, which an xlsx spreadsheet file starts with.
                Assert.StartsWith("PK", admin.Html);
            }
        }

        /// <summary>
        /// Picks the first site whose key is a positive integer and returns its id through siteId.
        /// </summary>
        private static Browser SignInWithSite(out string siteId)
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            browser.Get("/DialogHost.aspx?pconid=181");
            siteId = browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key;
            browser.Submit("btnOk", "ddlSite", siteId);
            return browser;
        }
    }
}
