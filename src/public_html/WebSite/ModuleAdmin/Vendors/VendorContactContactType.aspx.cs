/*
 * Lets an admin set whether a vendor contact is a general or a sales contact. The contact is
 * either new or an existing one chosen by the "index" query value. The choice goes into the shared
 * VendorInfoModel contact list: a new contact is appended, and an existing one has its type
 * changed in place. Save and continue then redirects onward with the contact's list position, the
 * chosen type and, for a new contact, an "n" flag.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Vendors
{
    using Contact = VerticalPlatform.Core.Data.Entities.Contact;

    public class VendorContactContactType : DialogBase
    {
        protected DropDownList ddlContactType;

        /// <summary>
        /// Null when the "index" query value is missing or not an integer. That null is how the
        /// page tells a new contact from an existing one, so a non-numeric value is handled as a
        /// new contact.
        /// </summary>
        private int? ContactIndex
        {
            get
            {
                int? currentIndex = null;
                int index;
                if (int.TryParse(Request.QueryString["index"], out index))
                {
                    currentIndex = index;
                }
                return currentIndex;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Runs only on the first request, so a postback keeps the user's choice. The list must
            // be filled before SelectedIndex is set. Positions 1 and 2 follow the item order in
            // LoadContactTypeDropDownList, and any stored type other than general lands on
            // position 2, sales.
            if (!IsPostBack)
            {
                LoadContactTypeDropDownList();
                ContactInformation currentContactInformation = GetCurrentContactInformation();
                if (currentContactInformation != null)
                {
                    if(currentContactInformation.Contact.ContactTypeId==(int)ContactType.GeneralVendorContact)
                    {
                        ddlContactType.SelectedIndex = 1;
                    }
                    else
                    {
                        ddlContactType.SelectedIndex = 2;
                    }
                }
            }
        }

        private ContactInformation GetCurrentContactInformation()
        {
            ContactInformation contactinfo = null;
            if (this.ContactIndex != null)
            {
                // The query value is used as the list position as it stands.
                contactinfo = VendorInfoModel.ContactInformationList[this.ContactIndex.Value];
            }

            return contactinfo;
        }


        private void LoadContactTypeDropDownList()
        {
            ddlContactType.Items.Clear();
            // The "-1" placeholder is the value Validate rejects, so it must differ from every
            // contact type value.
            ddlContactType.Items.Add(new ListItem("Select", "-1"));
            ddlContactType.Items.Add(new ListItem("General Contact", ((int)ContactType.GeneralVendorContact).ToString(CultureInfo.InvariantCulture)));
            ddlContactType.Items.Add(new ListItem("Sales Contact", ((int)ContactType.SalesVendorContact).ToString(CultureInfo.InvariantCulture)));
        }

        public override string Title
        {
            get
            {
                string title = "Select Contact Type";
                return title;               
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                return "Add";
            }
        }
        public override string SaveAndContinueButtonCaption
        {
            get
            {
                return "Add Location";
            }
        }
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Save | DialogButtons.Ok |
                DialogButtons.SaveAndContinue;
            }
        }
        /// <summary>
        /// For a new contact, builds a Contact owned by the current vendor and appends it, so it
        /// becomes the last entry in the list. For an existing contact only ContactTypeId changes,
        /// and its other details stay as they were.
        /// </summary>
        private void Save()
        {
            ContactInformation contactinfo = GetCurrentContactInformation();

            if (contactinfo == null)
            {
                contactinfo = new ContactInformation();
                Contact contact = new Contact();

                contact.ContactEntityId = VendorInfoModel.Vendor.Id;
                contact.ContactEntityTypeId = ContactEntityType.Vendor;
                contact.ContactTypeId = Convert.ToInt32(ddlContactType.SelectedValue, CultureInfo.InvariantCulture);
                contactinfo.Contact = contact;

                VendorInfoModel.ContactInformationList.Add(contactinfo);
            }
            else
            {
                VendorInfoModel.ContactInformationList[ContactIndex.Value].Contact.ContactTypeId = Convert.ToInt32(ddlContactType.SelectedValue, CultureInfo.InvariantCulture);
            }            
        }

        public override void OnSave()
        {
            Save();
            
            base.OnDialogEvent(this, DialogEventResult.Ok, "Contact type added successfully", true);
        }

        public override void OnSaveAndContinue()
        {                     
            // Save must run first, because for a new contact Count - 1 must point at the entry
            // just appended. Example: with two contacts already listed, the new one is at position
            // 2, so "index" becomes "2".
            Save();
            System.Collections.Specialized.NameValueCollection queryString = new System.Collections.Specialized.NameValueCollection();
            
            string currentContactIndex = string.Empty;
            if(ContactIndex==null)
            {
                // "n" and "index" are the same keys the email dialog reads to title itself "Add
                // Emails" and to find the contact.
                queryString.Add("n", "1");
                currentContactIndex = (VendorInfoModel.ContactInformationList.Count - 1).ToString(CultureInfo.InvariantCulture);
                queryString.Add("index", currentContactIndex);
            }
            else
            {
                currentContactIndex = string.Empty;
                currentContactIndex = this.ContactIndex.Value.ToString(CultureInfo.InvariantCulture);
                queryString.Add("index", currentContactIndex);
            }

            queryString.Add("cnttype", ddlContactType.SelectedValue);
            
            this.Response.Redirect(NavigationFlow.GetVendorContactWorkflowUrl(PopupControl.VendorContactType, queryString));
        }


        /// <summary>
        /// Only the "Select" placeholder is rejected, and that case raises an Invalid dialog event
        /// carrying the message.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;
            StringBuilder invalidMessage = new StringBuilder();
            if (ddlContactType.SelectedValue == "-1")
            {
                isValid = false;
                invalidMessage.Append("Please select a contact type. ");
            }
            
            if (!isValid)
            {
                OnDialogEvent(this, DialogEventResult.Invalid, invalidMessage.ToString());
            }
            return isValid;
        }
        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }
    }
}
