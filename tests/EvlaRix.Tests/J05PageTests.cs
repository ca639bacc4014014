/*
 * Drives the page admin screens through a Browser signed in as the admin with a site chosen.
 * AddPage saves a page through the Page.aspx form, then reads its id from the ddlParentPage
 * options by the page's name, and later steps post that id back as a field value. The add and
 * delete tests build names from a new GUID so that pages left by earlier runs cannot match.
 */
using System;
using System.Linq;
using Xunit;

namespace EvlaRix.Tests
{
    // J05: pages and page types of the chosen site (the seeded one).
    public class J05Pages
    {
        [Fact]
        public void PageAndItsPageTypeAreListed()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Eight hex characters of a new GUID make the name unique to this test, so
                // Has(name) cannot be satisfied by an older page.
                string name = "Page " + Guid.NewGuid().ToString("N").Substring(0, 8);
                string pageId = AddPage(browser, name, string.Empty);

                // Submit throws if the pconid=15 dialog has no btnSave, ddlPage or
                // ddlPageCategory.
                browser.Get("/DialogHost.aspx?pconid=15").Submit("btnSave", "ddlPage", pageId, "ddlPageCategory", "5");
                browser.Get("/Platform/PageType.aspx");
                Assert.True(browser.Has(name), browser.Html);
                Assert.True(browser.Has("Patient"), browser.Html);
            }
        }

        [Fact]
        public void DeletedPageIsGoneWithItsChildren()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string name = "Parent " + Guid.NewGuid().ToString("N").Substring(0, 8);
                string parentId = AddPage(browser, name, string.Empty);
                AddPage(browser, name + " child", parentId);

                // hdnPageId is a hidden input, so Fields() already carries it, and setting it to
                // the parent's id chooses which page btnDelete removes.
                browser.Get("/Platform/PageList.aspx").Submit("btnDelete", "hdnPageId", parentId);
                Assert.True(browser.Has("Page deleted successfully."), browser.Html);
                browser.Get("/Platform/Page.aspx");
                // Options gives (value, text) pairs, so o.Value here is the option text. The
                // child's name starts with the parent's name, so this one check covers both pages.
                Assert.DoesNotContain(browser.Options("ddlParentPage"), o => o.Value.StartsWith(name, StringComparison.Ordinal));
            }
        }

        [Fact]
        public void SeededPageOpensInTheEditorWithItsDesignerLink()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Site.Sql's result is spliced into the query string as the pid value.
                browser.Get("/Platform/Page.aspx?pid=" + Site.Sql("SELECT page_id FROM page WHERE page_name = 'VendorDetail'"));
                Assert.True(browser.Has("Edit - 'VendorDetail' page") && browser.Has("PageDesigner.aspx"), browser.Html);
            }
        }

        /// <summary>Adds a site page under the parent (empty: none) and returns its id, found in the parent page list.</summary>
        private static string AddPage(Browser browser, string name, string parentId)
        {
            // An empty parentId posts an empty ddlParentPage value, which means no parent.
            browser.Get("/Platform/Page.aspx").Submit("btnSave", "txtPageName", name, "txtTitle", name, "ddlParentPage", parentId);
            Assert.True(browser.Has("Page saved."), browser.Html);
            // The option whose text equals the name gives its value, the page id. First throws if
            // no option's trimmed text matches.
            return browser.Get("/Platform/Page.aspx").Options("ddlParentPage").First(o => o.Value == name).Key;
        }
    }
}
