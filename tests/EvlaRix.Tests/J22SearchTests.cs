/*
 * Exercises search administration through the admin dialogs and the search simulator, writing to
 * the database directly whatever the pages don't create. SignInToSite signs in and picks a site
 * for each test. The helpers create search groups, options and a search category, then read the
 * new ids back, either from the database by name or from catid in the redirected URL.
 * LoadSimulator points the simulator at one category and Search posts a query with fixed
 * parameters, so results differ only by the products, options and relevance weights set up first.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J22: search groups and options, a search category's search tabs, search relevance, the search simulator.
    public class J22Search
    {
        private const int SelectSitePopup = 181;            // (int)EvlaRix.PopupControl.SelectSite
        private const int AddSearchGroupPopup = 41;         // AddSearchGroup
        private const int AddSearchOptionPopup = 42;        // AddSearchOption
        private const int AddCategorySearchGroupPopup = 7;  // AddCategorySearchGroup
        private const int SearchRelevancePopup = 177;       // SearchRelevance
        private const string Simulator = "/ModuleAdmin/Search/SearchSimulator.aspx";

        [Fact]
        public void SearchGroupWithOptionsOnASearchCategoryFiltersTheSimulatedSearch()
        {
            using (Browser browser = SignInToSite())
            {
                string group = "Finish " + Suffix();
                // The group id is needed both to add its options and to attach the group to the
                // category.
                int groupId = AddSearchGroup(browser, group);
                // The Gloss option id is kept to tag one product and to filter the simulated
                // search.
                int gloss = AddSearchOption(browser, groupId, "Gloss");
                AddSearchOption(browser, groupId, "Matt");
                Assert.True(browser.Get("/ModuleAdmin/Search/SearchGroupList.aspx").Has(group), browser.Html);
                browser.Get("/ModuleAdmin/Search/SearchOptionList.aspx?sgid=" + groupId + "&pi=1");
                Assert.True(browser.Has("Gloss") && browser.Has("Matt"), browser.Html);

                int category = AddSearchCategory(browser, "Paints " + Suffix());
                // Opens the category's search group tab, adds the group in the dialog as
                // searchable with sort order 1, then submits the category's own save.
                browser.Get(InfoUrl(category)).PostBack("lbtnSearchGroup")
                    .InDialog("/DialogHost.aspx?pconid=" + AddCategorySearchGroupPopup + "&colIndx=-1", "btnSave",
                        "ddlSearchGroup", groupId.ToString(), "chkSearchable", "on", "txtSearchSortOrder", "1", "columnWidth", "10")
                    .Submit("btnSave");
                Assert.True(browser.Get(InfoUrl(category)).PostBack("lbtnSearchGroup").Has(group), browser.Html);

                int glossy = AddProduct(category, "Gloss Door Paint", "GDP-1");
                AddProduct(category, "Matt Wall Paint", "MWP-1");
                // Only the gloss product is tagged with the Gloss option, written straight to
                // product_search_option.
                Site.Sql("INSERT INTO product_search_option (product_id, search_option_id) VALUES (" + glossy + ", " + gloss + ")");

                // Adds the Gloss option as a simulator filter. 'paint' matches both product names,
                // so only the filter can leave out the matt one.
                LoadSimulator(browser, category).Submit("btnAddOption", "txtSearchOptionId", gloss.ToString());
                Search(browser, "paint");
                Assert.True(browser.Has("Gloss Door Paint"), browser.Html);
                Assert.False(browser.Has("Matt Wall Paint"), browser.Html);
            }
        }

        [Fact]
        public void SearchRelevanceWeightOrdersTheSimulatedResults()
        {
            using (Browser browser = SignInToSite())
            {
                // Clears the relevance weights of content type 1 so the first search runs with
                // none of them.
                Site.Sql("DELETE FROM content_relevancy WHERE content_type_id = 1");
                int category = AddSearchCategory(browser, "Coatings " + Suffix());
                // 'Primer Base' has the term in its name, while 'Undercoat' has it only in its
                // catalog number PRIMER-7.
                AddProduct(category, "Primer Base", "PB-1");
                AddProduct(category, "Undercoat", "PRIMER-7");

                Search(LoadSimulator(browser, category), "primer");
                // With no weights, the name match must come first.
                Assert.True(Position(browser, "Primer Base") < Position(browser, "Undercoat"), browser.Html);

                // Adds weight 10 for the catalog property. After that, the catalog number match
                // must rank above the name match.
                browser.Get("/ModuleAdmin/Search/SearchRelevanceList.aspx")
                    .InDialog("/DialogHost.aspx?pconid=" + SearchRelevancePopup + "&type=1", "btnSave",
                        "ddlContentType", "1", "ddlPropertyName", "catalog", "txtRelevanceWeight", "10");
                Assert.True(browser.Get("/ModuleAdmin/Search/SearchRelevanceList.aspx").Has("Catalog Number"), browser.Html);

                Search(LoadSimulator(browser, category), "primer");
                Assert.True(Position(browser, "Undercoat") < Position(browser, "Primer Base"), browser.Html);
                // Removes the weight added above so later searches run without it.
                Site.Sql("DELETE FROM content_relevancy WHERE content_type_id = 1");
            }
        }

        [Fact]
        public void SearchGroupNameThatTheSiteHasIsRefused()
        {
            using (Browser browser = SignInToSite())
            {
                string group = "Sheen " + Suffix();
                AddSearchGroup(browser, group);
                // Submits the same name again through a fresh dialog. The page must refuse it, and
                // the table must still hold one row.
                browser.Get("/DialogHost.aspx?pconid=" + AddSearchGroupPopup).Submit("btnSave", "txtName", group);
                Assert.True(browser.Has("already exists"), browser.Html);
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM search_group WHERE search_group_name = '" + group + "'"));
            }
        }

        private static Browser SignInToSite()
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            browser.Get("/DialogHost.aspx?pconid=" + SelectSitePopup);
            // Picks the first option whose value parses as an integer above zero, skipping any
            // option that is zero, negative or not a number. First throws if no option qualifies.
            browser.Submit("btnOk", "ddlSite", browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key);
            return browser;
        }

        private static string Suffix()
        {
            // The first six hex digits of a new GUID, so names differ between tests and runs.
            return Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        private static int AddSearchGroup(Browser browser, string name)
        {
            browser.Get("/DialogHost.aspx?pconid=" + AddSearchGroupPopup).Submit("btnSave", "txtName", name);
            // The id is read back by name, which only works if names are unique; that is why
            // callers add Suffix. int.Parse throws if the group wasn't saved.
            return int.Parse(Site.Sql("SELECT search_group_id FROM search_group WHERE search_group_name = '" + name + "'"));
        }

        private static int AddSearchOption(Browser browser, int group, string name)
        {
            browser.Get("/DialogHost.aspx?pconid=" + AddSearchOptionPopup + "&sgid=" + group + "&soid=0").Submit("btnSave", "txtName", name);
            // Read back by name within the group, so two groups can each have an option of the
            // same name.
            return int.Parse(Site.Sql("SELECT search_option_id FROM search_option WHERE search_group_id = " + group + " AND search_option_name = '" + name + "'"));
        }

        /// <summary>Adds a department and under it a facet that is a search category; returns the facet's id.</summary>
        private static int AddSearchCategory(Browser browser, string name)
        {
            // Saving the new department redirects to a URL whose catid is the department's id.
            browser.Get("/ModuleAdmin/Category/CategoryList.aspx").Submit("btnAddCategory").Submit("btnSave", "txtCategoryName", name + " Department");
            int department = int.Parse(Regex.Match(browser.Url.Query, @"[?&]catid=(\d+)").Groups[1].Value);
            // Under the department, the type drop-down is posted back as Facet first, then the
            // form is saved with the search category box ticked.
            browser.Get("/ModuleAdmin/Category/CategoryList.aspx?catid=" + department).Submit("btnAddCategory")
                .PostBack("ddlType", "ddlType", "Facet")
                .Submit("btnSave", "txtCategoryName", name, "chkIsSearchCategory", "on");
            int category = int.Parse(Regex.Match(browser.Url.Query, @"[?&]catid=(\d+)").Groups[1].Value);
            // Fails unless the save moved the browser to a new category, different from the
            // department.
            Assert.True(category > 0 && category != department, browser.Url + "\n" + browser.Html);
            return category;
        }

        /// <summary>A product in the category (the products area has no admin pages yet: it is written to the database).</summary>
        private static int AddProduct(int category, string name, string catalogNumber)
        {
            // Takes site_id from the category's row, so the product belongs to the category's
            // site.
            int product = int.Parse(Site.Sql("INSERT INTO product (site_id, product_name, catalog_number) SELECT site_id, '" + name + "', '" + catalogNumber +
                "' FROM category WHERE category_id = " + category + " RETURNING product_id"));
            Site.Sql("INSERT INTO product_to_category (product_id, category_id) VALUES (" + product + ", " + category + ")");
            return product;
        }

        private static string InfoUrl(int category)
        {
            return "/ModuleAdmin/Category/CategoryInfo.aspx?catid=" + category + "&pcatid=0&gpcatid=0&tcatid=0";
        }

        private static Browser LoadSimulator(Browser browser, int category)
        {
            return browser.Get(Simulator).Submit("btnCategoryParameters", "txtCategoryId", category.ToString());
        }

        private static Browser Search(Browser browser, string text)
        {
            // The multipliers, threshold and page sizes are the same in every call, so result
            // order depends only on the data.
            return browser.Submit("btnCategorySearch", "txtSearchText", text, "txtCompletenessMultiplier", "1", "txtBusinessValueMultiplier", "1",
                "txtFeaturedThreshold", "50", "txtNumberOfPages", "2", "txtResultsPerPage", "10");
        }

        /// <summary>Where the product's name is in the simulator's list of all products.</summary>
        private static int Position(Browser browser, string name)
        {
            // The name is searched for only after the gvAllResultsList marker. Wrapping it in '>'
            // and '<' matches a whole cell text, not part of a longer name.
            int list = browser.Html.IndexOf("gvAllResultsList", StringComparison.Ordinal);
            int position = browser.Html.IndexOf(">" + name + "<", list, StringComparison.Ordinal);
            // A position of -1 means the name is not in the list, and the test fails with the
            // page's HTML.
            Assert.True(list >= 0 && position > 0, name + "\n" + browser.Html);
            return position;
        }
    }
}
