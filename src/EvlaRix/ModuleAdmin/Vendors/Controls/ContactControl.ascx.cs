/*
 * Renders a vendor's contacts, held in VendorInfoModel.ContactInformationList, as an editable grid
 * and handles per-row remove commands against that same list. OnLoad binds the grid on every
 * request. ASP.NET raises postback command events after Load, so gvContact_RowCommand first
 * changes the list and then rebinds it to show the change. During binding, gvContact_RowDataBound
 * fills each row's label and builds its location, address, email, phone and website cells through
 * the Set*Column helpers. Each cell shows either an Add link or the current values with an Edit
 * link, and the location and address cells also get a Remove button. Every popup link and command
 * carries the row index so it points back to the same list position. Validate later rejects the
 * data if any contact lacks a location or an address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ContactControl : ControlBase
    {
        #region Private Members

        /// <summary>
        /// Label shown in the contact type column for every contact whose ContactTypeId is not 14.
        /// </summary>
        private const string SalesContactValue = "Sales Contact";
        /// <summary>
        /// Label shown in the contact type column only when ContactTypeId is 14.
        /// </summary>
        private const string GeneralContactValue = "General Contact";
        /// <summary>
        /// Looks up country and region names for the location column; one instance is created per
        /// control instance.
        /// </summary>
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        #endregion

        #region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The Add Contact popup URL does not depend on row data, so it is set once here with
            // no URL parameters.
            SetNavigationLinks();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rebinds on postbacks too, so rows and their dynamic controls exist before any row
            // command is handled.
            DisplayContacts();
        }

        #endregion

        #region Private Methods

        private void SetNavigationLinks()
        {
            lnkAddContact.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactType, null);
        }

        private void DisplayContacts()
        {
            // The grid binds directly to the model's list, so a row's RowIndex is used as that
            // contact's position in ContactInfoList by the links and commands built below.
            gvContact.DataSource = ContactInfoList;
            gvContact.DataBind();
        }

        protected void gvContact_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // DataItem is only a ContactInformation for data rows, so header and footer rows fail
            // the cast and are skipped.
            ContactInformation contactInfo = e.Row.DataItem as ContactInformation;

            if (contactInfo != null)
            {
                System.Web.UI.WebControls.Literal ltlContactType = e.Row.FindControl("ltlContactType") as System.Web.UI.WebControls.Literal;
                if (ltlContactType != null)
                {
                    if (contactInfo.Contact.ContactTypeId == 14)
                    {
                        ltlContactType.Text = GeneralContactValue;
                    }
                    else
                    {
                        ltlContactType.Text = SalesContactValue;
                    }
                }


                #region Location Column

                SetLocationColumn(contactInfo.ModifiedLocations, e);

                #endregion

                #region Address Column

                SetAddressColumn(contactInfo.Addresses, e);

                #endregion

                #region Email Column

                SetEmailColumn(contactInfo.Emails, e);

                #endregion

                #region Phone Number Column

                SetPhoneColumn(contactInfo.Phones, e);

                #endregion

                #region Website Column

                SetWebsiteColumn(contactInfo.Websites, e);

                #endregion

                #region RemoveLink Column
                System.Web.UI.WebControls.LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as System.Web.UI.WebControls.LinkButton;
                if (lbtnRemove != null)
                {
                    // The row index becomes the command argument that gvContact_RowCommand turns
                    // back into a list position.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }

                #endregion
            }
        }

        /// <summary>
        /// Builds a comma-separated list of names from the location entries. Only Country and
        /// Region entries are looked up, and other location types are skipped. An id whose lookup
        /// returns null adds nothing.
        /// </summary>
        private string GetLocationsString(ContentLocationCollection contentLocations)
        {
            StringBuilder str = new StringBuilder();

            foreach (ContentLocation contentLocation in contentLocations)
            {
                switch (contentLocation.LocationType)
                {
                    case LocationType.Country:
                        VerticalPlatform.Core.Data.Entities.Country country = _locationService.GetCountry((int)contentLocation.LocationId);
                        if (country != null)
                        {
                            // Every name is followed by ", " and the final separator is trimmed
                            // afterwards. For example, Country "A" then Region "B" builds "A, B,
                            // ", which becomes "A, B".
                            str.Append(country.Name + ", ");
                        }
                        break;

                    case LocationType.Region:
                        VerticalPlatform.Core.Data.Entities.Region region = _locationService.GetRegion((int)contentLocation.LocationId);
                        if (region != null)
                        {
                            str.Append(region.Name + ", ");
                        }
                        break;
                }
            }

            // The guard keeps Remove from running on an empty builder, which happens when there
            // are no entries or when every lookup found nothing; in those cases an empty string is
            // returned.
            if (str.Length > 0)
            {
                str.Remove(str.Length - 2, 2);
            }

            return str.ToString();
        }

        /// <summary>
        /// With locations present, this hides the Add link and writes the encoded names into
        /// phLocation, followed by an Edit popup link and a RemoveLocation button. With none, it
        /// only points the Add link at the same popup. In both cases the popup gets the row index
        /// as its "index" parameter.
        /// </summary>
        private void SetLocationColumn(ContentLocationCollection contentLocations, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            System.Web.UI.WebControls.HyperLink lnkAddLocation = e.Row.FindControl("lnkAddLocation") as System.Web.UI.WebControls.HyperLink;
            // The "index" parameter tells the popup which position in ContactInfoList it is
            // editing.
            urlParameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
            if (contentLocations.Count > 0)
            {
                lnkAddLocation.Visible = false;

                System.Web.UI.WebControls.PlaceHolder phLocation = e.Row.FindControl("phLocation") as System.Web.UI.WebControls.PlaceHolder;
                // The joined names are HTML-encoded as a whole, since GetLocationsString returns
                // plain text.
                phLocation.Controls.Add(new System.Web.UI.LiteralControl(System.Web.HttpUtility.HtmlEncode(GetLocationsString(contentLocations))));

                System.Web.UI.WebControls.HyperLink lnkEditLocation = new System.Web.UI.WebControls.HyperLink();
                lnkEditLocation.ID = "lnkEditLocation";
                lnkEditLocation.Text = "Edit";
                lnkEditLocation.CssClass = "aDialog grid_icon_link edit_content";
                lnkEditLocation.ToolTip = "Edit";
                lnkEditLocation.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactLocation, urlParameters);
                phLocation.Controls.Add(lnkEditLocation);

                System.Web.UI.WebControls.LinkButton lbtnRemoveLocation = new System.Web.UI.WebControls.LinkButton();
                lbtnRemoveLocation.ID = "lbtnRemoveLocation";
                lbtnRemoveLocation.CommandName = "RemoveLocation";
                // Handled in gvContact_RowCommand, which parses this argument back into the list
                // index.
                lbtnRemoveLocation.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                lbtnRemoveLocation.Text = "Remove";
                lbtnRemoveLocation.CssClass = "grid_icon_link delete_content";
                lbtnRemoveLocation.ToolTip = "Remove";
                phLocation.Controls.Add(lbtnRemoveLocation);
            }
            else
            {
                lnkAddLocation.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactLocation, urlParameters);
            }
        }


        /// <summary>
        /// Follows the same show-or-add pattern as the location cell, but it displays only the
        /// first address, as "Address1, City", even when the list holds several.
        /// </summary>
        private void SetAddressColumn(AddressInformationCollection addressInfoList, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            urlParameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));

            System.Web.UI.WebControls.HyperLink lnkAddAddress = e.Row.FindControl("lnkAddAddress") as System.Web.UI.WebControls.HyperLink;
            if (addressInfoList.Count > 0)
            {
                lnkAddAddress.Visible = false;
                System.Web.UI.WebControls.PlaceHolder phAddress = e.Row.FindControl("phAddress") as System.Web.UI.WebControls.PlaceHolder;

                StringBuilder str = new StringBuilder();
                // Both fields are joined before encoding, so the ", " separator passes through the
                // encoder unchanged.
                str.Append(System.Web.HttpUtility.HtmlEncode(addressInfoList[0].Address.Address1 + ", " + addressInfoList[0].Address.City));
                phAddress.Controls.Add(new System.Web.UI.LiteralControl(str.ToString()));

                System.Web.UI.WebControls.HyperLink lnkEditAddress = new System.Web.UI.WebControls.HyperLink();
                lnkEditAddress.ID = "lnkEditAddress";
                lnkEditAddress.Text = "Edit";
                lnkEditAddress.CssClass = "aDialog grid_icon_link edit_content";
                lnkEditAddress.ToolTip = "Edit";
                lnkEditAddress.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactAddress, urlParameters);
                phAddress.Controls.Add(lnkEditAddress);

                System.Web.UI.WebControls.LinkButton lbtnRemoveAddress = new System.Web.UI.WebControls.LinkButton();
                lbtnRemoveAddress.ID = "lbtnRemoveAddress";
                lbtnRemoveAddress.CommandName = "RemoveAddress";
                lbtnRemoveAddress.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                lbtnRemoveAddress.Text = "Remove";
                lbtnRemoveAddress.CssClass = "grid_icon_link delete_content";
                lbtnRemoveAddress.ToolTip = "Remove";
                phAddress.Controls.Add(lbtnRemoveAddress);
            }
            else
            {
                lnkAddAddress.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactAddress, urlParameters);
            }
        }

        /// <summary>
        /// Lists every phone number, one per line, then adds an Edit link. Unlike the location and
        /// address cells, it builds no Remove button.
        /// </summary>
        private void SetPhoneColumn(PhoneInformationCollection phoneInfoList, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            urlParameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));

            System.Web.UI.WebControls.HyperLink lnkAddPhoneNumber = e.Row.FindControl("lnkAddPhoneNumber") as System.Web.UI.WebControls.HyperLink;
            if (phoneInfoList.Count > 0)
            {
                lnkAddPhoneNumber.Visible = false;
                System.Web.UI.WebControls.PlaceHolder phPhoneNumber = e.Row.FindControl("phPhoneNumber") as System.Web.UI.WebControls.PlaceHolder;

                StringBuilder str = new StringBuilder();

                foreach (PhoneInformation phoneInfo in phoneInfoList)
                {
                    // Each number is encoded on its own and the "<br />" is appended raw
                    // afterwards, so the line breaks render as markup while the number text does
                    // not.
                    str.Append(System.Web.HttpUtility.HtmlEncode(phoneInfo.Phone.Number));
                    str.Append("<br />");
                }

                phPhoneNumber.Controls.Add(new System.Web.UI.LiteralControl(str.ToString()));

                System.Web.UI.WebControls.HyperLink lnkEditPhoneNumber = new System.Web.UI.WebControls.HyperLink();
                lnkEditPhoneNumber.ID = "lnkEditPhoneNumber";
                lnkEditPhoneNumber.Text = "Edit";
                lnkEditPhoneNumber.CssClass = "aDialog grid_icon_link edit_content";
                lnkEditPhoneNumber.ToolTip = "Edit";
                lnkEditPhoneNumber.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactPhone, urlParameters);
                phPhoneNumber.Controls.Add(lnkEditPhoneNumber);
            }
            else
            {
                lnkAddPhoneNumber.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactPhone, urlParameters);
            }
        }

        /// <summary>
        /// Lists every email address one per line, each encoded separately, then adds an Edit link.
        /// No Remove button is built for this cell.
        /// </summary>
        private void SetEmailColumn(EmailInformationCollection emailInfoList, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            urlParameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));

            System.Web.UI.WebControls.HyperLink lnkAddEmail = e.Row.FindControl("lnkAddEmail") as System.Web.UI.WebControls.HyperLink;
            if (emailInfoList.Count > 0)
            {
                lnkAddEmail.Visible = false;
                System.Web.UI.WebControls.PlaceHolder phEmail = e.Row.FindControl("phEmail") as System.Web.UI.WebControls.PlaceHolder;

                StringBuilder str = new StringBuilder();

                foreach (EmailInformation emailInfo in emailInfoList)
                {
                    str.Append(System.Web.HttpUtility.HtmlEncode(emailInfo.Email.EmailAddress));
                    str.Append("<br />");
                }

                phEmail.Controls.Add(new System.Web.UI.LiteralControl(str.ToString()));

                System.Web.UI.WebControls.HyperLink lnkEditEmail = new System.Web.UI.WebControls.HyperLink();
                lnkEditEmail.ID = "lnkEditEmail";
                lnkEditEmail.Text = "Edit";
                lnkEditEmail.CssClass = "aDialog grid_icon_link edit_content";
                lnkEditEmail.ToolTip = "Edit";
                lnkEditEmail.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactEmail, urlParameters);
                phEmail.Controls.Add(lnkEditEmail);
            }
            else
            {
                lnkAddEmail.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactEmail, urlParameters);
            }
        }

        /// <summary>
        /// Adds one literal control per website URL instead of a single combined string, then an
        /// Edit link. No Remove button is built here either.
        /// </summary>
        private void SetWebsiteColumn(WebsiteInformationCollection websiteInfoList, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            urlParameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));

            System.Web.UI.WebControls.HyperLink lnkAddWebsite = e.Row.FindControl("lnkAddWebsite") as System.Web.UI.WebControls.HyperLink;
            if (websiteInfoList.Count > 0)
            {
                lnkAddWebsite.Visible = false;
                System.Web.UI.WebControls.PlaceHolder phWebsite = e.Row.FindControl("phWebsite") as System.Web.UI.WebControls.PlaceHolder;

                // Build Website cell

                foreach (WebsiteInformation websiteInfo in websiteInfoList)
                {
                    phWebsite.Controls.Add(new System.Web.UI.LiteralControl(System.Web.HttpUtility.HtmlEncode(websiteInfo.Url.UrlText) + "<br />"));
                }

                System.Web.UI.WebControls.HyperLink lnkEditWebsite = new System.Web.UI.WebControls.HyperLink();
                lnkEditWebsite.ID = "lnkEditWebsite";
                lnkEditWebsite.Text = "Edit";
                lnkEditWebsite.CssClass = "aDialog grid_icon_link edit_content";
                lnkEditWebsite.ToolTip = "Edit";
                lnkEditWebsite.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactWebsite, urlParameters);
                phWebsite.Controls.Add(lnkEditWebsite);
            }
            else
            {
                lnkAddWebsite.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorContactWebsite, urlParameters);
            }
        }

        #endregion

        #region gvContact Events

        /// <summary>
        /// The command argument is always parsed as an integer list index before the command name
        /// is checked. After any command the grid is rebound, so rows, labels and indexes match the
        /// changed list.
        /// </summary>
        protected void gvContact_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            int currentIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

            switch (e.CommandName)
            {
                case "RemoveContact":
                    {
                        // Removing a contact shifts every later contact down by one. The rebind at
                        // the end gives the rows fresh indexes, so later commands and popup links
                        // stay aligned with the list.
                        ContactInfoList.RemoveAt(currentIndex);
                        break;
                    }

                case "RemoveLocation":
                    {
                        // Only locations with a positive Id are recorded in DeletedLocations; the
                        // others are simply dropped. Recording must happen before Clear, which
                        // empties the collection being iterated.
                        foreach (ContentLocation contentLoc in ContactInfoList[currentIndex].ModifiedLocations)
                        {
                            if (contentLoc.Id > 0)
                            {
                                ContactInfoList[currentIndex].DeletedLocations.Add(contentLoc);
                            }
                        }
                        ContactInfoList[currentIndex].ModifiedLocations.Clear();
                        break;
                    }

                case "RemoveAddress":
                    {
                        // Unlike locations, cleared addresses are not recorded in any deleted
                        // list.
                        ContactInfoList[currentIndex].Addresses.Clear();
                        break;
                    }

                case "RemoveWebsite":
                    {
                        ContactInfoList[currentIndex].Websites.Clear();
                        break;
                    }
            }

            DisplayContacts();
        }

        #endregion

        #region Save Event

        /// <summary>
        /// Checks every contact and returns false if any one has no location or no address. One
        /// warning is shown however many contacts fail, and an empty contact list passes.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;

            foreach (ContactInformation contactInfo in VendorInfoModel.ContactInformationList)
            {
                // Mirrors the two cells that get a Remove button, so removing a contact's last
                // location or address without adding a new one blocks saving.
                if (contactInfo.ModifiedLocations.Count == 0 || contactInfo.Addresses.Count == 0)
                {
                    isValid = false;
                }
            }

            if (!isValid)
            {
                string message = "Contact information should contain location and address.";

                NotifyHelper.SetMessage(message, "warning");
            }

            return isValid;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The same model list that Validate reads, so grid edits and validation always see one
        /// shared collection.
        /// </summary>
        private ContactInformationCollection ContactInfoList
        {
            get { return VendorInfoModel.ContactInformationList; }
        }

        #endregion
    }
}
