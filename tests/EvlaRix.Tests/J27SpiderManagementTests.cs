/*
 * End-to-end tests that drive the spider-management admin pages through a signed-in Browser.
 * Dialogs are opened on DialogHost.aspx by popup id and submitted, and each result is checked both
 * in the returned HTML and directly in the database through Site.Sql. Group and agent names carry
 * the class-wide Run suffix, and test addresses take a clock-derived last octet, so repeated runs
 * do not find each other's rows. PostBackTarget reads a grid row's __doPostBack target out of the
 * page so that the row's delete link can be posted like a click.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J27: spider management (~/ModuleAdmin/SpiderManagement/): IP groups, IP addresses, user agents, IP look-up.
    public class J27SpiderManagementTests
    {
        /// <summary>
        /// These values must match the enum members named beside them, because the tests open each
        /// dialog by passing the number as pconid.
        /// </summary>
        private const int AddIPAddressGroup = 31;  // (int)EvlaRix.PopupControl.AddIPAddressGroup
        private const int AddUserAgent = 48;       // (int)EvlaRix.PopupControl.AddUserAgent
        private const int IPAddressLookup = 141;   // (int)EvlaRix.PopupControl.IPAddressLookup
        private const int IpAddress = 142;         // (int)EvlaRix.PopupControl.IpAddress
        private const int IpAddressDelete = 143;   // (int)EvlaRix.PopupControl.IpAddressDelete

        /// <summary>
        /// UTC ticks in hex, taken once when the class loads and shared by all its tests, so every
        /// name built from it is unique to this run. For example, 255 ticks would give "ff".
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminMakesAnIPGroupWithAnAddressAndAUserAgent()
        {
            // Ticks / 10000 is milliseconds, and % 250 + 1 keeps the last octet between 1 and 250.
            // For example, 1249 ms gives 249 + 1 = 250.
            string ip = "192.0.2." + (DateTime.UtcNow.Ticks / 10000 % 250 + 1);
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Submit takes the button name followed by field/value pairs. The threat score of
                // 5 is read back below from the group's spider_setting row.
                admin.Get("/DialogHost.aspx?pconid=" + AddIPAddressGroup).Submit("btnSave", "txtIpGroupName", "Crawlers " + Run, "txtThreatScore", "5");
                // Site.Sql returns the single result as a string, which the next query splices in
                // unquoted as a number.
                string groupId = Site.Sql("SELECT request_ip_group_id FROM request_ip_group WHERE group_name = 'Crawlers " + Run + "'");
                Assert.Equal("5", Site.Sql("SELECT setting_value FROM spider_setting WHERE request_ip_group_id = " + groupId + " AND setting_name = 'ThreatScoreThreshold'"));

                // The address is stored with status 2, which the list below is expected to show as
                // Disallowed.
                admin.Get("/DialogHost.aspx?pconid=" + IpAddress).Submit("btnSave", "txtIPAddress", ip, "ddlGroup", groupId, "ddlStatus", "2", "txtOwner", "Example");
                admin.Get("/ModuleAdmin/SpiderManagement/IPGroupList.aspx");
                // The group's count cell, whose id ends in ipGroup_ plus the group id, must show 1
                // for the one address just added.
                Assert.Matches("Crawlers " + Run + @"</span></td>\s*<td><span[^>]*ipGroup_" + groupId + @""">1<", admin.Html);

                // The address list, filtered by the group and any status, shows the address as disallowed (the dialog's Full).
                admin.Get("/ModuleAdmin/SpiderManagement/IPAddressList.aspx").Submit("btnSearch", "ddlGroup", groupId, "ddlStatus", "0");
                Assert.True(admin.Has(ip) && admin.Has("Disallowed") && admin.Has("Crawlers " + Run), admin.Html);
                // The same group filtered by status 1 must not list the address, because it was
                // saved with status 2.
                admin.Submit("btnSearch", "ddlGroup", groupId, "ddlStatus", "1");
                Assert.False(admin.Has(ip), admin.Html);

                // A group that holds addresses is not deleted.
                admin.Get("/ModuleAdmin/SpiderManagement/IPGroupList.aspx").PostBack(PostBackTarget(admin, "Crawlers " + Run, "lbtnDelete"));
                // The group still holds the address, so the delete must report a failure instead
                // of removing the group.
                Assert.True(admin.Has("Delete failed"), admin.Html);

                // "on" is the value a browser posts for a checked checkbox.
                admin.Get("/DialogHost.aspx?pconid=" + AddUserAgent).Submit("btnSave", "txtUserAgentName", "Bot " + Run, "chkBlocked", "on");
                admin.Get("/ModuleAdmin/SpiderManagement/UserAgentList.aspx");
                Assert.True(admin.Has("Bot " + Run), admin.Html);
                admin.PostBack(PostBackTarget(admin, "Bot " + Run, "lbtnDelete"));
                // Only the name as a cell's text followed by </td> is checked, so the name
                // appearing elsewhere on the page does not fail the test.
                Assert.False(admin.Has("Bot " + Run + "</td>"), admin.Html);
            }
        }

        [Fact]
        public void ADeletedIPAddressLeavesTheListAndItsGroup()
        {
            // Same octet scheme as the first test, in another range, so the two tests' addresses
            // do not collide.
            string ip = "203.0.113." + (DateTime.UtcNow.Ticks / 10000 % 250 + 1);
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/DialogHost.aspx?pconid=" + AddIPAddressGroup).Submit("btnSave", "txtIpGroupName", "Deleted " + Run);
                string groupId = Site.Sql("SELECT request_ip_group_id FROM request_ip_group WHERE group_name = 'Deleted " + Run + "'");
                // Opened for an address that a public site denied (as the IP group list opens it), the dialog fills in its access code.
                admin.Get("/ModuleAdmin/SpiderManagement/IPGroupList.aspx?ipAddress=" + ip + "&sid=1&ipbcat=2");
                // The access code must begin with "2-1-", which matches the ipbcat and sid values
                // passed, in that order.
                admin.Get("/DialogHost.aspx?pconid=" + IpAddress + "&ipAddress=" + ip + "&sid=1&ipbcat=2").Submit("btnSave", "ddlGroup", groupId);
                Assert.StartsWith("2-1-", Site.Sql("SELECT access_code FROM request_ip_address WHERE ip_address = '" + ip + "'"));
                // The row id is needed by the delete dialog's ipid parameter.
                string ipId = Site.Sql("SELECT request_ip_address_id FROM request_ip_address WHERE ip_address = '" + ip + "'");

                // The delete dialog asks with an OK button.
                admin.Get("/DialogHost.aspx?pconid=" + IpAddressDelete + "&ipid=" + ipId + "&ipAddress=" + ip).Submit("btnOk");
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM request_ip_address WHERE request_ip_address_id = " + ipId));
                admin.Get("/ModuleAdmin/SpiderManagement/IPAddressList.aspx").Submit("btnSearch", "ddlStatus", "0");
                Assert.False(admin.Has(ip + "<"), admin.Html);

                // Now empty, the group is deleted.
                admin.Get("/ModuleAdmin/SpiderManagement/IPGroupList.aspx").PostBack(PostBackTarget(admin, "Deleted " + Run, "lbtnDelete"));
                // Once its only address has been deleted, the same delete link removes the group
                // row.
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM request_ip_group WHERE request_ip_group_id = " + groupId));
            }
        }

        [Fact]
        public void TheSpiderToolLooksUpAnAddressAtTheDbIpService()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A seeded page view gives the Spider tool a row for this address, and that row
                // carries the lookup link.
                Site.Sql("INSERT INTO spider_page_view (ip_address, fixed_url, user_agent) VALUES ('198.51.100.77', '/lookup-" + Run + "', 'bot')");
                admin.Get("/Platform/Tools/Spider.aspx");
                // Singleline lets .*? cross line breaks. Being non-greedy, it takes the first href
                // with the lookup pconid after the address.
                string lookup = Regex.Match(admin.Html, @"198\.51\.100\.77<.*?href=""([^""]*pconid=" + IPAddressLookup + "[^\"]*)", RegexOptions.Singleline).Groups[1].Value;

                // The href is HTML-encoded, so &amp; must become & before it can be requested.
                admin.Get(System.Net.WebUtility.HtmlDecode(lookup));
                Assert.True(admin.Has("Example Crawler Hosting") && admin.Has("Leeds"), admin.Html);

                // For this address the dialog must show its no-information message instead of
                // lookup details.
                admin.Get("/DialogHost.aspx?pconid=" + IPAddressLookup + "&ipAddress=10.9.8.7");
                Assert.True(admin.Has("No IP information available"), admin.Html);
            }
        }

        /// <summary>The __doPostBack target of the link named <paramref name="link"/> in the row that shows <paramref name="text"/>.</summary>
        private static string PostBackTarget(Browser browser, string text, string link)
        {
            // Returns the captured target up to and including the link name, taken from the first
            // __doPostBack after the escaped row text. &#39; is the encoded quote. If nothing
            // matches, Groups[1].Value is an empty string.
            return Regex.Match(browser.Html, Regex.Escape(text) + @"<.*?__doPostBack\(&#39;([^&]*" + link + ")", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
