/*
 * Sets a new password for the platform user whose id arrives in the "uid" query string. Validate
 * requires a non-empty password that matches its confirmation and reports the first failure
 * through OnDialogEvent. OnSave resets the linked membership account to a generated password, then
 * changes it from that to the entered text, again reporting the outcome through OnDialogEvent.
 */
namespace EvlaRix.Platform.User
{
    using System;
    using System.Globalization;
    using System.Web.UI.WebControls;

    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;

    public partial class PasswordReset : DialogBase
    {
        /// <summary>
        /// Both boxes are compared after trimming, so leading or trailing spaces never cause a
        /// mismatch.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(this.txtPassword.Text.Trim()))
            {
                isValid = false;
                this.OnDialogEvent(this, DialogEventResult.ValidationFailed, "Password required.");
            }
            else if (!this.txtPassword.Text.Trim().Equals(this.txtConfirmPassword.Text.Trim()))
            {
                isValid = false;
                this.OnDialogEvent(this, DialogEventResult.ValidationFailed, "Passwords mismatch.");
            }

            return isValid;
        }

        public override void OnSave()
        {
            if (!string.IsNullOrEmpty(this.Request.QueryString["uid"]))
            {
                var userService = ServiceFactory.CreateService<UserService>();
                // A uid that is not an integer makes int.Parse throw.
                int uid = int.Parse(this.Request.QueryString["uid"], CultureInfo.InvariantCulture);
                User user = userService.GetUser(uid);
                if (user != null)
                {
                    var membershipuser = System.Web.Security.Membership.GetUser(user.AspnetUserId);
                    // ChangePassword needs the current password, which is unknown here, so a reset
                    // first produces a known one to change from.
                    string newPassword = membershipuser.ResetPassword();
                    if (!string.IsNullOrEmpty(newPassword))
                    {
                        if (!membershipuser.ChangePassword(newPassword, this.txtPassword.Text.Trim()))
                        {
                            // When the change fails, the account keeps the generated password, so
                            // it is shown in the message.
                            this.OnDialogEvent(this, DialogEventResult.ValidationFailed, "Could not change the password to the provided. Password was reset to : " + newPassword + ".");
                        }
                        else
                        {
                            this.OnDialogEvent(this, DialogEventResult.ActionSuccessful, "Password successfully changed.", true);
                        }

                        // This is cleared whenever the reset produced a password, even if the
                        // change itself failed.
                        if (AdminContext.Current.IsUserPasswordChangeRequired)
                        {
                            AdminContext.Current.IsUserPasswordChangeRequired = false;
                        }
                    }
                    else
                    {
                        this.OnDialogEvent(this, DialogEventResult.ValidationFailed, "Password change failed.");
                    }
                }
            }
        }

        public override string Title
        {
            get
            {
                return "Change Password";
            }
        }

        /// <summary>
        /// Returning true asks for the parent to be refreshed once this dialog closes.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }
    }
}
