/*
 * Tests the product admin: ProductList and AddEditProduct with their tab postbacks and DialogHost
 * dialogs, the archived tab, the multimedia and model-action dialogs, and AjaxService JSON
 * methods. NewProduct fills the details and attaches a category, and NewProductWithManufacturer
 * then adds the vendor as manufacturer. Most tests start from one of these two and then post
 * btnSaveProduct. TestProduct instead inserts a bare product row by SQL for tests that need a
 * saved product's id. Checks read the returned HTML and, through Site.Sql, the rows the pages
 * wrote.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J19: products: the list and its archived tab, add/edit product with its tabs and dialogs.
    public class J19Products
    {
        private const int AddVendorPopup = 50;            // (int)EvlaRix.PopupControl.AddVendorToProduct
        private const int ProductSpecificationPopup = 162; // ProductSpecification
        private const int MultimediaPopup = 36;            // AddMultimediaItem
        private const int LeadTypePopup = 32;              // AddLeadType
        private const int ModelSpecificationPopup = 149;   // ModelSpecification
        /// <summary>
        /// Path prefix of the ASMX service; each method is posted as JSON to Ajax plus the method
        /// name.
        /// </summary>
        private const string Ajax = "/Services/AjaxService.asmx/";

        [Fact]
        public void ProductWithAVendorAndASpecificationIsListedAndOpensAgain()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                NewProductWithManufacturer(browser, "Test Zoom Lens", "TZL-85");
                // The specification is added while the product is still unsaved; specid=0 asks the
                // dialog for a new one.
                browser.PostBack("lbtnProductSpecification")
                    .InDialog("/DialogHost.aspx?pconid=" + ProductSpecificationPopup + "&specid=0", "btnSave", "ddlSpecificationType", "940001", "txtSpecification", "85 mm");
                browser.Submit("btnSaveProduct");
                Assert.True(browser.Has("Product information saved successfully."), browser.Html);

                browser.Get("/ModuleAdmin/Product/ProductList.aspx?schpname=Test+Zoom+Lens&scatid=940001");
                Assert.True(browser.Has("TZL-85") && browser.Has("Test Optics Maker"), browser.Html);
                // [1-9] after prid= skips any prid=0 link, so only a saved product's edit link
                // matches. The href is HTML-encoded, hence the decode on the next line.
                string edit = Regex.Match(browser.Html, @"href=""([^""]*AddEditProduct\.aspx\?prid=[1-9][^""]*)""").Groups[1].Value;
                browser.Get(System.Net.WebUtility.HtmlDecode(edit));
                Assert.Contains("value=\"Test Zoom Lens\"", browser.Html);
                Assert.True(browser.PostBack("lbtnVendorDetails").Has("Test Optics Maker"), browser.Html);
                Assert.True(browser.PostBack("lbtnProductSpecification").Has("85 mm") && browser.Has("Test Focal Length"), browser.Html);
            }
        }

        [Fact]
        public void ProductWithoutAManufacturerIsNotSaved()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                NewProduct(browser, "Test Seller Only Lens", "TSL-1");

                // A mistyped vendor id is refused, and not announced as associated.
                browser.PostBack("lbtnVendorDetails")
                    .InDialog("/DialogHost.aspx?pconid=" + AddVendorPopup + "&prid=0", "btnSave", "txtVendorName", "999999", "chklManufacSeller$0", "Manufacturer");
                Assert.True(browser.DialogHtml.Contains("Vendor does not exist for this site."), browser.DialogHtml);
                Assert.False(Regex.IsMatch(browser.Html, @"999999(&#39;|'|\\u0027)? associated"), browser.Html);

                // This vendor is added without the manufacturer box, so the product gets a seller
                // but no manufacturer.
                browser
                    .InDialog("/DialogHost.aspx?pconid=" + AddVendorPopup + "&prid=0", "btnSave", "txtVendorName", "940002");
                browser.Submit("btnSaveProduct");

                Assert.True(browser.Has("Please add a manufacturer for this product."), browser.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM product WHERE product_name = 'Test Seller Only Lens'"));
            }
        }

        [Fact]
        public void ArchivedTabFindsAnArchivedProductAndMarksItToBeRestored()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // pltab=1 opens the archived tab, which lists nothing until a search is run.
                Assert.True(browser.Get("/ModuleAdmin/Product/ProductList.aspx?pltab=1").Has("Please Enter Search Criteria"), browser.Html);
                browser.Submit("btnfilter", "txtArchivedProductName", "archived test", "txtCategoryId", "940001");
                Assert.True(browser.Has("ATL-1") && browser.Has("Test Optics Maker"), browser.Html);

                // chkRestoreHidden is posted along with the restore so both flags are set.
                browser.Submit("btnProductRestore", "chkRestoreHidden", "on");
                // is_restore AND restore_hidden gives one boolean, which comes back as "t" only
                // when both are true.
                Assert.Equal("t", Site.Sql("SELECT is_restore AND restore_hidden FROM archived_product WHERE product_id = 940001"));
                Assert.True(browser.Has("Click to cancel the restoring process"), browser.Html);
            }
        }

        [Fact]
        public void MultimediaItemsTakeEachOthersPlaceThroughAjaxService()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The product is made by SQL so the dialog gets a real prid.
                string dialog = "/DialogHost.aspx?pconid=" + MultimediaPopup + "&prid=" + TestProduct("Test Media Lens");
                // The same dialog is submitted twice, adding front.jpg and then back.jpg.
                browser.Get(dialog).Submit("btnSave", "txtName", "front.jpg").Submit("btnSave", "txtName", "back.jpg");
                Assert.Contains("UpdateMultimediaItemSort", browser.Html);
                // Each item's row carries its id in a row_<id> class, and the first two rows are
                // the ones swapped.
                MatchCollection rows = Regex.Matches(browser.Html, @"class=""row_(\d+)""");

                browser.PostJson(Ajax + "UpdateMultimediaItemSort", "{\"currentItemId\":" + rows[0].Groups[1].Value + ",\"swapItemId\":" + rows[1].Groups[1].Value + "}");
                browser.Get(dialog);
                // After the swap and a reload, back.jpg must come before front.jpg, the reverse of
                // the order they were added in.
                Assert.True(browser.Html.IndexOf("back.jpg", StringComparison.Ordinal) < browser.Html.IndexOf("front.jpg", StringComparison.Ordinal), browser.Html);
            }
        }

        [Fact]
        public void AModelsActionsAreSetFromItsActionsLinkAndShownAgain()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                foreach (string title in new[] { "Test Model Quote", "Test Model Brochure" })
                {
                    // The action name is the title without spaces, so "Test Model Quote" gives
                    // "TestModelQuote".
                    browser.Get("/DialogHost.aspx?pconid=" + LeadTypePopup + "&acttype=1").Submit("btnSave", "txtActionName", title.Replace(" ", string.Empty), "txtActionTypeTitle", title);
                }

                string productId = TestProduct("Test Model Lens");
                string modelId = Site.Sql("INSERT INTO model (product_id, model_name) VALUES (" + productId + ", 'TML-50') RETURNING model_id");
                // Opens the saved product with its model detail tab, where the model's actions
                // link is rendered.
                browser.Get("/ModuleAdmin/Product/AddEditProduct.aspx?prid=" + productId + "&ctid=1&cid=" + productId).PostBack("lbtnModelDetail");
                // The link is matched on its HTML-encoded query (&amp;) and decoded before use.
                string actions = System.Net.WebUtility.HtmlDecode(Regex.Match(browser.Html, @"href=""([^""]*pconid=2&amp;ctid=300&amp;cid=" + modelId + ")").Groups[1].Value);

                // OK closes the model's specifications (it has no OnOk of its own), without the add row's validators.
                Assert.False(browser.Get("/DialogHost.aspx?pconid=" + ModelSpecificationPopup + "&prid=" + productId + "&colIndx=0").Submit("btnOk").At("/DialogHost.aspx"), browser.Html);

                // Only the quote's row is ticked: the other rows' Default groups post nothing.
                browser.Get(actions).PostBack("chkSpecify", "chkSpecify", "on");
                string quote = Site.Sql("SELECT action_id FROM action WHERE title = 'Test Model Quote'");
                // Captures the naming-container prefix, ending in $, of the row whose hidden
                // action id is the quote's. The row's chkEnabled, DefaultAction and txtOrder
                // fields share that prefix; for a field named "x$hdnActionId", the prefix is "x$".
                string row = Regex.Match(browser.Html, @"name=""([^""]*\$)hdnActionId""[^>]*value=""" + quote + @"""").Groups[1].Value;
                browser.Submit("btnSave", row + "chkEnabled", "on", row + "DefaultAction", "rdbDefault", row + "txtOrder", "3");
                // || turns the booleans into text, which PostgreSQL writes as true or false. The
                // row must therefore read enabled, default and sort order 3.
                Assert.Equal("true|true|3", Site.Sql("SELECT enabled || '|' || default_action || '|' || sort_order FROM action_content WHERE content_type_id = 300 AND " +
                    "content_id = " + modelId + " AND action_id = " + quote));
                // Reopening the actions page shows chkSpecify ticked again.
                Assert.Contains("checked", Regex.Match(browser.Get(actions).Html, @"<input[^>]*chkSpecify[^>]*>").Value);
            }
        }

        [Fact]
        public void TheCategoriesTabsPickerOffersLeafCategoriesOnly()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The site id is read by SQL and spliced into the JSON, and categoryType "Leaf"
                // asks for leaf categories.
                string found = browser.PostJson(Ajax + "GetCategories", "{\"siteId\":" + Site.Sql("SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo'") +
                    ",\"categoryType\":\"Leaf\",\"pageIndex\":1,\"pageSize\":100,\"productType\":\"Unique\",\"enabled\":null,\"vendorId\":null}");
                // Both names come from existing site data: the leaf category must be offered and
                // the other one must not.
                Assert.Contains("Product test lenses", found);
                Assert.DoesNotContain("Sub-home test category", found);
            }
        }

        [Fact]
        public void ProductCompressionSaysSoWhenTheProductIdIsNoProduct()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                browser.Get("/ModuleAdmin/Product/ProductCompression.aspx").Submit("btnAddProduct", "textProductId", "999999");
                Assert.True(browser.Has("Please enter an existing product id."), browser.Html);
            }
        }

        /// <summary>A product of the seeded site, made in the database for the tests of a saved product's dialogs; its id.</summary>
        private static string TestProduct(string name)
        {
            // The name is spliced between SQL quotes, so callers must pass names without a quote.
            // RETURNING makes the new id the query's result.
            return Site.Sql("INSERT INTO product (site_id, product_name) SELECT site_id, '" + name + "' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING product_id");
        }

        [Fact]
        public void ProductIsNotSavedWhileItsOpenTabIsInvalid()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // With its manufacturer the product is valid; the details tab is not (a business value is a whole number).
                NewProductWithManufacturer(browser, "Test Half Value Lens", "THV-50");
                // The details tab is opened by postback, and 2.5 is posted in its business value
                // box along with the save.
                browser.PostBack("lbtnProductDetails").Submit("btnSaveProduct", "txtBusinessValue", "2.5");
                Assert.True(browser.Has("Enter a whole number.") && !browser.Has("Product information saved successfully."), browser.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM product WHERE product_name = 'Test Half Value Lens'"));
            }
        }

        [Fact]
        public void TheLocationsTabAddsNoLocationForTheStateOption()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                NewProductWithManufacturer(browser, "Test State Lens", "TST-1");
                // Counts the DeleteLocation links first, so the later check compares against
                // whatever rows the tab starts with.
                int rows = Regex.Matches(browser.PostBack("lbtnLocations").Html, "DeleteLocation").Count;
                browser.Submit("btnAddLocation", "locationType", "rdbState");
                Assert.True(browser.Has("Please select a region or a country."), browser.Html);
                Assert.Equal(rows, Regex.Matches(browser.Html, "DeleteLocation").Count);
            }
        }

        [Fact]
        public void ANewProductSavedWithoutOpeningItsLocationsTabIsInTheDefaultRegion()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                NewProductWithManufacturer(browser, "Test Region Lens", "TRL-1");
                browser.Submit("btnSaveProduct");
                Assert.True(browser.Has("Product information saved successfully."), browser.Html);
                // Joins the location rows to the product by name and to regions, counting only
                // default regions; exactly one must exist.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM content_location l JOIN product p ON p.product_id = l.content_id JOIN region r ON r.region_id = l.location_id " +
                    "WHERE p.product_name = 'Test Region Lens' AND l.content_type_id = 1 AND l.location_type_id = 1 AND r.is_default"));
            }
        }

        /// <summary>Opens Add Product from the list, fills the details tab and gives the product the test category.</summary>
        private static void NewProduct(Browser browser, string name, string catalogNumber)
        {
            browser.Get("/ModuleAdmin/Product/ProductList.aspx").Submit("btnAddProduct");
            // The name and catalog number are posted with the postback that switches to the
            // categories tab.
            browser.PostBack("lbtnCategoryDetails", "txtProductName", name, "txtCatalogNumber", catalogNumber);
            browser.Submit("btnAssociateCategory", "txtCategoryId", "940001");
        }

        /// <summary>A new product as NewProduct makes it, with the test vendor as its manufacturer.</summary>
        private static void NewProductWithManufacturer(Browser browser, string name, string catalogNumber)
        {
            NewProduct(browser, name, catalogNumber);
            // Posting chklManufacSeller$0 with the value Manufacturer makes this vendor the
            // product's manufacturer.
            browser.PostBack("lbtnVendorDetails")
                .InDialog("/DialogHost.aspx?pconid=" + AddVendorPopup + "&prid=0", "btnSave", "txtVendorName", "940001", "chklManufacSeller$0", "Manufacturer");
        }
    }
}
