/*
 * Signs admin users in through up to two stages on one page. When Active Directory is enabled, the
 * domain credentials are checked first, the user's group names are mapped to enabled roles, and
 * any role found creates an AdminContext and issues the forms cookie. Otherwise the password is
 * checked against a pattern and the membership provider. A user with two-factor enabled either
 * skips the code prompt, if a remembered code is under 14 days old, or is shown the tfa panel,
 * with the user name kept in session. ValidateTwoFactorAuth reads that name on the next postback,
 * and both routes end in LoginUser.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Google.Authenticator;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Used by the password and code steps; the directory path creates its own UserService
        /// instead.
        /// </summary>
        private IUserService _userService = ServiceFactory.CreateService<UserService>();
        /// <summary>
        /// With remember-me checked at the code step, later password logins skip the code until
        /// this many days have passed. The checkbox tooltip shows the same value.
        /// </summary>
        private const int TwoFactorAuthRememberMeDays = 14;
        /// <summary>
        /// Session key carrying the user name from the password step to the code step. It is set
        /// only after the password has been accepted.
        /// </summary>
        private const string PendingTwoFactorUserNameKey = "PendingTwoFactorUserName";

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // OnLoad runs on every request, postbacks included, so the code panel and its error
            // label start hidden and only the handlers later in the same request reveal them.
            tfa.Visible = false;
            lblTfaError.Visible = false;
            lgnLogin.Focus();
            lnkCancel.NavigateUrl = "Login.aspx";
            cbxRememberMe.ToolTip = string.Format("This will keep you logged in for {0} days", TwoFactorAuthRememberMeDays);
        }

        /// <summary>
        /// LinkDemand makes immediate callers hold directory services permission, since this
        /// handler can reach Active Directory through IsValidLogin.
        /// </summary>
        [DirectoryServicesPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = false)]
        protected void lgnLogin_Authenticate(object sender, AuthenticateEventArgs e)
        {
            // A directory attempt that fails, finds no enabled roles or throws ProviderException
            // falls through to the membership check below instead of ending the login.
            if (Configuration.GetActiveDirectyEnable())
            {
                try
                {
                    List<string> domainUserGroupList = null;
                    if (IsValidLogin(lgnLogin.UserName, lgnLogin.Password, out domainUserGroupList))
                    {
                        UserService userService = ServiceFactory.CreateService<UserService>();
                        // Domain group names become AD group role mappings, and those mappings
                        // become the enabled roles that decide whether this path logs in.
                        ADGroupRoleCollection enableUserADGroupRoles = userService.GetUserADGroupRoleMappings(domainUserGroupList.AsReadOnly());
                        UserRoleCollection enableADUserRoles = userService.GetEnableADUserRoles(enableUserADGroupRoles);
                        // No membership record backs this user: only the typed name is set, and
                        // the group mappings are handed to AdminContext alongside the roles.
                        User loggedUser = new User() { FirstName = lgnLogin.UserName};

                        if (enableADUserRoles.Count > 0)
                        {
                            AdminContext.Create(loggedUser, enableADUserRoles, enableUserADGroupRoles);
                            FormsAuthentication.RedirectFromLoginPage(lgnLogin.UserName, false);
                            return;
                        }
                    }
                }
                catch (ProviderException ex)
                {
                    Log.Error(ex);
                }
            }
            // The pattern is checked first, so a password outside it never reaches the provider.
            // With no configured pattern, a 3-character password is rejected here.
            if (ValidatePasswordRegex(lgnLogin.Password,Configuration.AdminLoginPasswordRegex) && Membership.ValidateUser(lgnLogin.UserName, lgnLogin.Password))
            {
                MembershipUser aspnetUser = Membership.GetUser(lgnLogin.UserName);

                // The provider's user key is cast to Guid to find the platform user record.
                User user = _userService.GetUser((Guid)aspnetUser.ProviderUserKey);

                if (user.TwoFactorAuthEnabled)
                {
                    // Verify the stored token is within the remember me period
                    UserToken authToken = _userService.GetAuthTokenForUserByUserId(user.Id);
                    if (authToken.IsRememberMeEnabled)
                    {
                        // A null timestamp becomes DateTime.MinValue and so gives a huge day
                        // count, forcing the prompt. Example: authenticated 15 days ago gives 15
                        // >= 14, so the code is asked again; 13.5 days logs straight in.
                        double daysSinceAuthenticated = (DateTime.UtcNow - authToken.LastAuthenticatedTimestamp.GetValueOrDefault()).TotalDays;
                        if (daysSinceAuthenticated >= TwoFactorAuthRememberMeDays)
                        {
                            // Need to authenticate again
                            Session[PendingTwoFactorUserNameKey] = aspnetUser.UserName;
                            // The password form is hidden and the code panel shown; the submitted
                            // code comes back to ValidateTwoFactorAuth.
                            form1.Visible = false;
                            tfa.Visible = true;
                        }
                        else
                        {
                            // User is good
                            LoginUser(aspnetUser, user);
                        }
                    }
                    else
                    {
                        // Need to verify token
                        Session[PendingTwoFactorUserNameKey] = aspnetUser.UserName;
                        form1.Visible = false;
                        tfa.Visible = true;
                    }
                }
                else
                {
                    // Two Factor Auth is not enabled aka User is good
                    LoginUser(aspnetUser, user);
                }
            }
            else
            {
                // Only a locked-out account gets a custom message; every other failure keeps the
                // Login control's own failure text.
                MembershipUser aspnetUser = Membership.GetUser(lgnLogin.UserName);
                if (aspnetUser != null && aspnetUser.IsLockedOut)
                {
                    lgnLogin.FailureText = "This account has been locked due to multiple failed login attempts. Please contact " + Configuration.LockedAccountsContactAdmin + " to unlock it.";
                }
            }
        }

        /// <summary>
        /// Handles the code submission; the Login control is not used here, so the user name can
        /// only come from session.
        /// </summary>
        protected void ValidateTwoFactorAuth(object sender, EventArgs e)
        {
            // The user name comes from the password step of this session
            string pendingUserName = Session[PendingTwoFactorUserNameKey] as string;
            if (String.IsNullOrEmpty(pendingUserName))
            {
                // No pending name, for example when the session has expired, means nothing is done
                // and the panel stays hidden.
                return;
            }

            MembershipUser aspnetUser = Membership.GetUser(pendingUserName);
            if (aspnetUser == null)
            {
                // The stored name no longer resolves to a membership user, so the stale key is
                // dropped.
                Session.Remove(PendingTwoFactorUserNameKey);
                return;
            }

            User user = _userService.GetUser((Guid)aspnetUser.ProviderUserKey);

            // Get the secret and validate the token the global authenticator
            UserToken userToken = _userService.GetAuthTokenForUserByUserId(user.Id);
            TwoFactorAuthenticator authenticator = new TwoFactorAuthenticator();
            // The stored per-user secret and the typed code go to the authenticator; no password
            // is checked again at this step.
            bool isAuthenticated = authenticator.ValidateTwoFactorPIN(userToken.Token, tfaCode.Text);
            if (isAuthenticated)
            {
                // Update remember me and authentication time
                userToken.IsRememberMeEnabled = cbxRememberMe.Checked;
                userToken.LastAuthenticatedTimestamp = DateTime.UtcNow;
                _userService.SaveUserToken(userToken);
                // Removing the key after a success means another code login from this session
                // needs a new password step.
                Session.Remove(PendingTwoFactorUserNameKey);

                // User is good
                LoginUser(aspnetUser, user);
            }
            else
            {
                // These were hidden again by OnLoad on this postback, so the panel and error are
                // re-shown for another try.
                tfa.Visible = true;
                lblTfaError.Visible = true;
            }
        }

        private void LoginUser(MembershipUser aspnetUser, User user)
        {
            UserRoleCollection userRoles = _userService.GetEnableUserRoles(user.Id);
            // A superuser logs in even with no enabled roles; anyone else without roles gets no
            // context and no redirect, so the page simply stays.
            if (user.IsSupperUser || userRoles.Count > 0)
            {
                // set current user and role
                AdminContext.Create(user, userRoles);
                if (!user.IsSupperUser)
                {
                    // Example: PasswordValidDuration 90, password changed 85 days ago, leaves 5
                    // days; with a notification duration of 7, the flags below are set. An already
                    // expired password gives a negative count, which also sets them.
                    int days = (DateTime.Now - Convert.ToDateTime(aspnetUser.LastPasswordChangedDate)).Days;
                    int daysLeftToChangePassword = Configuration.PasswordValidDuration - days;
                    if (daysLeftToChangePassword <= Configuration.PasswordExpirationNotificationDuration)
                    {
                        AdminContext.Current.IsUserPasswordChangeRequired = true;
                        AdminContext.Current.DaysLeftToChangePassword = daysLeftToChangePassword;
                    }
                }
                // The false argument issues a non-persistent cookie; remember-me only affects the
                // code prompt.
                FormsAuthentication.RedirectFromLoginPage(aspnetUser.UserName, false);
            }
        }

        /// <summary>
        /// Returns whether the domain accepts the credentials and, when it does, fills
        /// domainUserGroups with the user's group names. The two branches differ only in whether
        /// the context binds with the configured service account or with the process identity.
        /// </summary>
        private static bool IsValidLogin(string userName, string password, out List<string> domainUserGroups)
        {
            bool isValid = false;
            // Assigned up front, so the out list is empty rather than null whenever validation
            // fails.
            domainUserGroups = new List<string>();
            string regexPattern = Configuration.AdminLoginPasswordRegex;
            // The same password pattern as the membership path is checked here, before any
            // directory call.
            if (!ValidatePasswordRegex(password, regexPattern))
                return isValid;
            if (String.IsNullOrEmpty(Configuration.ActiveDirectyUser) || String.IsNullOrEmpty(Configuration.ActiveDirectyPassword))
            {
                // Directory calls run under the application's process identity, not the identity
                // of the incoming request.
                using (HostingEnvironment.Impersonate())
                {
                    // check user credentials in Active Directory.
                    using (var ctx = new PrincipalContext(ContextType.Domain, Configuration.GetActiveDirectoryDomain())
                        )
                    {
                        isValid = ctx.ValidateCredentials(userName, password);
                        if (isValid)
                        {

                            // retrieve user details from Active Directory
                            using (var user = UserPrincipal.FindByIdentity(ctx, userName))
                            {
                                PrincipalSearchResult<Principal> domainGroups = user.GetGroups();

                                foreach (Principal group in domainGroups)
                                {
                                    domainUserGroups.Add(group.Name);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                using (HostingEnvironment.Impersonate())
                {
                    // check user credentials in Active Directory.
                    using (var ctx = new PrincipalContext(ContextType.Domain, Configuration.GetActiveDirectoryDomain(), Configuration.ActiveDirectyUser, Configuration.ActiveDirectyPassword)
                        )
                    {
                        isValid = ctx.ValidateCredentials(userName, password);
                        if (isValid)
                        {

                            // retrieve user details from Active Directory
                            using (var user = UserPrincipal.FindByIdentity(ctx, userName))
                            {
                                PrincipalSearchResult<Principal> domainGroups = user.GetGroups();

                                foreach (Principal group in domainGroups)
                                {
                                    domainUserGroups.Add(group.Name);
                                }


                            }
                        }
                    }
                }
            }
            return isValid;
        }

        private static bool ValidatePasswordRegex(string password, string regexPattern)
        {
            if (String.IsNullOrEmpty(regexPattern))
            {
                // Fallback when no pattern is configured: any 4 to 25 characters apart from line
                // breaks.
                regexPattern = @"^.{4,25}$";
            }
             Regex regEx = new Regex(regexPattern);
            // Match succeeds if the pattern matches anywhere, so a configured pattern without
            // anchors allows a partial match; the fallback is anchored.
            Match match = regEx.Match(password);
            return match.Success;
        }
    }
}
