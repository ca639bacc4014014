using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J19: products: the list and its archived tab, add/edit product with its tabs and dialogs.
    public class J19Products
    {
        private const int AddVendorPopup = 50;            // (int)EvlaRix.PopupControl.AddVendorToProduct
        private const int ProductSpecificationPopup = 162; // ProductSpecification

        [Fact]
        public void ProductWithAVendorAndASpecificationIsListedAndOpensAgain()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                NewProduct(browser, "Test Zoom Lens", "TZL-85");
                browser.PostBack("lbtnVendorDetails")
                    .InDialog("/DialogHost.aspx?pconid=" + AddVendorPopup + "&prid=0", "btnSave", "txtVendorName", "940001", "chklManufacSeller$0", "Manufacturer");
                browser.PostBack("lbtnProductSpecification")
                    .InDialog("/DialogHost.aspx?pconid=" + ProductSpecificationPopup + "&specid=0", "btnSave", "ddlSpecificationType", "940001", "txtSpecification", "85 mm");
                browser.Submit("btnSaveProduct");
                Assert.True(browser.Has("Product information saved successfully."), browser.Html);

                browser.Get("/ModuleAdmin/Product/ProductList.aspx?schpname=Test+Zoom+Lens&scatid=940001");
                Assert.True(browser.Has("TZL-85") && browser.Has("Test Optics Maker"), browser.Html);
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
                browser.PostBack("lbtnVendorDetails")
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
                Assert.True(browser.Get("/ModuleAdmin/Product/ProductList.aspx?pltab=1").Has("Please Enter Search Criteria"), browser.Html);
                browser.Submit("btnfilter", "txtArchivedProductName", "archived test", "txtCategoryId", "940001");
                Assert.True(browser.Has("ATL-1") && browser.Has("Test Optics Maker"), browser.Html);

                browser.Submit("btnProductRestore", "chkRestoreHidden", "on");
                Assert.Equal("t", Site.Sql("SELECT is_restore AND restore_hidden FROM archived_product WHERE product_id = 940001"));
                Assert.True(browser.Has("Click to cancel the restoring process"), browser.Html);
            }
        }

        /// <summary>Opens Add Product from the list, fills the details tab and gives the product the test category.</summary>
        private static void NewProduct(Browser browser, string name, string catalogNumber)
        {
            browser.Get("/ModuleAdmin/Product/ProductList.aspx").Submit("btnAddProduct");
            browser.PostBack("lbtnCategoryDetails", "txtProductName", name, "txtCatalogNumber", catalogNumber);
            browser.Submit("btnAssociateCategory", "txtCategoryId", "940001");
        }
    }
}
