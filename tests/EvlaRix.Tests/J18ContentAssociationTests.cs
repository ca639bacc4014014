/*
 * Exercises content associations and the dialogs around them. An article is associated with a
 * fixture category on the management page, with featured settings. Editing changes its sort order
 * and checkboxes. A second identical association is refused until the first is deleted. The
 * setting dialog's section list must keep a real section. The metadata dialog keeps its values and
 * refuses keywords with markup. A product's lead action locations, edited in a dialog, are saved
 * with the product and shown again when it is reopened.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J18: content-to-content associations, their settings, and content metadata.
    public class J18ContentAssociations
    {
        /// <summary>
        /// pconid values of the dialogs opened through DialogHost.
        /// </summary>
        private const int ContentMetadataPopup = 100;
        private const int ContentToContentSettingPopup = 104;
        /// <summary>
        /// The association editor. Without a ccid it adds an association; with one it edits that
        /// association.
        /// </summary>
        private const string Management = "/ModuleAdmin/Content/ContentToContentManagement.aspx";
        private const string Category = "5"; // ContentType.Category
        private const string TestCategory = "920001"; // data.sql
        private const int AddLeadTypePopup = 32;
        private const int AddVendorPopup = 50;
        private const int LeadActionLocationPopup = 99; // (int)EvlaRix.PopupControl.ContentLeadActionLocation

        [Fact]
        public void ArticleIsAssociatedWithACategoryOnceAndTheAssociationChangedAndDeleted()
        {
            using (Browser browser = Content.Admin())
            {
                string title = Content.Unique("Associated article");
                string articleId = Content.AddArticle(browser, Content.AddArticleType(browser, Content.Unique("Associated")), title);
                // The same field set is reused for every save of this association. Its first
                // featured checkbox is posted with the value "Home".
                string[] pair = { "txtContentId", articleId, "txtAssociatedContentId", TestCategory, "sortOrderInput", "2", "chklFeaturedSettings$0", "Home" };

                // The associated type is chosen by postback before saving. Save-and-add-settings
                // then lands on the association list.
                browser.Get(Management).PostBack("ddlAssociatedContentType", "ddlAssociatedContentType", Category).Submit("btnSaveAndAddSettings", pair);
                Assert.True(browser.At("/ContentToContentList.aspx"), browser.Html);
                Assert.True(browser.Has(title) && browser.Has("Association test category"), browser.Html);

                // Takes the first edit link on the list as the new association's id.
                string id = Regex.Match(browser.Html, @"ContentToContentManagement\.aspx\?ccid=(\d+)").Groups[1].Value;
                browser.Get(Management + "?ccid=" + id);
                Assert.Matches(@"chklFeaturedSettings\$0""[^>]*checked", browser.Html);
                // Null for the first checkbox and a value for the third change which featured
                // settings are checked, as the asserts after the reload confirm.
                browser.Submit("btnSave", "sortOrderInput", "7", "chklFeaturedSettings$0", null, "chklFeaturedSettings$2", "Details");
                browser.Get(Management + "?ccid=" + id);
                // The sort order is read from the value attribute of the sortOrderInput element
                // only.
                Assert.Matches(@"value=""7""", Regex.Match(browser.Html, @"<input[^>]*sortOrderInput[^>]*>").Value);
                Assert.DoesNotMatch(@"chklFeaturedSettings\$0""[^>]*checked", browser.Html);
                Assert.Matches(@"chklFeaturedSettings\$2""[^>]*checked", browser.Html);

                // Posting the same pair again must be refused as a duplicate.
                browser.Get(Management).PostBack("ddlAssociatedContentType", "ddlAssociatedContentType", Category).Submit("btnSave", pair);
                Assert.True(browser.Has("These contents are already associated."), browser.Html);

                // Deleting through the list with ccid frees the pair, so the same save no longer
                // reports a duplicate.
                browser.Get("/ModuleAdmin/Content/ContentToContentList.aspx?ccid=" + id).PostBack("lbtnDelete");
                Assert.False(browser.Has(title), browser.Html);
                browser.Get(Management).PostBack("ddlAssociatedContentType", "ddlAssociatedContentType", Category).Submit("btnSave", pair);
                Assert.False(browser.Has("These contents are already associated."), browser.Html);
            }
        }

        [Fact]
        public void SectionOfAnAssociationIsNeededAndKept()
        {
            using (Browser browser = Content.Admin())
            {
                string dialog = "/DialogHost.aspx?pconid=" + ContentToContentSettingPopup + "&ccid=920001&ctid=47&actid=50";
                browser.Get(dialog);
                // The section list must offer exactly these three entries, in this order.
                Assert.Equal(new[] { "None", "Introduction", "[Section2]" }, browser.Options("ddlArticleSection").Select(o => o.Value).ToArray());

                // Saving "None" leaves the dialog open, as its buttons are still on the page. The
                // reloaded dialog still reads None.
                browser.Submit("btnSave", "ddlArticleSection", "None");
                Assert.True(browser.Has("dialogButtons"), browser.Html);
                Assert.Equal("None", Selected(browser.Get(dialog)));

                // The second option's key is posted, and the reloaded dialog must show
                // Introduction selected.
                string introduction = browser.Options("ddlArticleSection")[1].Key;
                browser.Submit("btnSave", "ddlArticleSection", introduction);
                Assert.Equal("Introduction", Selected(browser.Get(dialog)));
            }
        }

        [Fact]
        public void MetadataOfAnArticleIsKeptAndKeywordsWithMarkupRefused()
        {
            using (Browser browser = Content.Admin())
            {
                // The metadata dialog for fixture content 920001.
                string dialog = "/DialogHost.aspx?pconid=" + ContentMetadataPopup + "&ctid=16&cid=920001"; // ContentType.Article
                string title = Content.Unique("Meta title");
                browser.Get(dialog).Submit("btnSave", "txtTitle", title, "txtKeywords", "alpha, beta", "txtDescription", "About the article");
                browser.Get(dialog);
                Assert.True(browser.Has(title) && browser.Has("alpha, beta") && browser.Has("About the article"), browser.Html);

                // A keyword containing ">" is refused. The dialog stays open and the stored
                // keywords keep their earlier value.
                browser.Submit("btnSave", "txtKeywords", "alpha > beta");
                Assert.True(browser.Has("dialogButtons"), browser.Html);
                Assert.True(browser.Get(dialog).Has("alpha, beta"), browser.Html);
            }
        }

        [Fact]
        public void ActionLocationsOfAProductAreSavedWithItAndShownAgain()
        {
            using (Browser browser = Content.Admin())
            {
                string title = Content.Unique("Locations lead");
                // The lead type's action name is the title with its spaces removed.
                browser.Get("/DialogHost.aspx?pconid=" + AddLeadTypePopup + "&acttype=1").Submit("btnSave", "txtActionName", title.Replace(" ", string.Empty), "txtActionTypeTitle", title);
                // Starts a new product. The category and vendor sections are opened by postbacks,
                // and the vendor is added through its dialog.
                browser.Get("/ModuleAdmin/Product/ProductList.aspx").Submit("btnAddProduct");
                browser.PostBack("lbtnCategoryDetails", "txtProductName", title, "txtCatalogNumber", title).Submit("btnAssociateCategory", "txtCategoryId", "940001");
                browser.PostBack("lbtnVendorDetails")
                    .InDialog("/DialogHost.aspx?pconid=" + AddVendorPopup + "&prid=0", "btnSave", "txtVendorName", "940001", "chklManufacSeller$0", "Manufacturer");

                // Finds the location dialog's link in the lead type's row, lazily after the
                // escaped title. The href is HTML-decoded before use so that &amp; becomes &.
                string dialog = Regex.Match(browser.PostBack("leadActionLocationsLink").Html,
                    Regex.Escape(title) + @".*?href=""[^""]*(DialogHost\.aspx\?pconid=" + LeadActionLocationPopup + @"[^""]*)""", RegexOptions.Singleline).Groups[1].Value;
                // Adds two countries, deletes the first listed location and saves. The product
                // form must then show United Kingdom next to the lead type.
                browser.InDialog("/" + System.Net.WebUtility.HtmlDecode(dialog), steps => steps
                    .Submit("btnAddLocation", "locationType", "rdbCountry", "ddlCountry", "2")
                    .Submit("btnAddLocation", "locationType", "rdbCountry", "ddlCountry", "3")
                    .PostBack("lbtnDelete")
                    .Submit("btnSave"));
                Assert.Matches(Regex.Escape(title) + @"</td>\s*<td>\s*<span[^>]*>United Kingdom</span>", browser.Html);

                // The locations are stored only with the product. The product is then reopened by
                // its id from the database, and the same location must be shown.
                browser.Submit("btnSaveProduct");
                Assert.True(browser.Has("Product information saved successfully."), browser.Html);
                string productId = Site.Sql("SELECT product_id FROM product WHERE product_name = '" + title + "'");
                browser.Get("/ModuleAdmin/Product/AddEditProduct.aspx?prid=" + productId).PostBack("leadActionLocationsLink");
                Assert.Matches(Regex.Escape(title) + @"</td>\s*<td>\s*<span[^>]*>United Kingdom</span>", browser.Html);
            }
        }

        private static string Selected(Browser browser)
        {
            // Returns the text of the first option marked selected anywhere on the page. With none
            // marked, it returns the first option of ddlArticleSection, which a list shows when
            // nothing is selected.
            Match selected = Regex.Match(browser.Html, @"<option[^>]*selected[^>]*>([^<]*)<");
            return selected.Success ? selected.Groups[1].Value : browser.Options("ddlArticleSection")[0].Value;
        }
    }
}
