/*
 * Dialog that changes a public user's email address, with the user picked by the "puid"
 * query-string value. On the first request the current address is loaded into the text box. Saving
 * looks up every public user that shares the old address and rewrites each record, its login if
 * one exists, and its subscriptions with the bulk email providers of that user's site. A malformed
 * address is caught and reported instead of saved.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    using System;
    using System.Net.Mail;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.BulkEmail;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    /// <summary>
    /// Edit Public User Email Dialog
    /// </summary>
    public class EditPublicUserEmail : DialogBase
    {
        /// <summary>
        /// Refernce to the UserService
        /// </summary>
        private readonly UserService _userService = ServiceFactory.CreateService<UserService>();

        /// <summary>
        /// Refernce to the BulkEmailService
        /// </summary>
        private readonly BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Email address of the public user.
        /// </summary>
        protected TextBox txtEmail;

        /// <summary>
        /// Validator of the email address.
        /// </summary>
        protected RequiredFieldValidator rfvEmail;

        /// <summary>
        /// Gets the PublicUserId
        /// </summary>
        public int PublicUserId
        {
            get
            {
                // Falls back to 0 when "puid" is missing or not an integer; for example "puid=42"
                // gives 42 and "puid=abc" gives 0.
                int userId = 0;
                string puid = Request.QueryString["puid"];

                int result;
                if (int.TryParse(puid, out result))
                {
                    userId = result;
                }

                return userId;
            }
        }

        /// <summary>
        /// Gets the Title of the dialog box.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Edit Public User Email";
            }
        }

        /// <summary>
        /// Refresh the parent page on closing dialog box
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                // True so the parent page shows the new address after the dialog closes.
                return true;
            }
        }

        /// <summary>
        /// On Page Load
        /// </summary>
        /// <param name="e">EventArgs Parameter</param>
        protected override void OnLoad(EventArgs e)
        {
            // Fills the box only on the first request, so a posted-back edit is not overwritten by
            // the stored value.
            if (!IsPostBack)
            {
                PublicUser publicUser = this._userService.GetPublicUser(this.PublicUserId);

                // An unknown id leaves the box empty.
                if (publicUser != null)
                {
                    this.txtEmail.Text = publicUser.Email;
                }
            }
        }

        /// <summary>
        /// On Save Operation to the PublicUser
        /// </summary>
        public override void OnSave()
        {
            // The user is read again on save because no state is kept between requests.
            PublicUser publicUser = this._userService.GetPublicUser(this.PublicUserId);

            if (publicUser != null)
            {
                try
                {
                    // Every user sharing the old address is updated, so they keep one common
                    // address.
                    PublicUserCollection publicUsers = this._userService.GetPublicUsersByEmail(publicUser.Email);

                    foreach (PublicUser user in publicUsers)
                    {
                        PublicUserLogin publicUserLogin = this._userService.GetPublicUserLoginByPublicUserId(user.Id);

                        // MailAddress throws ArgumentException for an empty string and
                        // FormatException for a malformed one. On the first pass this happens
                        // before any save, so a bad address changes no record.
                        MailAddress newEmailAddress = new MailAddress(this.txtEmail.Text.Trim());
                        // The old address is kept before it is overwritten, because the provider
                        // update needs it to find the existing subscriber.
                        string oldEmailId = user.Email;

                        // The parsed Address form is stored, which drops surrounding whitespace
                        // already removed by Trim.
                        user.Email = newEmailAddress.Address;
                        this._userService.SavePublicUser(user);

                        // Users without a login record get only the user record changed.
                        if (publicUserLogin != null)
                        {
                            publicUserLogin.Email = newEmailAddress.Address;
                            this._userService.SavePublicUserLogin(publicUserLogin);
                        }

                        // Runs after the local save, so a provider failure does not undo the
                        // database change.
                        this.UpdateUserDetailsInProvider(user, oldEmailId);
                    }

                    // Reported once after all matching users are processed.
                    this.OnDialogEvent(this, DialogEventResult.Save, "Email address changed successfully", true);
                }
                catch (ArgumentException ex)
                {
                    NotifyHelper.SetMessage("Invalid email address", "error");
                    VerticalPlatform.Core.Log.Error(ex);
                }
                catch (FormatException ex)
                {
                    NotifyHelper.SetMessage("Invalid email address", "error");
                    VerticalPlatform.Core.Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Updates the details in Bulk Email provider.
        /// </summary>
        /// <param name="publicUser">The Public User</param>
        /// <param name="oldEmail">The Old Email</param>
        private void UpdateUserDetailsInProvider(PublicUser publicUser, string oldEmail)
        {
            // Only lists of the edited user's own site are updated.
            BulkEmailListCollection bulkEmailLists = this._bulkEmailService.GetBulkEmailLists(publicUser.SiteId);

            foreach (BulkEmailList bulkEmailList in bulkEmailLists)
            {
                // Each list has its own try block, so a BulkEmailException on one list is logged
                // and the remaining lists are still updated.
                try
                {
                    // Use the bulkEmailList to get the ProviderParameters and instantiates the Email Provider
                    var provider = BulkEmailFactory.GetProvider(bulkEmailList.Provider, EmailHelper.GetProviderParameters(bulkEmailList.Provider));
                    var listManager = provider.GetMailingListManager();
                    PublicUserProfile publicUserProfile = this._userService.GetPublicUserProfileByUserId(publicUser.Id);
                    string userFullName = string.Empty;

                    if (publicUserProfile != null)
                    {
                        // Gives "First Last"; with no profile the name stays empty.
                        userFullName = publicUserProfile.FirstName + " " + publicUserProfile.LastName;
                    }

                    // Moves the subscriber from the old address to the new one on the provider's
                    // list, identified by its provider-side list id.
                    listManager.UpdateSubscriberEmail(bulkEmailList.ProviderListId, oldEmail, publicUser.Email, userFullName);
                }
                catch (BulkEmailException exception)
                {
                    VerticalPlatform.Core.Log.Error(exception);
                }
            }
        }
    }
}
