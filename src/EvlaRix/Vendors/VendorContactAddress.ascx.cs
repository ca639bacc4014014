/*
 * Dialog that edits the first postal address of one contact held in VendorInfoModel. The query
 * string picks the contact by "index" and switches the title to adding when "n" is present. On the
 * first request it binds the country list and then shows the stored address. After Validate
 * passes, Save writes the trimmed fields into Addresses[0], creating an address entry when the
 * contact has none. OnSave reports Ok to the host dialog, while OnSaveAndContinue redirects to the
 * next step of the contact workflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    /// <summary>
    /// Vendor Contact Address.
    /// </summary>
    public partial class VendorContactAddress : DialogBase
    {

        #region properties
        private int ContactIndex
        {
            get
            {
                // A missing or non-numeric "index" gives 0. For example, "index=2" gives 2 and
                // "index=abc" gives 0. The value must be a valid position in
                // ContactInformationList.
                int index = 0;
                int i;
                if (int.TryParse(Request.QueryString["index"], out i))
                {
                    index = i;
                }
                return index;
            }
        }

        private bool NewAddress
        {
            get
            {
                bool isNewAddress = false;
                // Any non-empty value counts, so "n=0" still means a new address.
                if (!string.IsNullOrEmpty(Request.QueryString["n"]))
                {
                    isNewAddress = true;
                }
                return isNewAddress;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Get the current contact item from the session model.
        /// </summary>
        /// <returns></returns>
        private ContactInformation GetCurrentContactInformation()
        {
            // Both DisplayAddress and Save go through this, so they always work on the same
            // contact.
            return VendorInfoModel.ContactInformationList[ContactIndex];
        }
        #endregion

        #region overriden methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Fields are filled only on the first request. Countries are bound before
            // DisplayAddress because its SelectedValue has to match an item already in the list.
            if (!IsPostBack)
            {
                LoadCountries();
                DisplayAddress();
            }
        }

        /// <summary>
        /// Load countries to the Dropdown List.
        /// </summary>
        private void LoadCountries()
        {
            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            CountryCollection countries = locationService.GetCountries();
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = countries;
            ddlCountry.DataBind();
        }

        /// <summary>
        ///Get contact details associated with the vendor and display in the dialog. 
        /// </summary>
        private void DisplayAddress()
        {
            ContactInformation ci = GetCurrentContactInformation();
            // When the contact has no addresses yet, the text boxes stay empty and the dropdown
            // keeps its default item.
            if (ci.Addresses.Count > 0)
            {
                // Only the first address is shown or edited. Any further addresses in the list are
                // left as they are.
                Address add = ci.Addresses[0].Address;
                txtAddressLine1.Text = add.Address1;
                txtAddressLine2.Text = add.Address2;
                txtCity.Text = add.City;
                txtState.Text = add.State;
                txtZipPostalCode.Text = add.PostalCode;
                ddlCountry.SelectedValue = add.Country.ToString(CultureInfo.InvariantCulture);
            }
        }

        #region DialogBase
        public override string Title
        {
            get
            {
                string title = "Edit Address";
                if (NewAddress)
                {
                    title = "Add Address";
                }
                return title;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                // The flags are OR-ed, so the dialog offers all four buttons.
                return DialogButtons.Save | DialogButtons.SaveAndContinue | DialogButtons.Cancel | DialogButtons.Close;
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
                return "Add Email";
            }
        }

        /// <summary>
        /// Update the session model with address data.
        /// </summary>
        private void Save()
        {
            ContactInformation ci = GetCurrentContactInformation();
            //if not addresses then we need to add an empty address strucutre to session first.
            if (ci.Addresses.Count == 0)
            {
                // This placeholder is an enabled, primary business address. It makes sure
                // Addresses[0] exists for the updates below.
                AddressInformation ai = new AddressInformation();

                ai.Address = new Address();
                ai.Address.Enabled = true;
                ai.Address.ContactType = ContactType.Business;
                ai.ContactAddress = new ContactAddress();
                ai.ContactAddress.IsPrimary = true;
                ai.ContactAddress.Enabled = true;
                ci.Addresses.Add(ai);
            }
            
            //update here...
            ci.Addresses[0].Address.Address1 = txtAddressLine1.Text.Trim();
            ci.Addresses[0].Address.Address2 = txtAddressLine2.Text.Trim();
            ci.Addresses[0].Address.City = txtCity.Text.Trim();
            ci.Addresses[0].Address.State = txtState.Text.Trim();
            ci.Addresses[0].Address.PostalCode = txtZipPostalCode.Text.Trim();

            int country;
            // The country is written only when the dropdown value parses as an integer; otherwise
            // the address keeps its earlier country.
            if (int.TryParse(ddlCountry.SelectedValue, out country))
                ci.Addresses[0].Address.Country = country;
        }

        public override void OnSave()
        {
            Save();
            // Save runs first, so the model already holds the new address when the host is told
            // Ok.
            base.OnDialogEvent(this, DialogEventResult.Ok, "Contact addresses added successfully", true);
        }

        public override void OnSaveAndContinue()
        {
            // The model is updated before redirecting. The current query string is passed on, so
            // the next step keeps the same contact index.
            Save();

            //redirect to the addresses page
            Response.Redirect(NavigationFlow.GetVendorContactWorkflowUrl(PopupControl.VendorContactAddress, Request.QueryString));

        }

        /// <summary>
        /// Verify that at least address line1, city and country has been entered.
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool ret = true;
            StringBuilder error = new StringBuilder();
            if (string.IsNullOrEmpty(txtAddressLine1.Text.Trim()))
            {
                ret = false;
                error.Append("Please enter address line1. ");
            }
            if (string.IsNullOrEmpty(txtCity.Text.Trim()))
            {
                ret = false;
                error.Append("Please enter city. ");
            }
            // This only fails when the dropdown has no selectable value, for example when the
            // country list is empty.
            if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
            {
                ret = false;
                error.Append("Please select a country.");
            }
            
            if (!ret)
            {
                // The combined messages are shown as a single warning, and false is returned to
                // the caller.
                Helpers.NotifyHelper.SetMessage(error.ToString(), "warning");
            }
                      
            return ret;
        }


        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }
        #endregion
        #endregion

    }
}
