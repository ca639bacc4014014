/*
 * Holds the shared sign-in helpers and the tests for sign-in, two-factor sign-in, the log page,
 * the shell's site choice and the page-wide access rules. SignIn starts a new Browser and posts
 * the login form. SignInWithSite then picks the seeded site through dialog 181, and SignInWithCode
 * completes the second step with a TOTP code computed from the test user's secret. The test
 * classes here and in the other files start from these helpers. PageRules checks where an admin
 * page sends a user who lacks its operation, a session, or any sign-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using OtpNet;
using Xunit;

namespace EvlaRix.Tests
{
    /// <summary>The users: admin from db/seed.sql, the others from data.sql beside this file.</summary>
    public static class Users
    {
        public const string Admin = "admin";
        public const string AdminPassword = "Admin#2026";
        public const string TwoFactor = "twofactor";
        public const string TwoFactorPassword = "TwoFactor#2026";
        /// <summary>
        /// Its UTF-8 bytes are used as the TOTP key, so it has to equal the secret stored for the
        /// two-factor users.
        /// </summary>
        public const string TwoFactorSecret = "evlarixtestkey";
        public const string TwoFactorOff = "twofactoroff";
        public const string Limited = "limited";
        public const string LimitedPassword = "Limited#2026";

        /// <summary>
        /// No assertion is made here, so a failed sign-in still returns the browser. Callers check
        /// At and Has, and WrongPasswordIsRefused relies on this.
        /// </summary>
        public static Browser SignIn(string userName, string password)
        {
            Browser browser = new Browser();
            browser.Get("Login.aspx").Submit("LoginButton", "UserName", userName, "Password", password);
            return browser;
        }

        /// <summary>Signs in and chooses the seeded site, EvlaRix Demo.</summary>
        public static Browser SignInWithSite(string userName, string password)
        {
            Browser browser = SignIn(userName, password);
            // 181 is the same site-choice dialog as SelectSitePopup below.
            browser.Get("/DialogHost.aspx?pconid=181");
            // Options appears to map option value to text. First throws if no option reads EvlaRix
            // Demo, which stops the test at once.
            browser.Submit("btnOk", "ddlSite", browser.Options("ddlSite").First(o => o.Value == "EvlaRix Demo").Key);
            return browser;
        }

        /// <summary>Signs in a two-factor user: the password, then the current code of the user's secret.</summary>
        public static Browser SignInWithCode(string userName, string password)
        {
            Browser browser = SignIn(userName, password);
            // The password step must leave the browser on the login page with the code field,
            // before a code is sent.
            Assert.True(browser.At("/Login.aspx") && browser.Has("tfaCode"), browser.Html);
            // The code is computed at the current UTC time from the same secret, with OtpNet's
            // default step and length.
            string code = new Totp(Encoding.UTF8.GetBytes(TwoFactorSecret)).ComputeTotp(DateTime.UtcNow);
            return browser.Submit(null, "tfaCode", code);
        }
    }

    // J01: sign in, two-factor sign-in, the log.
    public class J01SignIn
    {
        [Fact]
        public void SeededUserSignsInAndLandsInTheShell()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                Assert.False(browser.At("/Login.aspx"), browser.Url + "\n" + browser.Html);
                Assert.True(browser.Has("siteLink"), browser.Html);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (Browser browser = Users.SignIn(Users.Admin, "Wrong#2026"))
            {
                Assert.True(browser.At("/Login.aspx"), browser.Url.ToString());
                // The refused sign-in left no session, so even the home page sends the browser
                // back to login.
                Assert.True(browser.Get("Default.aspx").At("/Login.aspx"), browser.Url.ToString());
            }
        }

        [Fact]
        public void TwoFactorUserSignsInWithTheCurrentCode()
        {
            using (Browser browser = Users.SignInWithCode(Users.TwoFactor, Users.TwoFactorPassword))
            {
                Assert.False(browser.At("/Login.aspx"), browser.Url + "\n" + browser.Html);
                Assert.True(browser.Has("siteLink"), browser.Html);
            }
        }

        [Fact]
        public void TwoFactorUserTurnsTwoFactorOffAndThenSignsInWithoutACode()
        {
            using (Browser browser = Users.SignInWithCode(Users.TwoFactorOff, Users.TwoFactorPassword))
            {
                browser.Get("Platform/User/TwoFactorAuthentication.aspx").Submit("btnDisableTwoFactorAuth");
                // The disable button is gone once two-factor is off.
                Assert.False(browser.Has("btnDisableTwoFactorAuth"), browser.Html);
            }

            // A fresh browser proves the change was stored: the password alone now reaches the
            // shell.
            using (Browser browser = Users.SignIn(Users.TwoFactorOff, Users.TwoFactorPassword))
            {
                Assert.True(browser.Has("siteLink"), browser.Html);
            }
        }

        [Fact]
        public void LogTesterWritesToTheLogFile()
        {
            string log = Site.LogFile;
            // Remembers the log's length before the request, or 0 if the file does not exist yet.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                browser.Get("LogTester.aspx").Submit("btnLog");

                Assert.True(browser.Has("Error logged successfully"), browser.Html);
                // Skipping the earlier bytes means only text written during this test is searched.
                byte[] written = File.ReadAllBytes(log).Skip((int)before).ToArray();
                Assert.Contains("Test error message from dev team", Encoding.UTF8.GetString(written));
            }
        }
    }

    // J02: the admin shell and its site choice (a dialog of DialogHost.aspx).
    public class J02AdminShell
    {
        private const int SelectSitePopup = 181; // (int)EvlaRix.PopupControl.SelectSite

        [Fact]
        public void ChosenSiteIsNamedInTheShellWithTheMenu()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // Before a site is chosen, the shell shows no main menu.
                Assert.False(browser.Get("Default.aspx").Has("mnuMain"), browser.Html);

                var site = ChooseSite(browser);

                browser.Get("Default.aspx");
                // The page HTML-encodes the site name, so the expected text is encoded the same
                // way.
                Assert.True(browser.Has(WebUtility.HtmlEncode(site.Value)), browser.Html);
                Assert.True(browser.Has("mnuMain"), browser.Html);
            }
        }

        [Fact]
        public void ShellShowsTheUsersMessagesAndThePasswordExpiry()
        {
            using (Browser browser = Users.SignIn(Users.Limited, Users.LimitedPassword))
            {
                ChooseSite(browser);

                browser.Get("Default.aspx");
                Assert.True(browser.Has("Maintenance tonight at 22:00."), browser.Html);
                // The limited user's seeded message and password expiry must both appear in the
                // shell.
                Assert.True(browser.Has("Your password expires in 5 day(s)."), browser.Html);
            }
        }

        private static KeyValuePair<string, string> ChooseSite(Browser browser)
        {
            browser.Get("DialogHost.aspx?pconid=" + SelectSitePopup);
            // Takes the first option whose value parses as a positive number, which skips entries
            // such as "0" or "-1".
            var site = browser.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0);
            browser.Submit("btnOk", "ddlSite", site.Key);
            return site;
        }
    }

    // The rules every admin page keeps (PageBase).
    public class PageRules
    {
        [Fact]
        public void PageRefusesAUserWhoseRolesLackItsOperation()
        {
            using (Browser browser = Users.SignIn(Users.Limited, Users.LimitedPassword))
            {
                Assert.False(browser.At("/Login.aspx"), browser.Html);
                // The limited user is signed in but lacks the log tester's operation, so the page
                // redirects to UnauthorizedAccess.aspx.
                Assert.True(browser.Get("LogTester.aspx").At("/UnauthorizedAccess.aspx"), browser.Url.ToString());
            }
        }

        [Fact]
        public void SignedInUserWhoseSessionEndedGoesToSessionTimeout()
        {
            using (Browser browser = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                // ForgetSession drops only the session. The user counts as signed in but without a
                // session, which leads to SessionTimeout.aspx rather than login.
                browser.ForgetSession();
                Assert.True(browser.Get("LogTester.aspx").At("/SessionTimeout.aspx"), browser.Url.ToString());
            }
        }

        [Fact]
        public void RequestWithoutASessionGoesToSignIn()
        {
            using (Browser browser = new Browser())
            {
                // With no sign-in and no session at all, the page sends the browser to Login.aspx.
                Assert.True(browser.Get("LogTester.aspx").At("/Login.aspx"), browser.Url.ToString());
            }
        }
    }
}
