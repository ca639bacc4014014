/*
 * Lets the logged-in user edit their own profile: name, salutation, country, and the first email,
 * address and phone in their contact record. Users without an AspnetUserId are sent to the home
 * page on first load. Otherwise the salutation and country lists are bound, and then the current
 * values are loaded into the form. Saving first writes the user record and then the contact
 * information, with the selected country copied into the user, the address and the phone. Finally
 * the saved user replaces the one held in AdminContext.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Globalization;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;

namespace EvlaRix.Platform.User
{
    public partial class UserProfile : PageBase
    {
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private ContactService _contactService = ServiceFactory.CreateService<ContactService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.System;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Modify;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Title = "User Profile";
            // Reset on every request, so only an error from the current save is shown.
            this.lblMessage.Text = string.Empty;
            if (!IsPostBack)
            {               
                if (!AdminContext.Current.LoggedUser.AspnetUserId.HasValue)
                { 
                    //This is local user.
                    Response.Redirect(Navigation.GetHomePageUrl());
                }

                Dictionary<string, string> navigationParams = new Dictionary<string, string>();
                // The password-reset popup link carries the logged-in user's id as "uid".
                navigationParams.Add("uid", AdminContext.Current.LoggedUser.Id.ToString(CultureInfo.InvariantCulture));
                this.lnkResetPassword.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PasswordReset, navigationParams);

                // Both lists must be bound before DisplayUserData, because that method sets
                // SelectedValue on them and needs the matching items to exist.
                this.DisplaySalutations();
                this.DisplayCountries();
                this.DisplayUserData();
            }
        }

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

            this.ddlCountry.DataTextField = "Name";
            this.ddlCountry.DataValueField = "Id";
            this.ddlCountry.DataSource = countries;
            this.ddlCountry.DataBind();
        }

        /// <summary>
        /// Fills the form from the cached AdminContext user and their contact record. Only the
        /// first email, address and phone are shown.
        /// </summary>
        private void DisplayUserData()
        {
            VerticalPlatform.Core.Data.Entities.User user = AdminContext.Current.LoggedUser;

            this.txtFirstName.Text = user.FirstName;
            this.txtLastName.Text = user.LastName;
            if (user.Salutation.HasValue)
            {
                ddlSalutation.SelectedValue = user.Salutation.Value.ToString(CultureInfo.InvariantCulture);
            }
            // The user's own CountryId is selected first. The first address's country, if there is
            // an address, then overrides it.
            ddlCountry.SelectedValue = user.CountryId.ToString(CultureInfo.InvariantCulture);

            ContactInformation contactInformation = _contactService.GetContactInformation(ContactEntityType.User, user.Id);
            if (contactInformation.Emails.Count > 0)
            {
                this.txtEmail.Text = contactInformation.Emails[0].Email.EmailAddress;
            }
            if (contactInformation.Addresses.Count > 0)
            {
                this.txtAddressLine1.Text = contactInformation.Addresses[0].Address.Address1;
                this.txtAddressLine2.Text = contactInformation.Addresses[0].Address.Address2;
                this.txtCity.Text = contactInformation.Addresses[0].Address.City;
                this.txtState.Text = contactInformation.Addresses[0].Address.State;
                this.txtPostal.Text = contactInformation.Addresses[0].Address.PostalCode;
                this.txtInstitution.Text = contactInformation.Addresses[0].Address.Company;
                ddlCountry.SelectedValue = contactInformation.Addresses[0].Address.Country.ToString(CultureInfo.InvariantCulture);
            }
            if (contactInformation.Phones.Count > 0)
            {
                this.txtPhone.Text = contactInformation.Phones[0].Phone.Number;
            }
        }        

        /// <summary>
        /// Reloads the user through the service rather than editing the cached AdminContext copy.
        /// Only DataException is caught and shown in lblMessage. Other errors, such as int.Parse
        /// failing on an empty country selection, are not caught here.
        /// </summary>
        protected void btnSave_Click(Object sender, EventArgs e)
        {
            try
            {
                VerticalPlatform.Core.Data.Entities.User user = _userService.GetUser(AdminContext.Current.LoggedUser.Id);
                user.FirstName = txtFirstName.Text;
                user.LastName = txtLastName.Text;
                user.CountryId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);               
                // An empty salutation selection leaves the stored value as it was, so this save
                // never clears a salutation.
                if (!string.IsNullOrEmpty(ddlSalutation.SelectedValue))
                {
                    user.Salutation = int.Parse(ddlSalutation.SelectedValue, CultureInfo.InvariantCulture);
                }
                _userService.SaveUser(user);

                ContactInformation contactInformation = _contactService.GetContactInformation(ContactEntityType.User, user.Id);
                // A user with no contact record gets a new, enabled Contact linked to the user's
                // id.
                if (contactInformation.Contact == null)
                {
                    contactInformation.Contact = new Contact();
                    contactInformation.Contact.ContactEntityTypeId = ContactEntityType.User;
                    contactInformation.Contact.ContactEntityId = user.Id;
                    contactInformation.Contact.Enabled = true;
                }

                // Each missing address, phone or email gets one new entry with its own
                // ContactType, so index 0 always exists when the fields below are written.
                if (contactInformation.Addresses.Count == 0)
                {
                    AddressInformation addressInformation = new AddressInformation();
                    addressInformation.Address = new VerticalPlatform.Core.Data.Entities.Address();
                    addressInformation.Address.ContactType = ContactType.CompanyAddress;
                    addressInformation.ContactAddress = new ContactAddress();

                    contactInformation.Addresses.Add(addressInformation);
                }
                contactInformation.Addresses[0].Address.Address1 = this.txtAddressLine1.Text;
                contactInformation.Addresses[0].Address.Address2 = this.txtAddressLine2.Text;
                contactInformation.Addresses[0].Address.City = this.txtCity.Text;
                contactInformation.Addresses[0].Address.PostalCode = this.txtPostal.Text;
                contactInformation.Addresses[0].Address.State = this.txtState.Text;
                // The same country id is written here, to the phone below and to user.CountryId.
                contactInformation.Addresses[0].Address.Country = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                contactInformation.Addresses[0].Address.Company = this.txtInstitution.Text;

                if (contactInformation.Phones.Count == 0)
                {
                    PhoneInformation phoneInformation = new PhoneInformation();
                    phoneInformation.Phone = new VerticalPlatform.Core.Data.Entities.Phone();
                    phoneInformation.Phone.ContactType = ContactType.HomePhone;
                    phoneInformation.ContactPhone = new ContactPhone();

                    contactInformation.Phones.Add(phoneInformation);
                }
                contactInformation.Phones[0].Phone.Number = this.txtPhone.Text;
                contactInformation.Phones[0].Phone.Country = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);

                if (contactInformation.Emails.Count == 0)
                {
                    EmailInformation emailInformation = new EmailInformation();
                    emailInformation.Email = new VerticalPlatform.Core.Data.Entities.Email();
                    emailInformation.Email.ContactType = ContactType.MainEmail;
                    emailInformation.ContactEmail = new ContactEmail();
                    contactInformation.Emails.Add(emailInformation);
                }
                contactInformation.Emails[0].Email.EmailAddress = this.txtEmail.Text;

                _contactService.SaveContactInformation(contactInformation);

                // Refreshes the cached user so later requests see the new name and country. This
                // line runs only if both saves completed without throwing.
                AdminContext.Current.LoggedUser = user;
                NotifyHelper.SetMessage("User profile saved.", "ok");
            }
            catch (DataException dataException)
            {
                lblMessage.Text = dataException.Message;
            }
        }

        /// <summary>
        /// Treats whitespace-only text as empty; for example, "  " trims to "" and returns true.
        /// Text must not be null, because Trim is called on it.
        /// </summary>
        private bool IsEmpty(string text)
        {
            text = text.Trim();
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// The pattern matches anywhere in the trimmed text unless it has anchors. For example,
        /// pattern "\d" matches "a1b". A new Regex is built on every call.
        /// </summary>
        private bool IsMatch(string text, string regularExpression)
        {
            text = text.Trim();
            Regex re = new Regex(regularExpression);
            return re.IsMatch(text);
        }

        /// <summary>
        /// Ordinal and case-insensitive, so "ABC" equals "abc". The text argument must not be null.
        /// </summary>
        private bool IsEqual(string text, string compareText)
        {
            return text.Equals(compareText, StringComparison.OrdinalIgnoreCase);
        }        
    }
}
