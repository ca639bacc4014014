/*
 * A dialog that creates a membership login and a matching platform user. An su query value
 * switches it to creating a super user, which hides role selection. Otherwise at least one role
 * must be ticked. Validate gathers every missing or malformed field into one error event. OnSave
 * creates the membership account, saves the user with roles in the current site, and adds a
 * contact holding the email as the primary work address. It then links application messages to the
 * new user through ShowMessagesForUser.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace EvlaRix.Platform.User
{
        public partial class AddUser : DialogBase
        {
                #region Member variables

                /// <summary>
                /// Set in OnInit when the su query value is non-empty; any text counts. It drives
                /// DisplayRoles, the role check in Validate and the super user branch of OnSave.
                /// </summary>
                bool _isCreateSuperUser = false;
                private UserService _userService = ServiceFactory.CreateService<UserService>();

                #endregion


                #region Event handlers

                /// <summary>
                /// The su flag is read on every request, before the first-request-only binding, so
                /// DisplayRoles, Validate and OnSave all see it.
                /// </summary>
                protected override void OnInit(EventArgs e)
                {
                        base.OnInit(e);

                        if (!string.IsNullOrEmpty(Request.QueryString["su"]))
                        {
                                _isCreateSuperUser = true;
                        }

                        // Lists are bound only on the first request. On postback the selections
                        // made by the user are kept for OnSave.
                        if (!IsPostBack)
                        {
                                DisplaySalutations();
                                DisplayCountries();
                                DisplayRoles();
                        }
                }

                #region Properties

                public override String Title
                {
                        get
                        {
                                return ("Add User");
                        }
                }

                #endregion

                #endregion


                #region Helper methods

                private void DisplaySalutations()
                {
                        SalutationCollection salutations = _userService.GetSalutations();

                        ddlSalutation.DataTextField = "Text";
                        ddlSalutation.DataValueField = "Id";
                        ddlSalutation.DataSource = salutations;
                        ddlSalutation.DataBind();
                }

                private void DisplayCountries()
                {
                        CountryCollection countries = _userService.GetEnabledCountries();

                        ddlCountry.DataTextField = "Name";
                        ddlCountry.DataValueField = "Id";
                        ddlCountry.DataSource = countries;
                        ddlCountry.DataBind();
                }

                private void DisplayRoles()
                {
                        // When creating a super user, the role row is hidden and the checkbox list
                        // is never bound, so it has no items.
                        if (_isCreateSuperUser)
                        {
                                trRole.Visible = false;
                        }
                        else
                        {

                                RoleCollection roles = _userService.GetRolesList();

                                chkRoles.DataTextField = "Name";
                                chkRoles.DataValueField = "Id";
                                chkRoles.DataSource = roles;
                                chkRoles.DataBind();
                        }
                }

                public override void OnSave()
                {
                        try
                        {
                                // The trimmed username, password and email are passed on. A null
                                // result leads to the error branch below.
                                MembershipUser MembershipUser = MembershipHelper.CreateMembershipUser(txtUsername.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim());
                                if (MembershipUser != null)
                                {
                                        VerticalPlatform.Core.Data.Entities.User user = new VerticalPlatform.Core.Data.Entities.User();
                                        // ProviderUserKey is cast to Guid to link the user record
                                        // to its membership account.
                                        user.AspnetUserId = (Guid)MembershipUser.ProviderUserKey;
                                        user.Salutation = Convert.ToInt32(ddlSalutation.SelectedValue, CultureInfo.InvariantCulture);
                                        user.FirstName = txtFirstName.Text;
                                        user.LastName = txtLastName.Text;
                                        user.Enabled = true;
                                        user.StatusTypeId = UserStatusType.Enabled;
                                        user.CountryId = Convert.ToInt32(ddlCountry.SelectedValue,CultureInfo.InvariantCulture);

                                        UserRoleCollection roles = new UserRoleCollection();

                                        // Both conditions are needed. When the caller is not a
                                        // super user, the su flag alone does not set IsSupperUser.
                                        // The loop then runs over the unbound list, giving an
                                        // empty role collection.
                                        if (AdminContext.IsSuperUser && _isCreateSuperUser)
                                        {
                                                user.IsSupperUser = true;
                                        }
                                        else
                                        {
                                                foreach (ListItem item in chkRoles.Items)
                                                {
                                                        if (item.Selected)
                                                        {
                                                                UserRole role = new UserRole();
                                                                role.RoleId = int.Parse(item.Value, CultureInfo.InvariantCulture);
                                                                // Every chosen role is granted only in the site the
                                                                // admin is currently working in, not in any other
                                                                // site.
                                                                role.SiteId = AdminContext.Current.Site.Id;
                                                                role.Enabled = true;
                                                                roles.Add(role);
                                                        }
                                                }
                                        }

                                        // The check below reads user.Id after this call and treats
                                        // a value above 0 as a saved user.
                                        _userService.SaveUser(user, roles);

                                        // The contact and the success event depend on the user
                                        // having an id above 0.
                                        if (user.Id > 0)
                                        {
                                                Contact contact = new Contact();

                                                contact.ContactEntityId = user.Id;
                                                contact.ContactEntityTypeId = ContactEntityType.User;
                                                contact.Enabled = true;

                                                Email email = new Email();
                                                email.ContactType = ContactType.Work;
                                                email.EmailAddress = txtEmail.Text.Trim();

                                                ContactEmail contactemail = new ContactEmail();
                                                contactemail.IsPrimary = true;
                                                contactemail.Enabled = true;

                                                EmailInformation contactEmailInformation = new EmailInformation();
                                                contactEmailInformation.Email = email;
                                                contactEmailInformation.ContactEmail = contactemail;

                                                // The contact points at the user through its id and
                                                // the User entity type. It holds one email: the
                                                // trimmed address, enabled, marked primary and of
                                                // work type.
                                                ContactInformation contactInformation = new ContactInformation { Contact = contact };
                                                contactInformation.Emails.Add(contactEmailInformation);

                                                ContactService contactService = ServiceFactory.CreateService<ContactService>();
                                                contactService.SaveContactInformation(contactInformation);

                                                OnDialogEvent(this,  DialogEventResult.Ok, "User '" + txtUsername.Text.Trim() + "' saved.", true);

                                        }
                                        // Runs whether or not the contact branch ran, using the
                                        // role collection built above.
                                        ShowMessagesForUser(user, roles);

                                }
                                else
                                {
                                        // A null membership user produces an error event and skips
                                        // the user record entirely.
                                        OnDialogEvent(this, DialogEventResult.Error, "Membership user creation failed.");
                                }
                        }
                        catch (WebException ex)
                        {
                                // The exception's message is appended to the error text shown in
                                // the dialog.
                                OnDialogEvent(this, DialogEventResult.Error, "Membership user creation failed. " + ex.Message);
                        }
                }

        /// <summary>
        /// Walks every application message and saves a link to the new user when it applies. A
        /// message with no site always applies. A message for a site applies only if one of the
        /// roles is in that site. For example, with roles in site 4, a site-4 message and a
        /// site-less one are linked, but a site-9 message is not. A super user has no roles, so
        /// only site-less messages are linked. Each link copies the message's Show flag.
        /// </summary>
        public void ShowMessagesForUser( VerticalPlatform.Core.Data.Entities.User user, UserRoleCollection roles)
        {
                // Get all messages
                ApplicationService  applicationService = ServiceFactory.CreateService<ApplicationService>();

                foreach (ApplicationMessage message in applicationService.GetAllApplicationMessages())
                {
                // for each message, check if a user has any role in the site for which the message is written
                // if there are any roles, save the message to db
                bool isDataValid = false;
                        
                if(message.SiteId.HasValue) 
                {
                        // One matching role is enough. FirstOrDefault stops at the first role in
                        // the message's site.
                        if (roles.FirstOrDefault(r=> r.SiteId == message.SiteId.Value) != null)
                        {
                                isDataValid = true;
                        }

                }

                else
                {
                        isDataValid = true;
                }
                if (isDataValid)
                {
                        UserApplicationMessage userMessage = new UserApplicationMessage();
                        userMessage.Enabled = true;
                        userMessage.UserId = user.Id;
                        userMessage.MessageId = message.Id;

                        userMessage.Show = message.Show;
                        applicationService.SaveUserApplicationMessage(userMessage);
                }
                
                // continue with the next message                                                     
                }      
        }

                #endregion


                #region Public methods

                /// <summary>
                /// Checks every field instead of stopping at the first failure, and appends each
                /// problem to one builder. For example, a blank username and password produce a
                /// single error listing "username." and "password." after the prefix. Returns false
                /// when anything failed.
                /// </summary>
                public override bool Validate()
                {
                        // Check for required fields
                        bool isValid = true;

                        StringBuilder requiredFieldsValidation = new StringBuilder();

                        // Check for username
                        if (IsEmpty(txtUsername.Text))
                        {
                                requiredFieldsValidation.Append(" username.");
                                isValid = false;
                        }
                        else
                        {
                                // The pattern is applied to the trimmed text and counts
                                // characters. For example, "  abcde  " trims to 5 characters and
                                // fails, while "abcdef" passes.
                                if (!IsMatch(txtUsername.Text, ".{6,}"))
                                {
                                        requiredFieldsValidation.Append(" username with atleast 6 characters.");
                                        isValid = false;
                                }
                        }

                        // Check for email address
                        if (IsEmpty(txtEmail.Text))
                        {
                                requiredFieldsValidation.Append(" email.");
                                isValid = false;
                        }
                        else
                        {
                                // The pattern is not anchored, so the check passes if any part of
                                // the trimmed text looks like an address.
                                if (!IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                                {
                                        requiredFieldsValidation.Append(" valid email.");
                                        isValid = false;
                                }
                        }

                        // Check for password
                        if (IsEmpty(txtPassword.Text))
                        {
                                requiredFieldsValidation.Append(" password.");
                                isValid = false;
                        }
                        else
                        {
                                // Like the username rule, this counts characters of the trimmed
                                // text, so at least 8 non-surrounding characters are needed.
                                if (!IsMatch(txtPassword.Text, ".{8,}"))
                                {
                                        requiredFieldsValidation.Append(" password with atleast 8 characters.");
                                        isValid = false;
                                }
                        }

                        // Check for confirm password
                        if (IsEmpty(txtConfirmPassword.Text))
                        {
                                requiredFieldsValidation.Append(" confirm password.");
                                isValid = false;
                        }
                        else
                        {
                                // Compares the untrimmed texts ordinally. A trailing space in only
                                // one field fails here, even though OnSave trims the password.
                                if (!IsEqual(txtPassword.Text, txtConfirmPassword.Text))
                                {
                                        requiredFieldsValidation.Append(" correct confirm password.");
                                        isValid = false;
                                }
                        }

                        // Check for role
                        if (!_isCreateSuperUser)
                        {
                                bool isRoleSelected = false;

                                foreach (ListItem item in chkRoles.Items)
                                {
                                        if (item.Selected)
                                        {
                                                isRoleSelected = true;
                                                break;
                                        }
                                }

                                if (!isRoleSelected)
                                {
                                        isValid = false;
                                        requiredFieldsValidation.Append(" assign roles.");
                                }
                        }


                        if (!isValid)
                        {
                                String description = "Please enter the below. " + requiredFieldsValidation.ToString();
                                OnDialogEvent(this, DialogEventResult.Error, description);
                        }

                        return isValid;
                }

                /// <summary>
                /// Trims first, so text made only of whitespace counts as empty. The text must not
                /// be null, or Trim throws.
                /// </summary>
                private bool IsEmpty(string text)
                {
                        text = text.Trim();
                        return (string.IsNullOrEmpty(text));
                }

                /// <summary>
                /// Builds a new Regex on every call and uses IsMatch, which succeeds if the pattern
                /// matches anywhere in the trimmed text.
                /// </summary>
                private bool IsMatch(string text, string regularExpression)
                {
                        text = text.Trim();
                        Regex reg = new Regex(regularExpression);
                        return reg.IsMatch(text);
                }

                /// <summary>
                /// Ordinal comparison, so case and every character must match exactly.
                /// </summary>
                private bool IsEqual(string text, string compareText)
                {
                        return text.Equals(compareText, StringComparison.Ordinal);
                }

                #endregion
        }
}
