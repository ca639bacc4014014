/*
 * Backs the admin page that lists platform users, and for super users a second grid of super
 * users, with filtering, paging, sorting and row actions (delete, unlock, disable two-factor).
 * OnLoad rebinds both grids on every request using the sort order and page index kept in
 * ViewState. The grids' row events then run, and after changing data they rebind the affected grid
 * so it shows the result. Each row is filled in by its RowDataBound handler, which reads
 * membership lock state per user and builds popup links keyed by the user id. Role text for the
 * main grid comes from GetCommaSeperatedRoles, whose output differs for super users and site
 * users.
 */
namespace EvlaRix.Platform.User
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Collections.Generic;
    using System.Web.UI.WebControls;

    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Dao.Implementations;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;

    using EvlaRix.ModuleAdmin;
    using EvlaRix.Helpers;

    public partial class UserList : PageBase
    {
        /// <summary>
        /// Page-level service instances, created once per page object and used by every handler on
        /// this page.
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Sort order tokens stored in ViewState and passed through unchanged as the query's
        /// SortOrder.
        /// </summary>
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// Current sort direction, kept in ViewState across postbacks; the sort column itself is
        /// not kept.
        /// </summary>
        private string SortOrder
        {
            get
            {
                // The first read seeds ViewState with "asc", so later reads and the toggle in
                // gvUser_Sorting always find one of the two keys.
                if (this.ViewState["SortOrder"] == null)
                {
                    this.ViewState["SortOrder"] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }

                return (string)this.ViewState["SortOrder"];
            }

            set
            {
                this.ViewState["SortOrder"] = value;
            }
        }

        /// <summary>
        /// Declares this page to PageBase as part of the web user administration subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.WebUserAdmin;
            }
        }

        /// <summary>
        /// The operation reported to PageBase for this page is Read, even though the row commands
        /// change data.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Read;
            }
        }

        /// <summary>
        /// One-based page number kept in ViewState; DisplayUserList turns it into a record range.
        /// </summary>
        private int PageIndex
        {
            get
            {
                // If the stored value prints as an empty string, page 1 is used; otherwise the
                // value is converted with the invariant culture.
                if (string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }

            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Runs before the grid and button events of the same request, so both grids are bound here
        /// first and may be bound again by a handler.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Messages are cleared on every request so text set by an earlier action does not stay
            // on screen.
            this.lblMessage.Text = string.Empty;
            this.lblSuperUserMessage.Text = string.Empty;
            // Event handlers do not survive postbacks, so the pager click handler is attached
            // again on every load.
            this.pgUserList.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);

            // On the first request ViewState has no page index yet; it is set to 1 before
            // DisplayUserList reads it.
            if (!this.IsPostBack)
            {
                this.PageIndex = 1;
            }

            this.DisplayUserData();
            this.DisplaySuperUserData();
        }

        private void DisplayUserData()
        {
            // The add-user popup link gets no extra parameters, unlike the super-user variant,
            // which adds su=yes.
            this.lnkAddUser.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddUser, null);
            // Rebinding on load always sorts by "Id"; a column picked by the user applies only to
            // the bind done inside gvUser_Sorting.
            DisplayUserList("Id");
        }

        private void DisplaySuperUserData()
        {
            // Only super users get the super-user panel; for everyone else it is hidden and its
            // grid is never bound.
            if (AdminContext.IsSuperUser)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("su", "yes");
                this.lnkAddSuperUser.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddUser, parameters);
                this.DisplaySuperUserList();
            }
            else
            {
                this.pnlSuperUser.Visible = false;
            }
        }

        /// <summary>
        /// Builds the search from the name filters, the sort and the current page, binds the main
        /// grid, and sizes the pager from the total count.
        /// </summary>
        private void DisplayUserList(string sortColumn)
        {
            UserInformationCollection userlist = null;
            // The same configured page size sets both the pager and the record range below, so the
            // two stay in step.
            this.pgUserList.RecordsPerPage = Configuration.GetDefaultPageSize();

            var userSearchparameter = new AdminUserListQueryParameter();
            userSearchparameter.FirstName = this.txtFirstName.Text;
            userSearchparameter.LastName = this.txtLastName.Text;
            userSearchparameter.SortColumn = sortColumn;
            userSearchparameter.SortOrder = this.SortOrder;

            // Converts the one-based page number into an inclusive one-based record range. For
            // example, with a page size of 20 and PageIndex 3, StartIndex is (3-1)*20+1 = 41 and
            // EndIndex is 3*20 = 60.
            if (this.PageIndex > 1)
            {
                userSearchparameter.StartIndex = ((this.PageIndex - 1) * Configuration.GetDefaultPageSize()) + 1;
                userSearchparameter.EndIndex = this.PageIndex * Configuration.GetDefaultPageSize();
            }
            else
            {
                userSearchparameter.StartIndex = 1;
                userSearchparameter.EndIndex = Configuration.GetDefaultPageSize();
            }

            // Super users query with SiteId left null; other users are held to the page's SiteId.
            if (AdminContext.IsSuperUser)
            {
                userSearchparameter.SiteId = null;
                userlist = _userService.GetUserInformationCollection(userSearchparameter);
            }
            else
            {
                userSearchparameter.SiteId = this.SiteId;
                userlist = _userService.GetUserInformationCollection(userSearchparameter);
            }

            this.gvUser.DataSource = userlist;
            this.gvUser.DataBind();

            // Create pager footer
            this.pgUserList.TotalRecords = userlist.TotalCount.Value;
            this.pgUserList.CreatePager();
        }

        /// <summary>
        /// Binds the super-user grid with no filter or paging; the pager and name filters apply
        /// only to the main grid.
        /// </summary>
        private void DisplaySuperUserList()
        {
            var superUsers = _userService.GetSupperUsers();
            this.gvSuperUser.DataSource = superUsers;
            this.gvSuperUser.DataBind();
        }

        /// <summary>
        /// Fills one row of the main grid. Header and footer rows have no UserInformation as their
        /// data item, so both blocks below are skipped for them.
        /// </summary>
        protected void gvUser_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var userInformation = e.Row.DataItem as UserInformation;
            User user = null;
            RoleInformationCollection roles = null;

            if (userInformation != null)
            {
                user = userInformation.User;
                roles = userInformation.Roles;
            }

            if (user != null)
            {
                // The "uid" parameter identifies the row's user to the password reset and roles
                // popups.
                var parameters = new Dictionary<string, string>();
                parameters.Add("uid", user.Id.ToString(CultureInfo.InvariantCulture));

                var ltlId = e.Row.FindControl("ltlId") as Literal;
                if (ltlId != null)
                {
                    ltlId.Text = user.Id.ToString(CultureInfo.CurrentCulture);
                }

                var ltlFirstName = e.Row.FindControl("ltlFirstName") as Literal;
                if (ltlFirstName != null)
                {
                    ltlFirstName.Text = user.FirstName;
                }

                var ltlLastName = e.Row.FindControl("ltlLastName") as Literal;
                if (ltlLastName != null)
                {
                    ltlLastName.Text = user.LastName;
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // Users cannot delete themselves: their own row hides the delete button, and
                    // other rows carry the user id as the command argument.
                    if (AdminContext.Current.LoggedUser.Id != user.Id)
                    {
                        lbtnDelete.CommandArgument = user.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Visible = false;
                    }
                }

                var lnkResetPassword = e.Row.FindControl("lnkResetPassword") as HyperLink;
                if (lnkResetPassword != null)
                {
                    lnkResetPassword.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PasswordReset, parameters);
                }

                var lnkRoles = e.Row.FindControl("lnkRoles") as HyperLink;
                if (lnkRoles != null)
                {
                    lnkRoles.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.UserRoles, parameters);
                }

                // Handle lock.
                // Locked out?
                var membershipuser = System.Web.Security.Membership.GetUser(user.AspnetUserId);
                var chkLocked = e.Row.FindControl("chkLocked") as CheckBox;
                if (membershipuser != null && chkLocked != null)
                {
                    if (membershipuser.IsLockedOut)
                    {
                        chkLocked.Checked = true;
                    }

                    var lbtnUnlock = e.Row.FindControl("lbtnUnlock") as LinkButton;
                    if (lbtnUnlock != null)
                    {
                        // The unlock button is shown, with the user id attached, only while the
                        // account is locked out.
                        if (membershipuser.IsLockedOut)
                        {
                            lbtnUnlock.Visible = true;
                            lbtnUnlock.CommandArgument = user.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnUnlock.Visible = false;
                        }
                    }
                }

                var lbtnDisableTwoFactor = e.Row.FindControl("lbtnDisableTwoFactor") as LinkButton;
                if (lbtnDisableTwoFactor != null)
                {
                    // The disable-two-factor button appears only for users who have two-factor
                    // authentication enabled.
                    lbtnDisableTwoFactor.Visible = user.TwoFactorAuthEnabled;
                    lbtnDisableTwoFactor.CommandArgument = user.Id.ToString(CultureInfo.InvariantCulture);
                }

                // Password reset should be disabled if user is locked
                if (membershipuser != null && lnkResetPassword != null)
                {
                    // For a locked-out user the reset link is disabled and its CSS class cleared,
                    // so a reset is not offered until the account is unlocked.
                    if (membershipuser.IsLockedOut)
                    {
                        lnkResetPassword.Enabled = false;
                        lnkResetPassword.CssClass = string.Empty;
                    }
                }

                var username = e.Row.FindControl("lblUserName") as Label;
                if (membershipuser != null && username != null)
                {
                    username.Text = membershipuser.UserName;
                }
            }

            // Roles are shown even when the user entry is missing, as long as the role collection
            // is present.
            if (roles != null)
            {
                var roleString = this.GetCommaSeperatedRoles(roles);

                var ltlAssignedRoles = e.Row.FindControl("ltlAssignedRoles") as Literal;
                if (ltlAssignedRoles != null)
                {
                    ltlAssignedRoles.Text = roleString.ToString();
                }
            }
        }

        /// <summary>
        /// Row commands arrive after OnLoad has bound the grid, so each branch binds the list again
        /// to show its change.
        /// </summary>
        protected void gvUser_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteUser")
            {
                // The command argument is the user id that gvUser_RowDataBound wrote with the
                // invariant culture.
                int userid = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                try
                {
                    _userService.DeleteAdminUser(userid);
                    // Reset pager to first page
                    this.pgUserList.ResetCurrentPage();
                    EvlaRix.ModuleAdmin.Pager pager = new Pager();
                    pager.ResetCurrentPage();
                    this.DisplayUserList("Id");
                }
                catch (VerticalPlatform.Core.Data.ConstraintException)
                {
                    // A ConstraintException from the delete is shown as an error message, and the
                    // list is not rebound.
                    NotifyHelper.SetMessage("Can not delete user associated with other content", "error");
                }
            }
            else if (e.CommandName == "UnlockUser")
            {
                int id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                this.UnlockUser(id);
                this.DisplayUserList("Id");
            }
            else if (e.CommandName == "DisableTwoFactor")
            {
                int userId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                // Clears the two-factor flag and deletes the user's auth tokens.
                this._userService.UpdateUserTwoFactorAuthStatus(userId, false);
                this._userService.DeleteUserAuthToken(userId);
                // If the logged-in admin disabled their own two-factor, the cached user in
                // AdminContext is updated too, so the rest of this session sees the new state.
                if (AdminContext.Current.LoggedUser.Id == userId)
                {
                    AdminContext.Current.LoggedUser.TwoFactorAuthEnabled = false;
                }

                this.DisplayUserList("Id");
            }
        }

        /// <summary>
        /// Unlocks the membership account behind a platform user and reports the result through
        /// NotifyHelper; an unknown user id does nothing.
        /// </summary>
        private void UnlockUser(int userId)
        {
            var user = _userService.GetUser(userId);
            if (user != null)
            {
                var membershipuser = System.Web.Security.Membership.GetUser(user.AspnetUserId);
                // MembershipUser.UnlockUser returns false when the provider could not unlock the
                // account, and that case is shown as an error.
                if (membershipuser.UnlockUser())
                {
                    NotifyHelper.SetMessage("User unlocked.", "ok");
                }
                else
                {
                    NotifyHelper.SetMessage("User unlock failed.", "error");
                }
            }
        }

        /// <summary>
        /// Fills one row of the super-user grid. The data item is a plain User here, so no role
        /// column is built, and the same self-delete and lock rules as the main grid apply.
        /// </summary>
        protected void gvSuperUser_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var user = e.Row.DataItem as User;
            if (user != null)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("uid", user.Id.ToString(CultureInfo.InvariantCulture));

                var lnkResetPassword = e.Row.FindControl("lnkResetPassword") as HyperLink;
                if (lnkResetPassword != null)
                {
                    lnkResetPassword.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PasswordReset, parameters);
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.Current.LoggedUser.Id != user.Id)
                    {
                        lbtnDelete.CommandArgument = user.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Visible = false;
                    }
                }

                // Handle lock.
                // Locked out?
                var membershipuser = System.Web.Security.Membership.GetUser(user.AspnetUserId);
                var chkLocked = e.Row.FindControl("chkLocked") as CheckBox;
                if (membershipuser != null && chkLocked != null)
                {
                    if (membershipuser.IsLockedOut)
                    {
                        chkLocked.Checked = true;
                    }

                    var lbtnUnlock = e.Row.FindControl("lbtnUnlock") as LinkButton;
                    if (lbtnUnlock != null)
                    {
                        if (membershipuser.IsLockedOut)
                        {
                            lbtnUnlock.Visible = true;
                            lbtnUnlock.CommandArgument = user.Id.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            lbtnUnlock.Visible = false;
                        }
                    }
                }

                // Password reset should be disabled if user is locked
                if (membershipuser != null && lnkResetPassword != null)
                {
                    if (membershipuser.IsLockedOut)
                    {
                        lnkResetPassword.Enabled = false;
                        lnkResetPassword.CssClass = string.Empty;
                    }
                }

                var username = e.Row.FindControl("lblUserName") as Label;
                if (membershipuser != null && username != null)
                {
                    username.Text = membershipuser.UserName;
                }

                // MFA disable link only shown when MFA is active in that user account
                var lbtnDisableSUTwoFactor = e.Row.FindControl("lbtnDisableSuperUserTwoFactor") as LinkButton;
                if (lbtnDisableSUTwoFactor != null)
                {
                    lbtnDisableSUTwoFactor.Visible = user.TwoFactorAuthEnabled;
                    lbtnDisableSUTwoFactor.CommandArgument = user.Id.ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Same actions as gvUser_RowCommand, but with super-user command names, and each branch
        /// refreshes only the super-user grid. No pager is involved.
        /// </summary>
        protected void gvSuperUser_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSuperUser")
            {
                int userid = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                try
                {
                    _userService.DeleteAdminUser(userid);
                    this.DisplaySuperUserList();
                }
                catch (VerticalPlatform.Core.Data.ConstraintException)
                {
                    NotifyHelper.SetMessage("Can not delete user associated with other content", "error");
                }
            }
            else if (e.CommandName == "UnlockSuperUser")
            {
                int id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                this.UnlockUser(id);
                this.DisplaySuperUserList();
            }
            else if (e.CommandName == "DisableSuperUserTwoFactorAuth")
            {
                int userId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                this._userService.UpdateUserTwoFactorAuthStatus(userId, false);
                this._userService.DeleteUserAuthToken(userId);
                if (AdminContext.Current.LoggedUser.Id == userId)
                {
                    AdminContext.Current.LoggedUser.TwoFactorAuthEnabled = false;
                }

                this.DisplaySuperUserList();
            }
        }

        /// <summary>
        /// Builds the role column's markup. Site users get role names joined by ", ". Super users
        /// get an HTML block per site, with names grouped by the role's site and site-less roles
        /// listed under "All Sites". A null collection gives an empty string.
        /// </summary>
        private string GetCommaSeperatedRoles(RoleInformationCollection roleInformationList)
        {
            string roles = string.Empty;

            if (roleInformationList != null)
            {
                Role role = null;
                var roleString = new StringBuilder();
                var siteRoles = new Dictionary<int, string>();
                int count = 0;
                foreach (RoleInformation roleInformation in roleInformationList)
                {
                    // The counter counts every entry, including ones with no Role, and is compared
                    // with the collection size to decide whether a separator follows the name.
                    count++;
                    role = roleInformation.Role;
                    if (role != null)
                    {
                        if (AdminContext.IsSuperUser)
                        {
                            if (roleInformation.UserRole != null)
                            {
                                string siteRolesString = string.Empty;
                                // A role with no SiteId is stored under key -1, which stands for
                                // all sites; other roles are stored under their own SiteId. For
                                // example, Admin (no site), Editor (site 5) and Viewer (site 5)
                                // give {-1: "Admin", 5: "Editor, Viewer"}.
                                if (!roleInformation.UserRole.SiteId.HasValue)
                                {
                                    if (siteRoles.ContainsKey(-1))
                                    {
                                        siteRolesString = siteRoles[-1] + ", " + role.Name;
                                        siteRoles[-1] = siteRolesString;
                                    }
                                    else
                                    {
                                        siteRolesString = role.Name;
                                        siteRoles.Add(-1, siteRolesString);
                                    }
                                }
                                else
                                {
                                    if (siteRoles.ContainsKey(roleInformation.UserRole.SiteId.Value))
                                    {
                                        siteRolesString = siteRoles[roleInformation.UserRole.SiteId.Value] + ", " + role.Name;
                                        siteRoles[roleInformation.UserRole.SiteId.Value] = siteRolesString;
                                    }
                                    else
                                    {
                                        siteRolesString = role.Name;
                                        siteRoles.Add(roleInformation.UserRole.SiteId.Value, siteRolesString);
                                    }
                                }
                            }
                        }
                        else
                        {
                            roleString.Append(role.Name);
                            if (roleInformationList.Count > count)
                            {
                                roleString.Append(", ");
                            }
                        }
                    }
                }

                // The "All Sites" block is written first. The remaining sites follow in the
                // dictionary's key order, each shown by site name.
                if (AdminContext.IsSuperUser)
                {
                    Site site = null;
                    if (siteRoles.ContainsKey(-1))
                    {
                        roleString.AppendFormat("<div class='siteRole'><div class='site'>All Sites : </div><div>{0}</div></div>", siteRoles[-1]);
                    }

                    foreach (int siteId in siteRoles.Keys)
                    {
                        if (siteId != -1)
                        {
                            site = this._siteService.GetSite(siteId);
                            // Sites that GetSite cannot find are left out, along with the roles
                            // grouped under them.
                            if (site != null)
                            {
                                roleString.AppendFormat("<div class='siteRole'><div class='site'>{0} :</div><div>{1}</div></div>", site.Name, siteRoles[siteId]);
                            }
                        }
                    }
                }

                roles = roleString.ToString();
            }

            return roles;
        }

        /// <summary>
        /// Called by the pager's click event; it copies the pager's current page into ViewState and
        /// rebinds the main grid.
        /// </summary>
        protected void pageIndex_Click()
        {
            this.PageIndex = this.pgUserList.CurrentPageNumber;
            this.DisplayUserList("Id");
        }

        protected void btnfilter_Click(object sender, EventArgs e)
        {
            // Both branches go back to page 1 and rebind with the entered filters. With both name
            // fields empty the full list is shown, along with a prompt to enter a name.
            if (string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtFirstName.Text))
            {
                this.PageIndex = 1;
                this.pgUserList.ResetCurrentPage();
                this.DisplayUserList("Id");
                NotifyHelper.SetMessage("Please provide a user name to filter with.", "error");
            }
            else
            {
                this.PageIndex = 1;
                this.pgUserList.ResetCurrentPage();
                this.DisplayUserList("Id");
            }
        }

        /// <summary>
        /// Clears both name filters and returns to the first page of the unfiltered list.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            this.txtFirstName.Text = string.Empty;
            this.txtLastName.Text = string.Empty;
            this.PageIndex = 1;
            this.pgUserList.ResetCurrentPage();
            this.DisplayUserList("Id");
        }

        /// <summary>
        /// Every sort click flips the direction, whatever column is clicked. Only this bind uses
        /// the chosen column; later reloads and page clicks sort by "Id" in the flipped direction.
        /// </summary>
        protected void gvUser_Sorting(object sender, GridViewSortEventArgs e)
        {
            if (this.SortOrder == AscendingSortOrderKey)
            {
                this.SortOrder = DescendingSortOrderKey;
            }
            else if (this.SortOrder == DescendingSortOrderKey)
            {
                this.SortOrder = AscendingSortOrderKey;
            }

            DisplayUserList(e.SortExpression);
        }
    }
}
