/*
 * Lets the logged-in admin user manage their own two-factor authentication. OnLoad labels the
 * configure link and shows the disable button only while the user's TwoFactorAuthEnabled flag is
 * set. The disable handler clears that flag through the user service, deletes the user's auth
 * token, then updates the same controls and the in-memory flag.
 */
using Google.Authenticator;
using System;
using System.Web;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.User
{
    public partial class TwoFactorAuthentication : PageBase
    {
        private IUserService _userService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.UserService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Users;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Two-Factor Authentication";

            lnkConfigureAuthenticatorApp.NavigateUrl =
                 Navigation.GetPopupNavigationUrl(PopupControl.ConfigureTwoFactorAuthentication);

            VerticalPlatform.Core.Data.Entities.User targetUser = AdminContext.Current.LoggedUser;
            
            // Both branches set the link text and the button visibility, so the page follows the
            // flag on every load, including postbacks.
            if (targetUser.TwoFactorAuthEnabled)
            {
                lnkConfigureAuthenticatorApp.Text = "Reconfigure Authenticator App";
                btnDisableTwoFactorAuth.Visible = true;
            }
            else
            {
                lnkConfigureAuthenticatorApp.Text = "Configure Authenticator App";
                btnDisableTwoFactorAuth.Visible = false;
            }
        }

        protected void btnDisableTwoFactorAuth_Click(object sender, EventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.User targetUser = AdminContext.Current.LoggedUser;
            _userService.UpdateUserTwoFactorAuthStatus(targetUser.Id, false);
            _userService.DeleteUserAuthToken(targetUser.Id);
            // In ASP.NET, OnLoad runs before postback event handlers, so the controls still show
            // the enabled state here and must be reset by hand.
            btnDisableTwoFactorAuth.Visible = false;
            lnkConfigureAuthenticatorApp.Text = "Configure Authenticator App";
            // Keeps the context's user flag in step with the stored status for later reads.
            VerticalPlatform.Admin.Web.AdminContext.Current.LoggedUser.TwoFactorAuthEnabled = false;
        }
    }
}
