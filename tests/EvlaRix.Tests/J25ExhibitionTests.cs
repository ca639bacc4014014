/*
 * Walks an exhibition through its admin dialogs: create it with a logo, article and dates, give it
 * a fixed URL, add a category, attach vendors, reorder them, add a special, then delete the whole
 * exhibition. After each step the tables are checked through Site.Sql. Dialogs open through
 * DialogHost with the class's popup ids, and the ids each step creates are read from the database
 * and passed in the next step's query string. Article seeds the article an exhibition needs, and
 * Logo is the byte array posted for every image upload.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J25: exhibitions (~/ModuleAdmin/Exhibition/): exhibitions, their categories, vendors with their specials, the vendors' sort order.
    public class J25ExhibitionTests
    {
        private const int ExhibitionCategory = 128;      // (int)EvlaRix.PopupControl.ExhibitionCategory
        private const int ExhibitionManagement = 129;    // (int)EvlaRix.PopupControl.ExhibitionManagement
        private const int ExhibitionVendor = 130;        // (int)EvlaRix.PopupControl.ExhibitionVendor
        private const int ExhibitionVendorSort = 131;    // (int)EvlaRix.PopupControl.ExhibitionVendorSort
        private const int ExhibitionVendorSpecial = 132; // (int)EvlaRix.PopupControl.ExhibitionVendorSpecial

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");
        /// <summary>
        /// GIF header bytes followed by text, posted as each .gif file upload.
        /// </summary>
        private static readonly byte[] Logo = Encoding.ASCII.GetBytes("GIF89a logo");

        [Fact]
        public void AdminMakesAnExhibitionWithACategoryAndAVendor()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string articleId = Article();
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionManagement).Upload("btnSave", "fuLogo", "expo.gif", Logo,
                    "txtName", "Expo " + Run, "txtTitle", "The expo", "txtArticleId", articleId, "txtStartDate", "03/01/2027", "txtEndDate", "03/05/2027");
                string exhibitionId = Site.Sql("SELECT exhibition_id FROM exhibition WHERE exhibition_name = 'Expo " + Run + "'");
                admin.Get("/ModuleAdmin/Exhibition/ExhibitionList.aspx");
                // The list must show the new exhibition, its end date and a link to its categories
                // by exid.
                Assert.True(admin.Has("Expo " + Run) && admin.Has("03/05/2027") && admin.Has("ExhibitionCategoryList.aspx?exid=" + exhibitionId), admin.Html);

                // The exhibition had no fixed URL: the one typed on its edit is saved, for the site's Exhibition page.
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionManagement + "&exid=" + exhibitionId).Submit("btnSave", "txtFixedUrl", "/expo-" + Run);
                // The join to page proves the saved URL is bound to the page named Exhibition.
                Assert.Equal("/expo-" + Run + "|Exhibition", Site.Sql("SELECT f.url || '|' || p.page_name FROM fixed_url f JOIN page p USING (page_id) WHERE f.content_type_id = 82 AND f.content_id = " + exhibitionId));

                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionCategory + "&exid=" + exhibitionId).Upload("btnSave", "fuLogo", "robots.gif", Logo, "txtName", "Robots " + Run, "txtSortOrder", "2");
                admin.Get("/ModuleAdmin/Exhibition/ExhibitionCategoryList.aspx?exid=" + exhibitionId);
                Assert.True(admin.Has("Categories - Expo " + Run) && admin.Has("Robots " + Run), admin.Html);
                // Looked up by both name and image file name, which confirms the logo's file name
                // was stored.
                string categoryId = Site.Sql("SELECT exhibition_category_id FROM exhibition_category WHERE category_name = 'Robots " + Run + "' AND image_name = 'robots.gif'");

                // Two vendors of the site (made on the vendors' pages) at the exhibition, in the category.
                Site.Sql("INSERT INTO vendor (site_id, vendor_name, internal_name) SELECT site_id, 'Acme ' || n || ' " + Run + "', 'acme' || n FROM site, generate_series(1, 2) n WHERE site_name = 'EvlaRix Demo'");
                // Adds each vendor through the vendor dialog with a booth, the article and the one
                // category ticked. The first checkbox of chklCategories carries the category id.
                foreach (string n in new[] { "1", "2" })
                {
                    string vendorId = Site.Sql("SELECT vendor_id FROM vendor WHERE vendor_name = 'Acme " + n + " " + Run + "'");
                    admin.Get("/DialogHost.aspx?pconid=" + ExhibitionVendor + "&exid=" + exhibitionId).Upload("btnSave", "fuLogo", "acme.gif", Logo,
                        "clVendors$txtContentId", vendorId, "clArticle$txtContentId", articleId, "txtBoothNumber", "B" + n, "txtDescription", "Robots", "chklCategories$0", categoryId);
                }

                admin.Get("/ModuleAdmin/Exhibition/ExhibitionVendorList.aspx?exid=" + exhibitionId);
                Assert.True(admin.Has("Acme 1 " + Run + " (acme1)") && admin.Has("Acme 2 " + Run), admin.Html);

                // The category's vendor link ids in their current sort order, joined with '|' and
                // split here into two entries.
                string[] places = Site.Sql("SELECT string_agg(exhibition_category_to_exhibition_vendor_id::text, '|' ORDER BY sort_order) FROM exhibition_category_to_exhibition_vendor WHERE exhibition_category_id = " + categoryId).Split('|');
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionVendorSort + "&excatid=" + categoryId);
                Assert.True(admin.Has("Acme 1 " + Run) && admin.Has("Acme 2 " + Run), admin.Html);
                // Posts the two ids in reverse order, so the link that was second must now have
                // sort_order 1.
                admin.Submit("btnSave", "hdnVendorSortOrder", places[1] + "|" + places[0]);
                Assert.Equal("1", Site.Sql("SELECT sort_order FROM exhibition_category_to_exhibition_vendor WHERE exhibition_category_to_exhibition_vendor_id = " + places[1]));

                // The exhibition vendor behind the link that was first before the swap.
                string exhibitionVendorId = Site.Sql("SELECT exhibition_vendor_id FROM exhibition_category_to_exhibition_vendor WHERE exhibition_category_to_exhibition_vendor_id = " + places[0]);
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionVendor + "&exid=" + exhibitionId + "&exvid=" + exhibitionVendorId).Submit("btnSave", "txtFixedUrl", "/booth-" + Run);
                Assert.Equal("/booth-" + Run + "|0", Site.Sql("SELECT url || '|' || (SELECT count(*) FROM vendor WHERE vendor_id = f.content_id) FROM fixed_url f " +
                    "WHERE content_type_id = 6 AND content_id = " + exhibitionVendorId)); // under the vendor type, beside the vendors' own: no vendor has its id
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionVendorSpecial + "&exvid=" + exhibitionVendorId).Submit("btnSave", "txtTitle", "Half price " + Run, "txtDescription", "Two for one");
                admin.Get("/ModuleAdmin/Exhibition/ExhibitionVendorSpecialList.aspx?exvid=" + exhibitionVendorId);
                Assert.True(admin.Has("Half price " + Run) && admin.Has("Specials - Acme"), admin.Html);

                // Deleting the exhibition takes its categories, vendors and specials.
                admin.Get("/ModuleAdmin/Exhibition/ExhibitionList.aspx");
                // Finds the delete control after the exhibition's name, taking the __doPostBack
                // target up to the first '&' of its escaped quote, and posts back to it.
                admin.PostBack(Regex.Match(admin.Html, "Expo " + Run + @"<.*?__doPostBack\(&#39;([^&]*lbtnDelete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.False(admin.Has("Expo " + Run + "<"), admin.Html);
                // Both counts must be zero: the exhibition's categories and this vendor's specials
                // are gone.
                Assert.Equal("0|0", Site.Sql("SELECT (SELECT count(*) FROM exhibition_category WHERE exhibition_id = " + exhibitionId + ") || '|' || (SELECT count(*) FROM exhibition_vendor_special WHERE exhibition_vendor_id = " + exhibitionVendorId + ")"));
            }
        }

        [Fact]
        public void AnExhibitionNeedsAnArticleOfTheSiteAndDatesInOrder()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string articleId = Article();
                // The end date falls before the start date, so the page must refuse the save.
                admin.Get("/DialogHost.aspx?pconid=" + ExhibitionManagement).Upload("btnSave", "fuLogo", "expo.gif", Logo,
                    "txtName", "Late " + Run, "txtTitle", "Late", "txtArticleId", articleId, "txtStartDate", "03/05/2027", "txtEndDate", "03/01/2027");
                Assert.True(admin.Has("End Date should be greater than the Start Date."), admin.Html);

                // Posts the same dialog again with a date in another form and an unknown article
                // id. Both errors must show together, and no exhibition is saved after either
                // post.
                admin.Upload("btnSave", "fuLogo", "expo.gif", Logo, "txtStartDate", "2027-03-01", "txtArticleId", "999999");
                Assert.True(admin.Has("Please enter existing article.") && admin.Has("Please enter valid Start Date."), admin.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM exhibition WHERE exhibition_name = 'Late " + Run + "'"));
            }
        }

        [Fact]
        public void ExhibitionWithAFixedUrlIsNotSavedWhileTheSiteHasNoExhibitionPage()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string articleId = Article();
                // Renames the site's Exhibition page so the save finds none. The finally block
                // restores the name even if the upload throws.
                Site.Sql("UPDATE page SET page_name = 'Exhibition " + Run + "' WHERE page_name = 'Exhibition'");
                try
                {
                    admin.Get("/DialogHost.aspx?pconid=" + ExhibitionManagement).Upload("btnSave", "fuLogo", "expo.gif", Logo, "txtName", "Unpaged " + Run,
                        "txtTitle", "Unpaged", "txtArticleId", articleId, "txtStartDate", "04/01/2027", "txtEndDate", "04/02/2027", "txtFixedUrl", "/unpaged-" + Run);
                }
                finally
                {
                    Site.Sql("UPDATE page SET page_name = 'Exhibition' WHERE page_name = 'Exhibition " + Run + "'");
                }

                // Checks the response captured before the page name was restored.
                Assert.True(admin.Has("Exhibition page is not added to the site."), admin.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM exhibition WHERE exhibition_name = 'Unpaged " + Run + "'"));
            }
        }

        /// <summary>An article of the seeded site, as the articles' pages make it.</summary>
        private static string Article()
        {
            // NOT EXISTS makes a second call in the same run reuse the article type instead of
            // adding another.
            Site.Sql("INSERT INTO article_type (site_id, article_type) SELECT site_id, 'Show " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' AND NOT EXISTS (SELECT 1 FROM article_type WHERE article_type = 'Show " + Run + "')");
            // Each call adds a new article and returns its id through RETURNING.
            return Site.Sql("INSERT INTO article (site_id, article_type_id, article_title) SELECT site_id, article_type_id, 'Show report " + Run + "' FROM article_type WHERE article_type = 'Show " + Run + "' RETURNING article_id");
        }
    }
}
