/*
 * Drives the vanity URL and fixed URL admin dialogs in a signed-in browser and checks each result
 * both in the rendered pages and in the vanity_url, fixed_url and fixed_url_setting tables. The
 * vanity URL tests create, edit, disable and delete entries and check that a short URL can be
 * taken only once. The fixed URL test first seeds a page and a fixed URL in SQL, then finds the
 * fixed URL on the manager page, edits it and saves its settings. Run is added to URLs so each
 * run's rows can be told apart.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J26: fixed URLs (~/ModuleAdmin/FixedUrls/FixedUrlManager.aspx) and vanity URLs (~/ModuleAdmin/VanityUrls/VanityUrlList.aspx).
    public class J26UrlTests
    {
        private const int AddVanityUrl = 49;            // (int)EvlaRix.PopupControl.AddVanityUrl
        private const int FixedUrlControl = 135;        // (int)EvlaRix.PopupControl.FixedUrlControl
        private const int FixedUrlSettingControl = 136; // (int)EvlaRix.PopupControl.FixedUrlSettingControl

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsAVanityUrlSeesItListedEditsAndDeletesIt()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The short URL is posted without a leading slash, but the list and the table hold
                // it as '/sale-' + Run.
                admin.Get("/DialogHost.aspx?pconid=" + AddVanityUrl).Submit("btnSave", "txtShortUrl", "sale-" + Run, "txtRedirectUrl", "http://www.example.com/sale");
                admin.Get("/ModuleAdmin/VanityUrls/VanityUrlList.aspx");
                Assert.True(admin.Has("/sale-" + Run) && admin.Has("http://www.example.com/sale"), admin.Html);

                string id = Site.Sql("SELECT vanity_url_id FROM vanity_url WHERE short_url = '/sale-" + Run + "'");
                // Only the short URL is posted on edit; the assert below shows the redirect URL is
                // kept.
                admin.Get("/DialogHost.aspx?pconid=" + AddVanityUrl + "&vanid=" + id).Submit("btnSave", "txtShortUrl", "/sales-" + Run);
                admin.Get("/ModuleAdmin/VanityUrls/VanityUrlList.aspx");
                Assert.True(admin.Has("/sales-" + Run) && !admin.Has("/sale-" + Run + "<"), admin.Html);
                Assert.Equal("http://www.example.com/sale", Site.Sql("SELECT redirect_url FROM vanity_url WHERE vanity_url_id = " + id));

                // Posts back to the first __doPostBack target after the edited entry, the target
                // name running up to the first '&'.
                admin.PostBack(Regex.Match(admin.Html, "sales-" + Run + @"<.*?__doPostBack\(&#39;([^&]+)", RegexOptions.Singleline).Groups[1].Value);
                Assert.False(admin.Has("/sales-" + Run + "</span>"), admin.Html);
            }
        }

        [Fact]
        public void ADisabledVanityUrlStaysListedAsDisabledAndAShortUrlIsTakenOnce()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A null value for chkEnabled posts the box unticked.
                admin.Get("/DialogHost.aspx?pconid=" + AddVanityUrl).Submit("btnSave", "txtShortUrl", "/off-" + Run, "txtRedirectUrl", "/news", "chkEnabled", null);
                admin.Get("/ModuleAdmin/VanityUrls/VanityUrlList.aspx");
                // 'f' is PostgreSQL's text for a false boolean.
                Assert.Equal("f", Site.Sql("SELECT enabled FROM vanity_url WHERE short_url = '/off-" + Run + "'"));
                // Newlines are replaced so that '.' can cross lines. The first checkbox after the
                // entry must not carry 'checked'.
                Assert.Matches("off-" + Run + @"</span>.*?<input[^>]*type=""checkbox""(?![^>]*checked)", admin.Html.Replace("\n", " "));

                // The same short URL is posted without a slash and with another redirect, and it
                // is refused because it matches the stored '/off-' form.
                admin.Get("/DialogHost.aspx?pconid=" + AddVanityUrl).Submit("btnSave", "txtShortUrl", "off-" + Run, "txtRedirectUrl", "/other");
                Assert.True(admin.Has("already exists"), admin.Html);
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM vanity_url WHERE short_url = '/off-" + Run + "'"));
            }
        }

        [Fact]
        public void AdminFindsAFixedUrlEditsItAndSavesItsSettings()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Fixed URLs are made by the content pages of other areas: one of a web content item shown by a page of the site.
                string contentId = Site.Sql("SELECT 1000 + count(*) FROM fixed_url");
                // contentId is 1000 plus the table's row count. One statement with a CTE makes the
                // page and its fixed URL of content type 80.
                Site.Sql("WITH p AS (INSERT INTO page (site_id, page_name) SELECT site_id, 'Web page " + Run + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING site_id, page_id) " +
                    "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, page_id) SELECT site_id, 80, " + contentId + ", '/web-" + Run + "', page_id FROM p");
                string fixedUrlId = Site.Sql("SELECT fixed_url_id FROM fixed_url WHERE url = '/web-" + Run + "'");

                // The manager finds the fixed URL by content type and content id, and must link to
                // it by fuid.
                admin.Get("/ModuleAdmin/FixedUrls/FixedUrlManager.aspx").Submit("btnRetrieve", "ddlContentType", "80", "txtContentId", contentId);
                Assert.True(admin.Has("/web-" + Run) && admin.Has("Web page " + Run) && admin.Has("fuid=" + fixedUrlId), admin.Html);

                admin.Get("/DialogHost.aspx?pconid=" + FixedUrlControl + "&fuid=" + fixedUrlId).Submit("btnSave", "txtUrl", "/web-new-" + Run, "txtQueryString", "a=1");
                Assert.Equal("/web-new-" + Run + "|a=1", Site.Sql("SELECT url || '|' || query_string FROM fixed_url WHERE fixed_url_id = " + fixedUrlId));

                admin.Get("/DialogHost.aspx?pconid=" + FixedUrlSettingControl + "&fuid=" + fixedUrlId).Submit("btnSave", "chkBehindLogin", "on", "txtPassword", "secret");
                // Reopens the settings dialog so the ticked box is read from saved data, not from
                // the posted form.
                admin.Get("/DialogHost.aspx?pconid=" + FixedUrlSettingControl + "&fuid=" + fixedUrlId);
                Assert.Matches(@"chkBehindLogin""[^>]*checked", admin.Html);
                Assert.Equal("secret", Site.Sql("SELECT setting_value FROM fixed_url_setting WHERE fixed_url_id = " + fixedUrlId + " AND setting_key = 'Password'"));

                // Behind a lead, the category and product ids are required.
                admin.Submit("btnSave", "chkBehindLead", "on", "txtCategoryId", "x");
                // Posting 'x' as the category and no product id must show both errors.
                Assert.True(admin.Has("Please enter a valid category") && admin.Has("Please enter product id"), admin.Html);
            }
        }
    }
}
