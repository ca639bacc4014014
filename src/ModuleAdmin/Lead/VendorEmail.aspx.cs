/*
 * Dialog for adding or editing one email address of a vendor. OnInit reads vid and veid from the
 * query string; a veid puts the dialog in edit mode, sets the title and, on the first request,
 * loads that email's address and enabled flag into the form. OnSave then saves either an Email
 * carrying the existing id, or a new Email paired with a ContactEmail linked to the vendor's
 * contact record. It reports the outcome through OnDialogEvent, with a DataException turned into
 * an error result.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class VendorEmail : DialogBase
    {
        private int _vendorId;
        private int _vendorEmailId;
        private string _title;
        private ContactService _contactService = ServiceFactory.CreateService<ContactService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                // A non-numeric vid or veid makes int.Parse throw FormatException.
                _vendorId = int.Parse(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["veid"]))
            {
                _vendorEmailId = int.Parse(Request.QueryString["veid"], CultureInfo.InvariantCulture);
                _title = "Edit Vendor Email";                
            }
            else
            {
                _title = "Add Vendor Email";
            }
            //Call data display method only for the first time
            if (!IsPostBack)
            {
                DisplayVendorEmailData();
            }
        }

        private void DisplayVendorEmailData()
        {
            // With no veid the id stays 0, so add mode leaves the form empty.
            if (_vendorEmailId > 0)
            {
                Email email = _contactService.GetEmail(_vendorEmailId);
                if (email != null)
                {
                    txtEmail.Text = email.EmailAddress;
                    chkEnabled.Checked = email.Enabled;
                }
            }
        }
        /// <summary>
        /// Returns the title chosen in OnInit from the presence of veid.
        /// </summary>
        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public override void OnSave()
        {
            try
            { 
                // Edit mode builds a fresh Email holding only id, type, address and the enabled
                // flag, and saves it directly.
                if (_vendorEmailId > 0)
                {
                    Email email = new Email();
                    email.Id = _vendorEmailId;
                    email.ContactType = ContactType.CompanyDepartmentEmail;
                    email.EmailAddress = txtEmail.Text;                    
                    email.Enabled = chkEnabled.Checked;
                    _contactService.SaveEmail(email);
                }
                else
                {
                    Email email = new Email();
                    email.ContactType = ContactType.CompanyDepartmentEmail;
                    email.EmailAddress = txtEmail.Text;
                    email.Enabled = chkEnabled.Checked;

                    ContactEmail contactEmail = new VerticalPlatform.Core.Data.Entities.ContactEmail();
                    //ContactId - Company ID
                    int contactId = _contactService.GetContactId(ContactEntityType.Vendor, _vendorId);
                    contactEmail.ContactId = contactId;
                    // The link record is always enabled; the checkbox only sets the email's own
                    // Enabled flag.
                    contactEmail.Enabled = true;
                    
                    EmailInformation emailInformation = new EmailInformation { Email = email, ContactEmail = contactEmail };
                    _contactService.SaveContactEmail(emailInformation);
                }
                OnDialogEvent(this, DialogEventResult.OkClicked, "Vendor email saved.", true);
            }
            catch (DataException)
            {
                // Only DataException is caught; any other exception from the service escapes the
                // dialog.
                OnDialogEvent(this, DialogEventResult.ErrorOccured, "Vendor email save failed.");
            }
        }
    }
}
