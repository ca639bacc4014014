/*
 * Tests admin user and role management by driving the AddUser and AdminUserRole dialogs and the
 * UserPermissions page as the admin, then signing in as the created user in a second Browser. A
 * role must exist before a user can take it, since AddUser finds the role's checkbox by its label
 * text. Role ids and box names are read from the rendered HTML with regexes, so they depend on its
 * exact markup.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J08: admin users, roles and permissions (~/Platform/User/).
    public class J08UserTests
    {
        private const int AddUserPopup = 47;        // (int)EvlaRix.PopupControl.AddUser
        private const int AdminUserRolePopup = 51;  // (int)EvlaRix.PopupControl.AdminUserRole
        private const int WebUserAdmin = 86;        // AdminSubsystem.WebUserAdmin: UserList's subsystem
        private const int Read = 30;                // AdminOperation.Read: UserList's operation

        // Names of this run (the tests may run again on the same database).
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsAUserWithARoleWhoThenSignsIn()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                AddRole(admin, "Authors " + Run);
                AddUser(admin, "author" + Run, "Authors " + Run);

                admin.Get("/Platform/User/UserList.aspx");
                Assert.True(admin.Has("author" + Run) && admin.Has("Authors " + Run), admin.Html);
            }

            // Signing in counts as working if the user does not end up on Login.aspx.
            using (Browser user = Users.SignIn("author" + Run, "Author#2026"))
            {
                Assert.False(user.At("/Login.aspx"), user.Html);
            }
        }

        [Fact]
        public void RolesPermissionsDecideThePagesItsUserReaches()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                string roleId = AddRole(admin, "Readers " + Run);
                admin.Get("/Platform/User/UserPermissions.aspx?rlid=" + roleId);
                // read is the full input name of the Read box in the WebUserAdmin row.
                string read = OperationBox(admin, WebUserAdmin, Read);
                // Tag returns the raw input tag, so the new role's box must not carry checked.
                Assert.DoesNotContain("checked", Tag(admin, read));
                // The unticked box's name is set to its own value, so it posts as a ticked box
                // would. FieldName finds the name among all inputs, not only the posted fields.
                admin.Submit("btnSavePermission", read, Read.ToString());

                admin.Get("/Platform/User/UserPermissions.aspx?rlid=" + roleId);
                Assert.Contains("checked", Tag(admin, read));
                AddUser(admin, "reader" + Run, "Readers " + Run);
            }

            using (Browser user = Users.SignInWithSite("reader" + Run, "Author#2026"))
            {
                // Get follows redirects, so At checks where the user ended. The permitted UserList
                // stays put, while the role page leads to UnauthorizedAccess.
                Assert.True(user.Get("/Platform/User/UserList.aspx").At("/Platform/User/UserList.aspx"), user.Url.ToString());
                Assert.True(user.Get("/Platform/User/AddEditUserRoles.aspx").At("/UnauthorizedAccess.aspx"), user.Url.ToString());
            }
        }

        /// <summary>Adds the role through its dialog; its id from the role list.</summary>
        private static string AddRole(Browser admin, string name)
        {
            admin.Get("/DialogHost.aspx?pconid=" + AdminUserRolePopup).Submit("btnSave", "txtRoleName", name);
            admin.Get("/Platform/User/AddEditUserRoles.aspx");
            // After the name's cell, the lazy .*? takes the first rlid= that follows, and returns
            // an empty string if there is none.
            return Regex.Match(admin.Html, Regex.Escape(name) + @"</td>.*?rlid=(\d+)", RegexOptions.Singleline).Groups[1].Value;
        }

        private static void AddUser(Browser admin, string userName, string role)
        {
            admin.Get("/DialogHost.aspx?pconid=" + AddUserPopup);
            // The pattern captures the checkbox's name and value from the list item labelled with
            // the role. The literal order of name, value, self-closing tag and label must match
            // the rendered markup.
            Match box = Regex.Match(admin.Html, @"name=""([^""]*chkRoles\$\d+)"" value=""(\d+)"" /><label[^>]*>" + Regex.Escape(role) + "<");
            // The box's captured name and value are added as one more field pair, which ticks the
            // role.
            admin.Submit("btnSave", "txtUsername", userName, "txtPassword", "Author#2026", "txtConfirmPassword", "Author#2026",
                "txtFirstName", "Test", "txtLastName", userName, "txtEmail", userName + "@evlarix.example", box.Groups[1].Value, box.Groups[2].Value);
            // A response that still shows txtUsername counts as a failed add.
            Assert.False(admin.Has("txtUsername"), admin.Html);
        }

        /// <summary>The name of the operation's box in the subsystem's row of UserPermissions.</summary>
        private static string OperationBox(Browser browser, int subsystemId, int operationId)
        {
            // Captures the name prefix in front of hdnSubsystemId in the row whose hidden value is
            // the subsystem id. The operation boxes of that row share this prefix.
            string row = Regex.Match(browser.Html, @"name=""([^""]*)hdnSubsystemId"" value=""" + subsystemId + @"""").Groups[1].Value;
            // The optional checked="checked" lets the same pattern find the box whether or not it
            // is ticked.
            return Regex.Match(browser.Html, @"name=""(" + Regex.Escape(row) + @"chklOperations\$\d+)"" (?:checked=""checked"" )?value=""" + operationId + @"""").Groups[1].Value;
        }

        private static string Tag(Browser browser, string name)
        {
            return Regex.Match(browser.Html, @"<input[^>]*name=""" + Regex.Escape(name) + @"""[^>]*>").Value;
        }
    }
}
