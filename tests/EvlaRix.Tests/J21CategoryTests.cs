/*
 * Category admin tests that build their categories through the pages. AddCategory opens Add
 * Category under a parent, optionally switches the type by postback, saves, and reads the new id
 * from the resulting URL through CategoryIdOf. SignInToSite picks a site the same way
 * Content.Admin does, and InfoUrl builds the CategoryInfo address whose tabs the tests open by
 * postback. Each test then drives dialogs, grid controls or AjaxService JSON, and checks the
 * rendered lists or the database through Site.Sql.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J21: categories and their tabs, specification types, sort order, clone, sub-category associations.
    public class J21Categories
    {
        private const int SpecificationTypePopup = 184;    // (int)EvlaRix.PopupControl.SpecificationType
        private const int AddSpecificationTypePopup = 46;  // AddSpecificationType
        private const int SortOrderPopup = 87;             // CategoryToCategorySortOrder
        private const int SelectSitePopup = 181;           // SelectSite
        private const int LeadTypePopup = 32;              // AddLeadType

        [Fact]
        public void CategoryWithAChildThatHasASpecificationTypeIsListedAndOpensAgain()
        {
            using (Browser browser = SignInToSite())
            {
                // Parent 0 makes a department, and a null type keeps the form's default type.
                int department = AddCategory(browser, 0, "Optics", null);
                int child = AddCategory(browser, department, "Lenses", "Facet");
                string specificationType = AddSpecificationType(browser, "Focal Length");
                Assert.True(browser.Get("/ModuleAdmin/Category/SpecificationTypeList.aspx").Has("Focal Length"), browser.Html);

                // On the child's specification tab, colIndx=-1 opens the dialog for a new row. The
                // type is added with sort order 2, and the tab is then saved.
                browser.Get(InfoUrl(child, department)).PostBack("lbtnSpecification")
                    .InDialog("/DialogHost.aspx?pconid=" + AddSpecificationTypePopup + "&colIndx=-1", "btnSave", "ddlSpecType", specificationType, "txtSortOrder", "2")
                    .Submit("btnSave");

                Assert.True(browser.Get("/ModuleAdmin/Category/CategoryList.aspx").Has("Optics"), browser.Html);
                Assert.True(browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + department).Has("Lenses"), browser.Html);
                browser.Get(InfoUrl(child, department)).PostBack("lbtnSpecification");
                Assert.True(browser.Has("Focal Length") && browser.Has("Description"), browser.Html);
            }
        }

        [Fact]
        public void CategoryWithoutAFixedUrlIsSavedWithOne()
        {
            using (Browser browser = SignInToSite())
            {
                // Inserted by SQL, so the category has no fixed URL yet.
                string category = Site.Sql("INSERT INTO category (site_id, category_name) SELECT site_id, 'Unlinked Lenses' FROM site WHERE site_name = 'EvlaRix Demo' RETURNING category_id");
                browser.Get(InfoUrl(int.Parse(category), 0)).PostBack("lbtnFixedUrl").Submit("btnSave");
                // Saving the fixed URL tab without changes must leave exactly one fixed_url row
                // for the category.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM fixed_url WHERE content_type_id = 5 AND content_id = " + category));
            }
        }

        [Fact]
        public void SpecificationTypeNameThatTheSiteHasIsRefused()
        {
            using (Browser browser = SignInToSite())
            {
                AddSpecificationType(browser, "Wavelength");
                // The same name in another case must also be refused.
                browser.Get("/DialogHost.aspx?pconid=" + SpecificationTypePopup + "&spectypeid=0").Submit("btnSave", "txtSpecType", "WAVELENGTH");
                Assert.True(browser.Has("already exist"), browser.Html);
                // (?i) matches the cell text in any case, and exactly one such cell may remain.
                Assert.Single(Regex.Matches(browser.Get("/ModuleAdmin/Category/SpecificationTypeList.aspx").Html, "(?i)>wavelength<").Cast<Match>());
            }
        }

        [Fact]
        public void SpecificationTypeKeepsItsExpressionAndSettingsThroughEdit()
        {
            using (Browser browser = SignInToSite())
            {
                browser.Get("/DialogHost.aspx?pconid=" + SpecificationTypePopup + "&spectypeid=0")
                    .Submit("btnSave", "txtSpecType", "Lens Elements", "txtExpression", "[^0-9]", "chkDisplayEmpty", "on");
                string id = Site.Sql("SELECT specification_type_id FROM specification_type WHERE spec_type = 'Lens Elements'");
                // Saved again without posting any field; the stored expression and setting must
                // survive the edit.
                browser.Get("/DialogHost.aspx?pconid=" + SpecificationTypePopup + "&spectypeid=" + id).Submit("btnSave");
                // Concatenating the two columns gives "[^0-9] true" when both values are kept.
                Assert.Equal("[^0-9] true", Site.Sql("SELECT validation_expression || ' ' || display_empty FROM specification_type WHERE specification_type_id = " + id));
                // Lists escapes the brackets, so "[^0-9]" is matched as literal text.
                Assert.True(Content.Lists(browser.Get("/ModuleAdmin/Category/SpecificationTypeList.aspx"), "[^0-9]"), browser.Html);
            }
        }

        [Fact]
        public void CloneGivesANewCategoryTheSpecificationTypesOfTheClonedOne()
        {
            using (Browser browser = SignInToSite())
            {
                int department = AddCategory(browser, 0, "Cameras", null);
                int source = AddCategory(browser, department, "Compact Cameras", "Facet");
                string specificationType = AddSpecificationType(browser, "Sensor Size");
                browser.Get(InfoUrl(source, department)).PostBack("lbtnSpecification")
                    .InDialog("/DialogHost.aspx?pconid=" + AddSpecificationTypePopup + "&colIndx=-1", "btnSave", "ddlSpecType", specificationType, "txtSortOrder", "3")
                    .Submit("btnSave");

                // Switching the new category's type to Facet by postback is done before the clone
                // link is looked up.
                browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + department).Submit("btnAddCategory").PostBack("ddlType", "ddlType", "Facet");
                // The capture leaves out any leading ./ or ../ so a "/" can make it root-relative,
                // and decoding turns &amp; back into &.
                string cloneLink = WebUtilityDecode(Regex.Match(browser.Html, @"href=""[./]*(DialogHost\.aspx\?pconid=95[^""]*)""").Groups[1].Value);
                // The dialog picks the source category to clone, and the new category is then
                // saved under its own name.
                browser.InDialog("/" + cloneLink, "btnSave", "ddlCloneCategory", source.ToString()).Submit("btnSave", "txtCategoryName", "Bridge Cameras");
                int clone = CategoryIdOf(browser);

                Assert.NotEqual(source, clone);
                browser.Get(InfoUrl(clone, department)).PostBack("lbtnSpecification");
                Assert.True(browser.Has("Sensor Size"), browser.Html);
            }
        }

        [Fact]
        public void SortOrderOfASubCategoryIsKeptOnItsLinkToTheParent()
        {
            using (Browser browser = SignInToSite())
            {
                int department = AddCategory(browser, 0, "Balances", null);
                int child = AddCategory(browser, department, "Analytical Balances", "Facet");

                // catid is the parent, sci the child and so the current order 0; the order saved
                // is 7.
                browser.Get("/DialogHost.aspx?pconid=" + SortOrderPopup + "&catid=" + department + "&sci=" + child + "&so=0")
                    .Submit("btnSave", "sortOrder", "7");

                // The tempered pattern (?:(?!</tr>).)* cannot cross a row's end, so the capture
                // holds only the row with Analytical Balances.
                string row = Regex.Match(browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + department).Html, @"<tr>((?:(?!</tr>).)*Analytical Balances(?:(?!</tr>).)*)</tr>", RegexOptions.Singleline).Groups[1].Value;
                Assert.Matches(@"lblSortOrder[^""]*"">7</span>", row);
            }
        }

        [Fact]
        public void ChildCategoriesOfTheRelationshipsTabSortByNameOneWayAndBack()
        {
            using (Browser browser = SignInToSite())
            {
                int department = AddCategory(browser, 0, "Scales", null);
                AddCategory(browser, department, "Bench Scales", "Facet");
                AddCategory(browser, department, "Crane Scales", "Facet");

                // The first click on the Name header puts Crane before Bench, a descending order.
                browser.Get(InfoUrl(department, 0)).PostBack("lbtnCategoryRelationship").Click("Name");
                Assert.True(browser.Html.IndexOf("Crane Scales", StringComparison.Ordinal) < browser.Html.IndexOf("Bench Scales", StringComparison.Ordinal), browser.Html);

                // A second click turns the order back to ascending.
                browser.Click("Name");
                Assert.True(browser.Html.IndexOf("Bench Scales", StringComparison.Ordinal) < browser.Html.IndexOf("Crane Scales", StringComparison.Ordinal), browser.Html);
            }
        }

        [Fact]
        public void AssociatingAnAncestorUnderItsDescendantIsRefused()
        {
            using (Browser browser = SignInToSite())
            {
                int department = AddCategory(browser, 0, "Pumps", null);
                int middle = AddCategory(browser, department, "Vacuum Pumps", "Category");
                int leaf = AddCategory(browser, middle, "Rotary Vane Pumps", "Facet");

                browser.Get("/ModuleAdmin/Category/AssociateSubcategory.aspx?apcid=" + leaf + "&pcatid=" + department);
                // Position of the middle category among the grid's all-digit cells; this relies on
                // each row showing one such cell.
                int row = Regex.Matches(browser.Html, @"<td>(\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList().IndexOf(middle.ToString());
                // GridView data rows are named from ctl02 because the header takes ctl01, so index
                // 0 gives ctl02 and index 10 gives ctl12.
                browser.Submit("btnAssociate", "gvCategories$ctl" + (row + 2).ToString("00") + "$chkEnabled", "on");

                // Vacuum Pumps is already a parent of the leaf in the hierarchy, so associating it
                // under the leaf must be refused.
                Assert.True(browser.Has("is a parent category in associated category hierarchy"), browser.Html);
                Assert.False(browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + leaf).Has("Vacuum Pumps"), browser.Html);
            }
        }

        [Fact]
        public void ActionsSetFromTheCategoryListAreColumnsOfTheCategorysProductTemplate()
        {
            using (Browser browser = SignInToSite())
            {
                int department = AddCategory(browser, 0, "Microscopes", null);
                int leaf = AddCategory(browser, department, "Stereo Microscopes", "Facet");
                browser.Get("/DialogHost.aspx?pconid=" + LeadTypePopup + "&acttype=1").Submit("btnSave", "txtActionName", "MicroscopeDemo", "txtActionTypeTitle", "Microscope Demo");
                // ctid=\d+ accepts any content type id in the leaf category's actions link.
                string actions = WebUtilityDecode(Regex.Match(browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + department).Html,
                    @"href=""([^""]*pconid=2&amp;ctid=\d+&amp;cid=" + leaf + ")").Groups[1].Value);

                // chkSpecify is ticked by postback before the action rows are posted, as in the
                // product model actions test.
                browser.Get(actions).PostBack("chkSpecify", "chkSpecify", "on");
                string row = Regex.Match(browser.Html, @"name=""([^""]*\$)hdnActionId""[^>]*value=""" + Site.Sql("SELECT action_id FROM action WHERE title = 'Microscope Demo'") + @"""").Groups[1].Value;
                browser.Submit("btnSave", row + "chkEnabled", "on", row + "DefaultAction", "rdbDefault", row + "txtOrder", "1");
                // With only actions included, the action's name must appear in the category's
                // upload metadata.
                Assert.Contains("MicroscopeDemo", browser.PostJson("/Services/AjaxService.asmx/GetProductUploadMetaDataInformationForCategory",
                    "{\"categoryId\":" + leaf + ",\"excludeSearchGroups\":true,\"excludeActions\":false,\"excludeSpecTypes\":true}"));
            }
        }

        [Fact]
        public void OrphanCategoriesOpenedToAssociateOrphansListThem()
        {
            using (Browser browser = SignInToSite())
            {
                string name = "Adrift " + Guid.NewGuid().ToString("N").Substring(0, 8);
                // Inserted with a unique name and no parent link, using the site and category type
                // ids as they stand.
                Site.Sql("INSERT INTO category (site_id, category_name, category_type_id) VALUES (1, '" + name + "', 2)");
                Assert.True(browser.Get("/ModuleAdmin/Category/OrphanCategories.aspx?isoc=1").Has(name), browser.Html);
            }
        }

        private static Browser SignInToSite()
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup);
            browser.Submit("btnOk", "ddlSite", browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key);
            return browser;
        }

        /// <summary>Adds a category under the parent (0: a department) through Add Category and its first tab; returns its id.</summary>
        private static int AddCategory(Browser browser, int parent, string name, string type)
        {
            // Parent 0 opens the top-level list without a catid.
            browser.Get("/ModuleAdmin/Category/CategoryList.aspx" + (parent > 0 ? "?catid=" + parent : string.Empty)).Submit("btnAddCategory");
            if (type != null)
            {
                // The type is switched by postback before the save, so the form is posted with
                // that type.
                browser.PostBack("ddlType", "ddlType", type);
            }

            browser.Submit("btnSave", "txtCategoryName", name);
            return CategoryIdOf(browser);
        }

        /// <summary>Adds a specification type through its dialog; returns its id as the category's dialog lists it.</summary>
        private static string AddSpecificationType(Browser browser, string name)
        {
            browser.Get("/DialogHost.aspx?pconid=" + SpecificationTypePopup + "&spectypeid=0").Submit("btnSave", "txtSpecType", name);
            // The id is the key of the option whose text equals the name; First throws if no
            // option matches.
            return browser.Get("/DialogHost.aspx?pconid=" + AddSpecificationTypePopup + "&colIndx=-1").Options("ddlSpecType").First(o => o.Value == name).Key;
        }

        private static string InfoUrl(int category, int parent)
        {
            // InfoUrl(12, 5) gives
            // "/ModuleAdmin/Category/CategoryInfo.aspx?catid=12&pcatid=5&gpcatid=0&tcatid=0".
            return "/ModuleAdmin/Category/CategoryInfo.aspx?catid=" + category + "&pcatid=" + parent + "&gpcatid=0&tcatid=0";
        }

        private static int CategoryIdOf(Browser browser)
        {
            // [?&] keeps pcatid from matching, so "?pcatid=5&catid=12" gives 12. With no catid,
            // int.Parse("") throws FormatException.
            int id = int.Parse(Regex.Match(browser.Url.Query, @"[?&]catid=(\d+)").Groups[1].Value);
            Assert.True(id > 0, browser.Url + "\n" + browser.Html);
            return id;
        }

        private static string WebUtilityDecode(string text)
        {
            // Turns &amp; and other entities in scraped hrefs back into usable URL text.
            return System.Net.WebUtility.HtmlDecode(text);
        }
    }
}
