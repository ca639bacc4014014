/*
 * Drives the public-user admin pages through a scripted Browser and checks each result both in the
 * rendered HTML and in the database through Site.Sql. Each test signs in as the admin and picks a
 * site. The login tests then create a login whose e-mail carries the class-wide Run suffix, so
 * reruns against the same database do not collide. Lock and unlock are driven through the same row
 * button, found by LockButton. The mapping test posts a field pair through its dialog and looks
 * for both names on the mapping page.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J09: public users (~/Platform/PublicUser/).
    public class J09PublicUserTests
    {
        /// <summary>
        /// Hex of the UTC tick count, taken once when the class loads. E-mails made in one run
        /// share this suffix and differ only by their name prefix ("listed", "locked").
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminCreatesAPublicUsersLoginAndSeesItListed()
        {
            using (Browser admin = SignInWithSite())
            {
                string email = CreateLogin(admin, "listed");
                admin.Get("/Platform/PublicUser/PublicUserList.aspx");
                Assert.True(admin.Has(email), admin.Html);

                // The same e-mail is submitted a second time. A count of exactly one row shows the
                // page did not store a second login for it.
                admin.Get("/Platform/PublicUser/PublicUser.aspx").Submit("btnOk", "txtEmail", email, "txtPassword", "Public#2026", "txtPasswordConfirm", "Public#2026");
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM public_user_login WHERE email = '" + email + "'"));
            }
        }

        [Fact]
        public void LockingAPublicUserLocksItsLoginAndUnlockingClearsItsAttempts()
        {
            using (Browser admin = SignInWithSite())
            {
                string email = CreateLogin(admin, "locked");
                // Raising the attempts to 3 gives the lock step something to reset. The search
                // then narrows the list, so the first btnUnlockUser on the page belongs to this
                // user.
                Site.Sql("UPDATE public_user_login SET login_attempts = 3 WHERE email = '" + email + "'");
                admin.Get("/Platform/PublicUser/PublicUserList.aspx").Submit("btnPublicUserSearch", "txtPublicUserSearch", email);

                admin.PostBack(LockButton(admin));
                // is_locked is cast to int and joined to the attempts, so "1|0" means locked with
                // the attempts cleared by that same click.
                Assert.Equal("1|0", Site.Sql("SELECT is_locked::int || '|' || login_attempts FROM public_user_login WHERE email = '" + email + "'"));
                Assert.Contains("User Locked", Regex.Match(admin.Html, @"<input[^>]*btnUnlockUser[^>]*>").Value);

                // The same button toggles back, so a second postback leaves is_locked at 0.
                admin.PostBack(LockButton(admin));
                Assert.Equal("0", Site.Sql("SELECT is_locked::int FROM public_user_login WHERE email = '" + email + "'"));
            }
        }

        [Fact]
        public void FieldMappingIsAddedBetweenTheSitesUserFieldsAndListed()
        {
            using (Browser admin = SignInWithSite())
            {
                // data.sql's user fields J07 company (970002, a text box) and J07 newsletter (970001, a check box)
                admin.Get("/DialogHost.aspx?pconid=23").Submit("btnSave", "ddlSourceFields", "970002", "ddlDestinationFields", "970001");
                Assert.True(admin.Has("Mapping added successfully."), admin.Html);
                admin.Get("/Platform/PublicUser/UserFieldsMapping.aspx");
                Assert.True(admin.Has("J07 company") && admin.Has("J07 newsletter"), admin.Html);
            }
        }

        /// <summary>
        /// Opens the site chooser (pconid=181) and submits the first option whose key parses as an
        /// integer above 0. Placeholder entries with a non-numeric key or a key of 0 are skipped.
        /// First throws if no site qualifies.
        /// </summary>
        private static Browser SignInWithSite()
        {
            Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword);
            browser.Get("/DialogHost.aspx?pconid=181");
            browser.Submit("btnOk", "ddlSite", browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key);
            return browser;
        }

        /// <summary>
        /// Does not check that the save succeeded; callers assert on the list or the table.
        /// </summary>
        private static string CreateLogin(Browser admin, string name)
        {
            string email = name + Run + "@example.com";
            admin.Get("/Platform/PublicUser/PublicUser.aspx").Submit("btnOk", "txtEmail", email, "txtPassword", "Public#2026", "txtPasswordConfirm", "Public#2026");
            return email;
        }

        private static string LockButton(Browser browser)
        {
            // Returns the name attribute of the first control ending in btnUnlockUser, or an empty
            // string when the page has none.
            return Regex.Match(browser.Html, @"name=""([^""]*btnUnlockUser)""").Groups[1].Value;
        }
    }
}
