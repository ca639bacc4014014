namespace EvlaRix.Platform.PublicUser
{
    #region Using Directives
    using System;
    using System.Transactions;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    #endregion

    /// <summary>
    /// Public user login creation page.
    /// </summary>
    public partial class PublicUser : PageBase
    {
        #region Fields

        /// <summary>
        /// User service.
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        #endregion Fields

        #region Overridden Page Properties

        /// <summary>
        /// Gets page subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Platform; }
        }

        /// <summary>
        /// Gets page operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            // Opening this page requires the Edit operation on the Platform subsystem.
            get { return AdminOperation.Edit; }
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// On save click event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void btnOk_Click(object sender, EventArgs e)
        {
            // Get email.
            String email = this.txtEmail.Text.Trim();

            // Get password.
            String password = this.txtPassword.Text.Trim();

            // Get password confirm.
            String confirmPassword = this.txtPasswordConfirm.Text.Trim();

            // Check if form fields are filled in.
            if (!String.IsNullOrEmpty(email)
                && !String.IsNullOrEmpty(password)
                && !String.IsNullOrEmpty(confirmPassword)
                && password == confirmPassword)
            {
                // Find public user login by email and site id.
                PublicUserLogin loginExist =
                    this._userService.GetPublicUserLogin(email, AdminContext.Current.Site.Id);

                // Reached only when all three trimmed fields are non-empty and the two passwords
                // match; otherwise the handler returns without setting any message. The duplicate
                // check is per site, so the same email on another site does not block
                // registration.
                if (loginExist == null)
                {
                    // Login and profile are created in one transaction scope, so work that enlists
                    // in it is rolled back if either save throws. The profile is built after
                    // RegisterPublicUser because it takes its PublicUserId from the saved login.
                    using (TransactionScope scope = new TransactionScope())
                    {
                        // Create new login.
                        PublicUserLogin login = new PublicUserLogin();

                        // Set SITE ID.
                        login.SiteId = AdminContext.Current.Site.Id;

                        // Set email.
                        login.Email = email;

                        // Set password.
                        login.Password = password;

                        // Set enabled.
                        login.Enabled = true;

                        // Save login.
                        this._userService.RegisterPublicUser(login);

                        // Create new public user.
                        PublicUserProfile profile = new PublicUserProfile();

                        // Set public user id.
                        profile.PublicUserId = login.PublicUserId;

                        // Set enabled.
                        profile.Enabled = true;

                        // Save profile.
                        this._userService.SavePublicUserProfile(profile);

                        // Complete must follow both saves. An exception before this point leaves
                        // the scope uncompleted, and disposing it rolls back.
                        scope.Complete();

                        // Set notification.
                        NotifyHelper.SetMessage("Public user login '" + login.Email + "' saved.", "ok");
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Email already exist. Use another email.", "error");
                }
            }
        }

        #endregion
    }
}
