/*
 * Tests the settings dialogs of module instances. Each test adds a fresh instance, takes its
 * Settings link from Site Modules, and drives that dialog through a signed-in Browser. A typical
 * test fills lists or fields by posting the dialog's add buttons and postbacks, saves, and checks
 * the message. It then loads the same address anew and reads the stored state back from the HTML.
 * Value, IsTicked and Selected read a control from the current page by the end of its rendered id,
 * so each must follow a Get or Submit that left the wanted dialog loaded.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J07: the settings dialogs of module instances, opened from Site Modules of the seeded site.
    public class J07ModuleSettings
    {
        [Fact]
        public void SettingsSavedFromSiteModulesAreShownAgain()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Each test makes its own instance, so the settings saved by one test cannot show
                // up in another.
                string settingsUrl = AddSiteModule(browser, "ContentSharing");

                // "on" ticks the enablePrint checkbox in this post.
                browser.Get(settingsUrl).Submit("btnSave", "contextShareTextValue", "Share this page", "enablePrint", "on");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                // The reload shows what was stored rather than the response to the post.
                browser.Get(settingsUrl);
                Assert.Equal("Share this page", Value(browser, "contextShareTextValue"));
                Assert.True(IsTicked(browser, "enablePrint"), browser.Html);
            }
        }

        [Fact]
        public void SavingAgainUpdatesTheSameSettingsAndKeepsFalse()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "ContentSharing");
                browser.Get(settingsUrl).Submit("btnSave", "contextShareTextValue", "First", "enablePrint", "on");
                // The setting id kept in the hidden field after the first save is remembered for
                // the later comparison.
                string textSettingId = Value(browser.Get(settingsUrl), "hiddenContextShareText");

                // Saved again without the kept ids: the settings are found by name and instance, not added twice.
                browser.Submit("btnSave", "contextShareTextValue", "Second", "enablePrint", null, "hiddenContextShareText", string.Empty, "hiddenEnablePrint", string.Empty);
                // The reload must show the new text under the same setting id with enablePrint
                // unticked, so a false value is stored rather than dropped.
                browser.Get(settingsUrl);
                Assert.Equal("Second", Value(browser, "contextShareTextValue"));
                Assert.Equal(textSettingId, Value(browser, "hiddenContextShareText"));
                Assert.False(IsTicked(browser, "enablePrint"), browser.Html);
            }
        }

        [Fact]
        public void InstanceWithoutSettingsOpensWithItsDefaults()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                browser.Get(AddSiteModule(browser, "ProductDetailSpecification"));
                // With no saved settings the text box holds the default, Price, and the hidden id
                // is empty.
                Assert.Equal("Price", Value(browser, "txtPriceLabelText"));
                Assert.Equal(string.Empty, Value(browser, "hdnPriceLabelText"));
                Assert.False(IsTicked(browser, "chkRedirectToVendorDetail"), browser.Html);
            }
        }

        [Fact]
        public void DeleteSubscriptionOffersTheCheckBoxUserFieldsOnly()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "DeleteSubscription");
                browser.Get(settingsUrl);
                // Of the two seeded user fields, only J07 newsletter is offered in the newsletter
                // field list.
                Assert.Contains(browser.Options("ddlNewsletterField"), o => o.Value == "J07 newsletter");
                Assert.DoesNotContain(browser.Options("ddlNewsletterField"), o => o.Value == "J07 company");

                // A prerequisite field without its display ticked is refused.
                browser.Submit("btnSave", "ddlNewsletterField", "970001");
                Assert.True(browser.Has("Please check Display Newsletter."), browser.Html);

                // The same field with the display box ticked is accepted, and the reload shows it
                // selected.
                browser.Submit("btnSave", "chkDisplayNewsletter", "on", "ddlNewsletterField", "970001");
                Assert.True(browser.Has("Module settings saved."), browser.Html);
                Assert.Equal("970001", Selected(browser.Get(settingsUrl), "ddlNewsletterField"));
            }
        }

        [Fact]
        public void ForumThreadListKeepsItsListsAndAsksForTopicsOrThreads()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "ForumThreadList");
                // A display setting is added through its own button before the first save.
                browser.Get(settingsUrl).Submit("addDisplaySettings", "forumThreadDisplaySettingDropDown", "3");
                // Saving with neither a topic nor a thread count set is refused.
                browser.Submit("btnSave");
                Assert.True(browser.Has("Please Provide Values for Either"), browser.Html);

                // A topic is added, then the thread count is given, and the save goes through.
                browser.Submit("addForumTopic", "forumTopicFilter", "970001");
                browser.Submit("btnSave", "numberOfThreadsPerPage", "7");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                // Each list comes back with exactly one entry, shown by its name; value 3 was
                // added and is listed as Created Date.
                Assert.Equal("J07 topic", browser.Options("forumTopicList").Single().Value);
                Assert.Equal("Created Date", browser.Options("forumThreadDisplaySettingList").Single().Value);
                Assert.Equal("7", Value(browser, "numberOfThreadsPerPage"));
            }
        }

        [Fact]
        public void ArticleListDisplaySettingsAreShownAgainByName()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "RandomizedArticleList");
                // Two display settings are added, first 6 and then 1.
                browser.Get(settingsUrl).Submit("btnAddDisplaySettings", "ddlArticleListDisplaySetting", "6");
                browser.Submit("btnAddDisplaySettings", "ddlArticleListDisplaySetting", "1");
                // A maximum below the minimum is refused with the message checked next.
                browser.Submit("btnSave", "txtNumberOfArticles", "3", "txtMaxRandomNumber", "2", "txtMinRandomNumber", "5");
                Assert.True(browser.Has("The maximum number should be greater than the minimum number"), browser.Html);

                browser.Submit("btnSave", "txtNumberOfArticles", "3", "txtMaxRandomNumber", "9", "txtMinRandomNumber", "5");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                // Keys and names pair up in the order they were added, so the list is restored by
                // id and shown by name.
                Assert.Equal(new[] { "6:Author Name", "1:Title" }, browser.Options("lstArticleListDisplaySetting").Select(o => o.Key + ":" + o.Value));
            }
        }

        [Fact]
        public void CategoryDetailShowsItsSavedProviderModule()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A page with a category detail module and, in the same pane, the module that provides for it.
                string name = "Page " + Guid.NewGuid().ToString("N").Substring(0, 8);
                // The page is saved with an empty parent, and its id is then read from the parent
                // list by its name.
                browser.Get("/Platform/Page.aspx").Submit("btnSave", "txtPageName", name, "txtTitle", name, "ddlParentPage", string.Empty);
                string pageId = browser.Get("/Platform/Page.aspx").Options("ddlParentPage").First(o => o.Value == name).Key;
                foreach (string module in new[] { "CategoryDetail", "ContentSharing" })
                {
                    // Both modules go to the contentPane of the same page through the pconid 35
                    // dialog, opened with that page's id.
                    browser.Get("/DialogHost.aspx?pconid=35&pid=" + pageId);
                    browser.Submit("btnSave", "ddlModuleList", browser.Options("ddlModuleList").First(o => o.Value == module).Key, "txtModuleTitle", name + " " + module, "ddlModulePane", "contentPane");
                }

                // The settings address is built directly from the instance id, which is found by
                // its title in module_instance.
                string settingsUrl = "/DialogHost.aspx?pconid=150&mn=CategoryDetail&minsid=" + Site.Sql("SELECT module_instance_id FROM module_instance WHERE title = '" + name + " CategoryDetail'");
                string provider = Site.Sql("SELECT module_instance_id FROM module_instance WHERE title = '" + name + " ContentSharing'");
                // A description display setting is added before the provider is chosen and the
                // settings are saved.
                browser.Get(settingsUrl).Submit("addDisplaySettings", "categoryDescriptionDisplaySettingsDropDown", "1");
                browser.Submit("btnSave", "pageModuleList", provider);
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                // The reload shows the ContentSharing instance selected as the provider.
                Assert.Equal(provider, Selected(browser.Get(settingsUrl), "pageModuleList"));
            }
        }

        [Fact]
        public void PasswordResetKeepsThePageMetadataWithItsReferrerPolicy()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "PasswordReset");
                // Page count, keywords and referrer policy are saved in one post and read back
                // after the reload.
                browser.Get(settingsUrl).Submit("btnSave", "txtNoOfDates", "4", "txtKeywords", "reset", "ddlReferrelPolicy", "5");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                Assert.Equal("4", Value(browser, "txtNoOfDates"));
                Assert.Equal("reset", Value(browser, "txtKeywords"));
                Assert.Equal("5", Selected(browser, "ddlReferrelPolicy"));
            }
        }

        [Fact]
        public void ArticleListOffersTheCustomPropertiesOfItsTypesAndKeepsVideoLengthToVideoLists()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "ArticleList");
                browser.Get(settingsUrl);
                // Before any article type is added, the custom property is not offered.
                Assert.DoesNotContain(browser.Options("ddlArticleListDisplaySetting"), o => o.Value == "J07 speaker");
                // Adding the type brings its custom property into the list, keyed as
                // CustomProperty followed by its id.
                browser.Submit("btnAddArticleType", "txtArticleTypeFilter", "J07 type");
                Assert.Contains(browser.Options("ddlArticleListDisplaySetting"), o => o.Key == "CustomProperty970001" && o.Value == "J07 speaker");

                browser.Submit("btnAddDisplaySettings", "ddlArticleListDisplaySetting", "11");
                browser.Submit("btnAddDisplaySettings", "ddlArticleListDisplaySetting", "CustomProperty970001");
                // Video length is among the display settings but the list is not marked as a video
                // list, so the save is refused.
                browser.Submit("btnSave", "txtNumberOfArticlesPerPage", "10", "chkFeaturedLevelAll", "on", "ddlDefaultSort", "CustomProperty970001");
                Assert.True(browser.Has("Only video lists are allowed video length"), browser.Html);

                // The same post with chkVideoList ticked is saved.
                browser.Submit("btnSave", "txtNumberOfArticlesPerPage", "10", "chkFeaturedLevelAll", "on", "ddlDefaultSort", "CustomProperty970001", "chkVideoList", "on");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                // The display settings come back in the order they were added, the custom property
                // under its name, and it stays the default sort.
                Assert.Equal(new[] { "Video Length", "J07 speaker" }, browser.Options("lstArticleListDisplaySetting").Select(o => o.Value));
                Assert.Equal("CustomProperty970001", Selected(browser, "ddlDefaultSort"));
                Assert.Equal("J07 type", browser.Options("lstArticleType").Single().Value);
            }
        }

        [Fact]
        public void CategoryBrowserKeepsItsCategoriesInOrderWithTheirNames()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "CategoryBrowser");
                // Categories are added one at a time by their id.
                browser.Get(settingsUrl).Submit("addCategory", "categoryIdTextbox", "910001");
                browser.Submit("addCategory", "categoryIdTextbox", "910002");
                // update renames the selected category, and up then moves it one place earlier.
                browser.Submit("update", "categoryList", "910002", "displayName", "Shown second first");
                browser.Submit("up", "categoryList", "910002");
                browser.Submit("btnSave");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                // Both the order and the display names are kept; 910001 keeps its own name because
                // it was not renamed.
                Assert.Equal(new[] { "910002:Shown second first", "910001:Sub-home test category" }, browser.Options("categoryList").Select(o => o.Key + ":" + o.Value));
            }
        }

        [Fact]
        public void LeadFormOffersTheOptionsOfTheChosenOptInFieldAndKeepsTheOne()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "LeadForm");
                browser.Get(settingsUrl);
                Assert.DoesNotContain(browser.Options("ddlNewslettersField"), o => o.Value == "J07 newsletter");
                // Choosing a field posts back, which fills the option list with that field's
                // options, starting with Select.
                browser.PostBack("ddlNewslettersField", "ddlNewslettersField", "970003");
                Assert.Equal(new[] { "Select", "Yes", "No" }, browser.Options("ddlNewslettersOption").Select(o => o.Value));

                // An option of the chosen field is saved; after the reload, both the field and the
                // option are shown selected.
                browser.Submit("btnSave", "ddlNewslettersOption", "970002");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                Assert.Equal("970003", Selected(browser, "ddlNewslettersField"));
                Assert.Equal("970002", Selected(browser, "ddlNewslettersOption"));
            }
        }

        [Fact]
        public void ProductListNamesRanksAsTheSiteDoesAndKeepsFeaturedProductsWithTheirSortLimit()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "ProductList");
                // Switching the filtering mode to Manual posts back and shows the rank checkboxes,
                // labelled with the site's rank names.
                browser.Get(settingsUrl).PostBack("ddlFilteringMode", "ddlFilteringMode", "Manual");
                Assert.Matches(@"<input[^>]*value=""8""[^>]*/><label[^>]*>J07 rare finds</label>", browser.Html);
                // Ticking the featured box posts back before a product is added.
                browser.PostBack("chkDisplayFeaturedProducts", "chkDisplayFeaturedProducts", "on");
                browser.Submit("btnAddFeaturedProducts", "txtFeaturedProducts", "970001");
                // Sorting 3 with featured products and no maximum is refused with the message
                // checked next.
                browser.Submit("btnSave", "ddlProductSorting", "3");
                Assert.True(browser.Has("Max number of products"), browser.Html);

                // Giving a maximum of 5 lets the same settings save.
                browser.Submit("btnSave", "ddlProductSorting", "3", "maxNumberOfProducts", "5");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                // The featured product comes back as its id with its name, and the other choices
                // keep their values.
                Assert.Equal("970001:J07 lens", browser.Options("lstFeaturedProducts").Select(o => o.Key + ":" + o.Value).Single());
                Assert.True(IsTicked(browser, "chkDisplayFeaturedProducts"), browser.Html);
                Assert.Equal("3", Selected(browser, "ddlProductSorting"));
                Assert.Equal("Manual", Selected(browser, "ddlFilteringMode"));
            }
        }

        [Fact]
        public void SpecializedSearchesKeepsADisplayNameWithAComma()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string settingsUrl = AddSiteModule(browser, "SpecializedSearches");
                // The display name contains a comma; the reload must show it whole in a single
                // entry rather than split in two.
                browser.Get(settingsUrl).Submit("btnAddSearchCategory", "txtSearchCategoryId", "910001", "txtDisplayName", "Lenses, filters");
                browser.Submit("btnSave");
                Assert.True(browser.Has("Module settings saved."), browser.Html);

                browser.Get(settingsUrl);
                Assert.Equal("910001:Lenses, filters", browser.Options("lstSearchCategories").Select(o => o.Key + ":" + o.Value).Single());
            }
        }

        /// <summary>Adds an instance of the module to the site and returns the address of its Settings link on Site Modules.</summary>
        private static string AddSiteModule(Browser browser, string moduleName)
        {
            // A random suffix makes the title unique, so the Site Modules row can be found by it.
            string title = moduleName + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
            browser.Get("/DialogHost.aspx?pconid=35");
            // The module's option key is looked up by its visible name.
            string moduleId = browser.Options("ddlModuleList").First(o => o.Value == moduleName).Key;
            browser.Submit("btnSave", "ddlModuleList", moduleId, "txtModuleTitle", title, "ddlModulePane", "contentPane");

            browser.Get("/Platform/SiteModules.aspx");
            // The tempered pattern keeps the match inside the single row that holds the title.
            Match row = Regex.Match(browser.Html, @"<tr>(?:(?!</tr>).)*" + Regex.Escape(title) + @"(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            // Only a link carrying pconid=150 counts as the Settings link.
            Match link = Regex.Match(row.Value, @"href=""([^""]*pconid=150[^""]*)""");
            Assert.True(link.Success, browser.Html);
            // The href is HTML-decoded because the page writes the ampersands in it as entities.
            return WebUtility.HtmlDecode(link.Groups[1].Value);
        }

        private static string Value(Browser browser, string id)
        {
            // The input is found by the end of its id after an underscore, so the prefixes that
            // containers add to the id do not matter.
            Match input = Regex.Match(browser.Html, @"<input\b[^>]*id=""[^""]*_" + id + @"""[^>]*>");
            Assert.True(input.Success, browser.Html);
            Match value = Regex.Match(input.Value, @"value=""([^""]*)""");
            // An input with no value attribute reads as empty; the value is HTML-decoded so that
            // entities compare as plain text.
            return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : string.Empty;
        }

        private static bool IsTicked(Browser browser, string id)
        {
            Match input = Regex.Match(browser.Html, @"<input\b[^>]*id=""[^""]*_" + id + @"""[^>]*>");
            Assert.True(input.Success, browser.Html);
            // Any occurrence of "checked" within the tag counts as ticked.
            return input.Value.Contains("checked");
        }

        private static string Selected(Browser browser, string id)
        {
            // The select's inner HTML is taken up to its first closing tag, with Singleline so the
            // match can span lines.
            Match select = Regex.Match(browser.Html, @"<select\b[^>]*id=""[^""]*_" + id + @"""[^>]*>(.*?)</select>", RegexOptions.Singleline);
            // Only an option whose selected attribute comes before its value attribute is found; a
            // select with no such option fails the test.
            Match option = Regex.Match(select.Groups[1].Value, @"<option\b[^>]*selected[^>]*value=""([^""]*)""");
            Assert.True(option.Success, browser.Html);
            return option.Groups[1].Value;
        }
    }
}
