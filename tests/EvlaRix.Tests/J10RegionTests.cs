/*
 * Exercises the region editor and the region tables. AddRegion switches the editor to the country
 * type, then moves countries one postback at a time from the remaining list to the added list. It
 * saves and reads the new region id back from the list page. One test checks the saved countries
 * in the editor and the region's flag value. The other deletes a region from the list and confirms
 * that its region_location rows go with it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J10: regions, countries and currencies (~/Platform/Region/, Country/, Currency/).
    public class J10RegionTests
    {
        /// <summary>
        /// Posted first in AddRegion, so the editor fills lbRemainingLocations with countries
        /// before any are added.
        /// </summary>
        private const string CountryType = "1";  // (int)RegionType.Country

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsARegionWithTwoCountries()
        {
            using (Browser admin = SignInWithSite())
            {
                // Country keys 2 and 4 are posted. Reading flag1 as one bit per country position,
                // the 2nd and 4th bits give 2 + 8 = 10.
                string regionId = AddRegion(admin, "Region " + Run, "2", "4");
                Assert.True(admin.At("/Platform/Region/RegionList.aspx") && admin.Has("Region " + Run), admin.Html);

                admin.Get("/Platform/Region/RegionEditor.aspx?regid=" + regionId);
                // The lazy match stops at the first closing select after lbAddedLocations. The
                // names are therefore looked for only in the added list, not in the remaining one.
                string added = Regex.Match(admin.Html, @"lbAddedLocations.*?</select>", RegexOptions.Singleline).Value;
                Assert.Contains("Canada", added);
                Assert.Contains("Germany", added);
                // The region's flags are its countries' bits: Canada (2nd country) and Germany (4th).
                Assert.Equal("10", Site.Sql("SELECT flag1 FROM region WHERE region_id = " + regionId));
            }
        }

        [Fact]
        public void DeletingARegionDeletesItsLocations()
        {
            using (Browser admin = SignInWithSite())
            {
                string regionId = AddRegion(admin, "Gone " + Run, "3");
                // One added country gives exactly one region_location row.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM region_location WHERE region_id = " + regionId));

                // Lazily matches from the region's name to the first lbtnDelete postback after it,
                // with the quotes HTML-encoded as &#39;. This takes the delete control of that
                // row.
                string delete = Regex.Match(admin.Html, "Gone " + Run + @".*?__doPostBack\(&#39;([^&]+lbtnDelete)", RegexOptions.Singleline).Groups[1].Value;
                admin.PostBack(delete);

                // The trailing </td> looks for the name as a table cell rather than anywhere in
                // the page.
                Assert.False(admin.Has("Gone " + Run + "</td>"), admin.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM region_location WHERE region_id = " + regionId));
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM region WHERE region_id = " + regionId));
            }
        }

        private static Browser SignInWithSite()
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            browser.Get("/DialogHost.aspx?pconid=181");
            browser.Submit("btnOk", "ddlSite", browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key);
            return browser;
        }

        /// <summary>Adds a country region through RegionEditor, one country at a time; its id from the region list.</summary>
        private static string AddRegion(Browser admin, string name, params string[] countryIds)
        {
            // The type change must come first: it is a postback that refills the list the
            // countries are picked from.
            admin.Get("/Platform/Region/RegionEditor.aspx").PostBack("ddlRegionType", "ddlRegionType", CountryType);
            foreach (string countryId in countryIds)
            {
                // Each country goes over in its own submit, because one posted value selects one
                // list item.
                admin.Submit("btnAddItem", "lbRemainingLocations", countryId);
            }

            admin.Submit("btnSave", "txtRegionName", name);
            // Takes the first regid after the escaped name. The result is empty when the name is
            // not on the page.
            return Regex.Match(admin.Html, Regex.Escape(name) + @".*?regid=(\d+)", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
