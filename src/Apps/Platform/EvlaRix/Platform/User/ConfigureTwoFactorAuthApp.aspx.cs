/*
 * Dialog that enrols the logged-in user in authenticator-app two-factor sign-in. On the first
 * request OnInit makes a random hex secret and shows it as a QR code and as a manual key for the
 * app. The secret is kept in a hidden field so it comes back with the postback. OnSave checks the
 * typed code against that secret. On a match it stores the secret as the user's token, reusing any
 * existing token record, and marks two-factor as enabled both in the database and on the logged
 * user in AdminContext.
 */
using Google.Authenticator;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using UserService = VerticalPlatform.Core.Services.UserService;

namespace EvlaRix.Platform.User
{
    public partial class ConfigureTwoFactorAuthApp : DialogBase
    {
        private IUserService _userService = ServiceFactory.CreateService<UserService>();
        private ContactService _contactService = ServiceFactory.CreateService<ContactService>();
        private string _title;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            _title = "Enable Authenticator";
            VerticalPlatform.Core.Data.Entities.User targetUser = AdminContext.Current.LoggedUser;
            ContactInformation targetUserContactInfo = _contactService.GetContactInformation(ContactEntityType.User, targetUser.Id);
            // The first email address becomes the account label shown in the app; a user with no
            // emails gets an empty label.
            string username = targetUserContactInfo.Emails.FirstOrDefault() != null ? targetUserContactInfo.Emails.First().Email.EmailAddress : "";

            if (!IsPostBack)
            {
                // A new secret is made only on the first request. On postbacks the hidden field
                // keeps the secret the QR code showed, so the typed code is checked against it.
                string secretKey = GenerateUserSecretKey(32);
                TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
                SetupCode setupInfo = tfa.GenerateSetupCode("Vertical Platform", username, secretKey, false, 3);

                string qrCodeImageUrl = setupInfo.QrCodeSetupImageUrl;
                string manualEntrySetupCode = setupInfo.ManualEntryKey;

                imgQrCode.ImageUrl = qrCodeImageUrl;
                lblManualSetupCode.Text = manualEntrySetupCode;
                hdnSecretKey.Value = secretKey;
            }
        }

        public override string Title
        {
            get
            {
                return _title;
            }
        }
        public override void OnSave()
        {
            TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
            string manualEntrySetupCode = hdnSecretKey.Value;
            // A wrong or empty code returns false and leads to the error event below without
            // changing any stored data.
            bool isCorrectPIN = tfa.ValidateTwoFactorPIN(manualEntrySetupCode, txtVerificationCode.Text);

            if(isCorrectPIN)
            {
                VerticalPlatform.Core.Data.Entities.User targetUser = AdminContext.Current.LoggedUser;
                // An existing token record is updated instead of adding a second one. Either way
                // remember-me is turned off and the last authentication time is cleared.
                UserToken existingUserToken = _userService.GetAuthTokenForUserByUserId(targetUser.Id);
                if (existingUserToken == null)
                {
                    UserToken userToken = new UserToken
                    {
                        Token = manualEntrySetupCode,
                        UserId = targetUser.Id,
                        IsRememberMeEnabled = false,
                        LastAuthenticatedTimestamp = null,
                        Enabled = true
                    };
                    existingUserToken = userToken;
                }
                else
                {
                    existingUserToken.Token = manualEntrySetupCode;
                    existingUserToken.Enabled = true;
                    existingUserToken.IsRememberMeEnabled = false;
                    existingUserToken.LastAuthenticatedTimestamp = null;
                }
                AdminContext.Current.LoggedUser.TwoFactorAuthEnabled = true;

                _userService.SaveUserToken(existingUserToken);
                _userService.UpdateUserTwoFactorAuthStatus(targetUser.Id, true);
                OnDialogEvent(this, DialogEventResult.Save, "Successfully Enabled Two Factor Authentication.", true);
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Error, "Verification Failed.");
            }

        }

        /// <summary>
        /// Draws (length+1)/2 random bytes, writes them as lowercase hex without dashes and cuts
        /// the result to length. For 32 that is 16 bytes, giving exactly 32 characters; for 5 it is
        /// 3 bytes, giving 6 characters cut to 5.
        /// </summary>
        private static string GenerateUserSecretKey(int length)
        {
            byte[] randomBytes = new byte[(length + 1) / 2];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            return BitConverter.ToString(randomBytes).Replace("-", "").ToLowerInvariant().Substring(0, length);
        }
    }
}
