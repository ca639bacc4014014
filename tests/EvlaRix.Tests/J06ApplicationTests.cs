/*
 * Tests the application settings page, the pconid=3 message dialog with its list, and the user
 * field list through a Browser signed in as the admin. Messages and fields get random names so
 * that their rows can be found by regex in the list HTML. A row's amid or its delete link's
 * __doPostBack target is taken after the name, and never past that row's </tr>. Ids found this
 * way, or read by Site.Sql, are spliced into later URLs and fields, so each step depends on the
 * one before it.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J06: application settings, application messages (AddApplicationMessage, pconid 3) and form fields.
    public class J06Application
    {
        [Fact]
        public void SavedApplicationSettingIsShownAgain()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A fresh host name for each run keeps the reload check from passing on a value
                // saved earlier.
                string url = "http://admin-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".example/";
                // maxScore is matched as a whole input name or as a name ending in $maxScore, and
                // Submit throws if neither is on the page.
                browser.Get("/Platform/ApplicationSettings.aspx").Submit("btnSave", "txtAdminWebsiteUrl", url, "maxScore", "120");
                Assert.True(browser.Has("Application settings saved."), browser.Html);

                browser.Get("/Platform/ApplicationSettings.aspx");
                // This checks the raw attribute text of the rendered input, not a posted value.
                Assert.True(browser.Has("value=\"" + url + "\""), browser.Html);
                Assert.True(browser.Has("value=\"120\""), browser.Html);
            }
        }

        [Fact]
        public void MessageIsAddedChangedAndDeleted()
        {
            string text = "Release " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                browser.Get("/DialogHost.aspx?pconid=3").Submit("btnSave", "txtMessage", text, "txtEndDate", "12/31/2030");
                browser.Get("/Platform/ApplicationMessages.aspx");
                // The tempered (?:(?!</tr>).)*? keeps the lazy scan inside the row holding the
                // text, so amid= comes from this message's own row. If nothing matches, messageId
                // is empty.
                string messageId = Regex.Match(browser.Html, Regex.Escape(text) + @"(?:(?!</tr>).)*?amid=(\d+)", RegexOptions.Singleline).Groups[1].Value;

                browser.Get("/DialogHost.aspx?pconid=3&amid=" + messageId);
                // The end date given on add must come back in the edit dialog's box.
                Assert.True(browser.Has("value=\"12/31/2030\""), browser.Html);
                // Only txtMessage is set, and every other field goes back as the dialog shows it.
                browser.Submit("btnSave", "txtMessage", text + " changed");

                // Saved again as it stands, the message keeps its text (a multi-line box posts back exactly what it was given).
                browser.Get("/DialogHost.aspx?pconid=3&amid=" + messageId).Submit("btnSave");
                // The rendered area puts a line break before the text, which is why the expected
                // string starts with \n. Fields() drops that one break when posting.
                Assert.Contains("\n" + text + " changed</textarea>", browser.Get("/DialogHost.aspx?pconid=3&amid=" + messageId).Html);
                // Get returns the same Browser, so browser.Html in the failure message is this
                // list page.
                Assert.True(browser.Get("/Platform/ApplicationMessages.aspx").Has(text + " changed"), browser.Html);

                // PostBack is given the full name of the delete LinkButton from the message's row
                // and puts it in __EVENTTARGET. [^&]* stops at the &#39; that closes the encoded
                // argument.
                browser.PostBack(Regex.Match(browser.Html, Regex.Escape(text) + @"(?:(?!</tr>).)*?__doPostBack\(&#39;([^&]*lbtnDelete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.True(browser.Has("Message deleted successfully."), browser.Html);
                // Has matches case-insensitive substrings, so this also fails if the changed text
                // remained.
                Assert.False(browser.Get("/Platform/ApplicationMessages.aspx").Has(text), browser.Html);
            }
        }

        [Fact]
        public void ChangedMessageWhoseStartFollowsItsEndIsNotReportedSaved()
        {
            string text = "Outage " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                browser.Get("/DialogHost.aspx?pconid=3").Submit("btnSave", "txtMessage", text, "txtEndDate", "12/31/2030");
                // The random suffix makes the message text unique to this run, so the query finds
                // this test's message.
                string messageId = Site.Sql("SELECT application_message_id FROM application_message WHERE message_text = '" + text + "'");

                // Only the start date changes, to a day after the saved end date, while every
                // other field posts back as shown.
                browser.Get("/DialogHost.aspx?pconid=3&amid=" + messageId).Submit("btnSave", "txtStartDate", "01/31/2031");
                // The error text alone would not prove the save was skipped, so the success text
                // must also be absent.
                Assert.True(browser.Has("Start and End dates are not correct") && !browser.Has("Message saved successfully"), browser.Html);
            }
        }

        [Fact]
        public void DisabledUserFieldIsEnabledByItsToggle()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // fctid 12: the registration form's (user) fields; its one field comes from data.sql.
                browser.Get("/Platform/Field.aspx?fctid=12&ctid=14&cid=0&ltid=0");
                // EnableImage reads the first .gif image name that follows the text Nickname.
                Assert.Equal("Disabled", EnableImage(browser, "Nickname"));

                // PostBack targets the first __doPostBack control on the page whose name ends in
                // lbtnEnable.
                browser.PostBack("lbtnEnable");
                Assert.Equal("Enabled", EnableImage(browser, "Nickname"));
            }
        }

        [Fact]
        public void UserFieldIsDeletedFromTheList()
        {
            string text = "Field " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Added as the page's script adds a user field (fctid 12) of the site.
                browser.PostJson("/Services/FormService.asmx/SaveField", "{\"field\":{\"Id\":0,\"SiteId\":" + Site.Sql("SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo'") +
                    ",\"FieldText\":\"" + text + "\",\"FieldTextAbbreviation\":\"\",\"FieldType\":21,\"FieldContentType\":12,\"Enabled\":true}}");
                browser.Get("/Platform/Field.aspx?fctid=12&ctid=14&cid=0&ltid=0");
                Assert.True(browser.Has(text), browser.Html);

                // The new field's delete link is found in its own row, as with messages; Nickname
                // must survive the delete.
                browser.PostBack(Regex.Match(browser.Html, Regex.Escape(text) + @"(?:(?!</tr>).)*?__doPostBack\(&#39;([^&]*lbtnDelete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.True(browser.Has("Nickname"), browser.Html);
                Assert.False(browser.Has(text), browser.Html);

                // A field in use (mapped to data.sql's J07 newsletter, 970001) stays, with the page's message.
                browser.PostJson("/Services/FormService.asmx/SaveField", "{\"field\":{\"Id\":0,\"SiteId\":" + Site.Sql("SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo'") +
                    ",\"FieldText\":\"" + text + " mapped\",\"FieldTextAbbreviation\":\"\",\"FieldType\":21,\"FieldContentType\":12,\"Enabled\":true}}");
                // Both selects get raw values: the new field's id for the source and a fixed id
                // for the destination.
                browser.Get("/DialogHost.aspx?pconid=23").Submit("btnSave", "ddlSourceFields", Site.Sql("SELECT field_id FROM field WHERE field_name = '" + text + " mapped'"), "ddlDestinationFields", "970001");
                browser.Get("/Platform/Field.aspx?fctid=12&ctid=14&cid=0&ltid=0");
                // Adding " mapped" ties the match to the second field's row.
                browser.PostBack(Regex.Match(browser.Html, Regex.Escape(text) + @" mapped(?:(?!</tr>).)*?__doPostBack\(&#39;([^&]*lbtnDelete)", RegexOptions.Singleline).Groups[1].Value);
                Assert.True(browser.Has("The field is in use (filled in by users or mapped) and can not be deleted."), browser.Html);
                Assert.True(browser.Has(text + " mapped"), browser.Html);
            }
        }

        [Fact]
        public void MessagesOfTheOtherApplicationsLeaveTheShellWorking()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The dialog makes Patient and Physician messages; the shell shows only the admin site's (four others broke every page).
                for (int i = 0; i < 4; i++)
                {
                    // Four messages are added, with texts ending in 0 to 3, and no end date is
                    // set.
                    browser.Get("/DialogHost.aspx?pconid=3").Submit("btnSave", "txtMessage", "Patient notice " + i);
                }

                browser.Get("/Default.aspx");
                Assert.True(browser.Has("EvlaRix administration"), browser.Html);
                // Has matches case-insensitive substrings, so any of the four notices would fail
                // this check.
                Assert.False(browser.Has("Patient notice"), browser.Html);
            }
        }

        /// <summary>The image (Enabled or Disabled) of the enable toggle in the field's row.</summary>
        private static string EnableImage(Browser browser, string fieldText)
        {
            // Singleline lets .*? cross line breaks. If the field's row has no .gif, the match
            // runs into a later row.
            return Regex.Match(browser.Html, Regex.Escape(fieldText) + @".*?/Images/(\w+)\.gif", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
