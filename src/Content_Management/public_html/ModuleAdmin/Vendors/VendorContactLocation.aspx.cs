/*
 * Edits the list of region and country locations, each either included or excluded, attached to
 * one vendor contact held in VendorInfoModel.ContactInformationList. On the first request the
 * contact's modified and deleted location lists are copied into two session-held collections.
 * Every add and delete during postbacks acts on those copies, and the grid is rebound from the
 * modified copy. Save writes both copies back to the contact, creating and appending a contact
 * when the query string has no index. Locations added here get negative ids, which tell them apart
 * from stored records with positive ids; only the stored records are recorded as deleted when
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorContactLocation : DialogBase
    {
        /// <summary>
        /// These keys are fixed per session rather than per contact, so the working lists must be
        /// reset and reseeded on each first load, as OnInit does.
        /// </summary>
        private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.ModuleAdmin.Vendors.ModifiedLocations";
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.ModuleAdmin.Vendors.DeletedLocations";

        protected RadioButton rdbRegion;
        protected DropDownList ddlRegion;
        protected CheckBox chkExcludeRegion;
        protected RadioButton rdbCountry;
        protected DropDownList ddlCountry;
        protected CheckBox chkExcludeCountry;
        protected RadioButton rdbState;
        protected DropDownList ddlStateCountry;
        protected CheckBox chkExcludeState;
        protected Button btnAddLocation;
        protected GridView gvLocation;

        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        /// <summary>
        /// Lazily creates an empty collection in session on first access, so callers can add to it
        /// without a null check.
        /// </summary>
        private ContentLocationCollection ModifiedLocations
        {
            get
            {
                if (Session[ModifiedLocationsSessionKey] == null)
                {
                    Session[ModifiedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[ModifiedLocationsSessionKey] as ContentLocationCollection;
            }
        }

        /// <summary>
        /// Holds id-only placeholders for stored locations removed in this dialog; it is filled by
        /// the delete command and copied to the contact on save.
        /// </summary>
        private ContentLocationCollection DeletedLocations
        {
            get
            {
                if (Session[DeletedLocationsSessionKey] == null)
                {
                    Session[DeletedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[DeletedLocationsSessionKey] as ContentLocationCollection;
            }
        }
      
        /// <summary>
        /// Null when the "index" query value is missing or not an integer; a null index means the
        /// dialog is building a new contact.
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
        /// <summary>
        /// Falls back to 0 when there is no current contact, for example when the dialog was opened
        /// without an index.
        /// </summary>
        private int ContactId
        {
            get
            {
                ContactInformation contactInfo = GetCurrentContactInformation();
                int contactId = 0;
                if (contactInfo != null)
                {
                    contactId = contactInfo.Contact.Id;
                }
                return contactId;
            }
        }

        /// <summary>
        /// Null when "cnttype" is absent or not an integer.
        /// </summary>
        private int? ContactTypeId
        {
            get
            {
                int? contactTypeId = null;
                int contactType;
                if(int.TryParse(Request.QueryString["cnttype"],out contactType))
                {
                    contactTypeId = contactType;
                }
                return contactTypeId;
            }
        }

     
        /// <summary>
        /// Setting the entries to null makes the next property read create fresh empty collections.
        /// </summary>
        private void ClearContentLocationSessionVariables()
        {
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
        }

        /// <summary>
        /// The dropdowns and session lists are filled only on the first request; on postbacks the
        /// session lists carry the edits. The grid is bound on every request, and the add and
        /// delete handlers rebind it after they change the list.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {                
                LoadLocationDropDownLists();
                ClearContentLocationSessionVariables();
                ContactInformation contactInfo = GetCurrentContactInformation();
                if (contactInfo != null)
                {
                    this.ModifiedLocations.AddRange(contactInfo.ModifiedLocations);
                    this.DeletedLocations.AddRange(contactInfo.DeletedLocations);
                }
            }
            DisplayLocations();
        }

        /// <summary>
        /// Returns null only when ContactIndex is null; otherwise the index is used directly
        /// against the model's contact list.
        /// </summary>
        private ContactInformation GetCurrentContactInformation()
        {
            ContactInformation contactinfo = null;
            if (this.ContactIndex != null)
            {
                contactinfo = VendorInfoModel.ContactInformationList[this.ContactIndex.Value];
            }

            return contactinfo;
        }

      

        /// <summary>
        /// The country list binds every country from the service. The region list keeps only
        /// Standard regions of the current site, sorted by name, with each value being the region
        /// id formatted in invariant culture.
        /// </summary>
        private void LoadLocationDropDownLists()
        {
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = _locationService.GetCountries();
            ddlCountry.DataBind();

            IEnumerable<Region> regions = _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name);
            regions.ToList().ForEach(region =>
            {
                if (region.Type == RegionType.Standard)
                {
                    ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                }
            });

        }
        /// <summary>
        /// Reads the contact's saved list, not the session copy, so adding a location in this
        /// dialog does not switch the title to "Edit Location" until it has been saved.
        /// </summary>
        public override string Title
        {
            get
            {
                string title = "Add Location";
                if (GetCurrentContactInformation() != null)
                {
                    if (GetCurrentContactInformation().ModifiedLocations.Count > 0)
                    {
                        title = "Edit Location";
                    }
                }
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
                return "Add Address";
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
        /// Clearing before each AddRange replaces the contact's lists instead of appending to them,
        /// so saving twice does not duplicate entries. A new contact is appended at the end of the
        /// list, which puts it at index Count - 1.
        /// </summary>
        private void Save()
        {
            ContactInformation contactinfo = GetCurrentContactInformation();
            if (contactinfo == null)
            {
                contactinfo = new ContactInformation();                
                VendorInfoModel.ContactInformationList.Add(contactinfo);
            }

            contactinfo.ModifiedLocations.Clear();
            contactinfo.ModifiedLocations.AddRange(this.ModifiedLocations);
            contactinfo.DeletedLocations.Clear();
            contactinfo.DeletedLocations.AddRange(this.DeletedLocations);
        }

        public override void OnSave()
        {
            Save();
            base.OnDialogEvent(this, DialogEventResult.Ok, "Contact locations added successfully", true);
        }

        /// <summary>
        /// For a new contact the redirect index is the position Save just appended it at. For
        /// example, with two contacts already in the list the new one is at index 2, and "n"="1" is
        /// sent with it.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            Save();
            NameValueCollection queryString = new NameValueCollection();
            if (ContactIndex == null)
            {
                queryString.Add("n", "1");
                int currentIndex = VendorInfoModel.ContactInformationList.Count - 1;
                queryString.Add("index", currentIndex.ToString(CultureInfo.InvariantCulture));

            }
            else
            {
                int currentIndex = ContactIndex.Value;
                queryString.Add("index", currentIndex.ToString(CultureInfo.InvariantCulture));
            }

            // The redirect keeps the same contact index, so the next workflow step edits the
            // contact saved here.
            this.Response.Redirect(NavigationFlow.GetVendorContactWorkflowUrl(PopupControl.VendorContactLocation, queryString));
        }

        /// <summary>
        /// Checks only the session copy: at least one location must be in the list before the
        /// dialog can save.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;
            StringBuilder invalidMessage = new StringBuilder();
            if (this.ModifiedLocations.Count == 0)
            {
                isValid = false;
                invalidMessage.Append("Please select a country or region. ");
            }

            if (!isValid)
            {
                OnDialogEvent(this, DialogEventResult.Invalid, invalidMessage.ToString());
            }
            return isValid;
        }

        private void DisplayLocations()
        {
            gvLocation.DataSource = this.ModifiedLocations;
            gvLocation.DataBind();
        }

        /// <summary>
        /// The delete button's argument is the ContentLocation id, which is negative for rows added
        /// in this dialog and positive for stored ones; gvLocation_RowCommand relies on that sign.
        /// </summary>
        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ContentLocation location = e.Row.DataItem as ContentLocation;
            if (location != null)
            {
                Label lblLocation = e.Row.FindControl("lblLocationName") as Label;
                if (lblLocation != null)
                {
                    SetLocationName(lblLocation, location.LocationType, location.LocationId);
                }
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = location.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }


        /// <summary>
        /// Looks up the display name by location type. The label keeps its text when the lookup
        /// returns null or the type is none of the three handled cases.
        /// </summary>
        private void SetLocationName(Label lblLocation, LocationType locationType, int locationId)
        {
            switch (locationType)
            {
                case LocationType.Country:
                    Country country = _locationService.GetCountry(locationId);
                    if (country != null)
                    {
                        lblLocation.Text = country.Name;
                    }
                    break;
                case LocationType.Region:
                    Region region = _locationService.GetRegion(locationId);
                    if (region != null)
                    {
                        lblLocation.Text = region.Name;
                    }
                    break;
                case LocationType.State:
                    State state = _locationService.GetState(locationId);
                    if (state != null)
                    {
                        lblLocation.Text = state.Name;
                    }
                    break;
            }
        }
  
        /// <summary>
        /// Removes the matching row from the session list. Only positive ids are added to
        /// DeletedLocations, because negative ids belong to rows that were never stored and can
        /// simply be dropped.
        /// </summary>
        protected void gvLocation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;
                if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId))
                {
                    ContentLocation location = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (location != null)
                    {
                        ModifiedLocations.Remove(location);
                    }

                    if (contentLocationId > 0)
                    {
                        // The placeholder carries only the id, which is all the deleted list keeps
                        // for a stored location.
                        DeletedLocations.Add(new ContentLocation { Id = contentLocationId });
                    }
                    DisplayLocations();
                }
            }
        }
        /// <summary>
        /// Gives each new location a negative temporary id that is lower than every id in the list.
        /// An empty list gives -1. With ids {5, 8} the minimum is 5, so the new id is -5. With ids
        /// {-5, 8} the minimum is -5, so the new id is -6.
        /// </summary>
        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            if (ValidateLocation())
            {
                ContentLocation location = GetContentLocation();
                if (ModifiedLocations.Count == 0)
                {
                    location.Id = -1;
                }
                else
                {
                    int minContentLocationId = ModifiedLocations.Min(l => l.Id);
                    if (minContentLocationId > 0)
                    {
                        location.Id = -1 * minContentLocationId;
                    }
                    else
                    {
                        location.Id = minContentLocationId - 1; //Decrement the Id by 1
                    }

                }
                ModifiedLocations.Add(location);
            }
            // Rebinding runs even when validation fails, so the grid still shows the session list
            // after the postback.
            DisplayLocations();
        }
        /// <summary>
        /// Reads only the region or country selection; ValidateLocation has already confirmed that
        /// one of those radios is checked with a value. LocationId keeps its default if the
        /// selected value does not parse.
        /// </summary>
        private ContentLocation GetContentLocation()
        {
            ContentLocation location = new ContentLocation();
            if (rdbRegion.Checked)
            {
                location.LocationType = LocationType.Region;
                int regionId;
                if (int.TryParse(ddlRegion.SelectedValue, out regionId))
                {
                    location.LocationId = regionId;
                }
                location.Exclude = chkExcludeRegion.Checked;
            }
            else if (rdbCountry.Checked)
            {
                location.LocationType = LocationType.Country;
                int countryId;
                if (int.TryParse(ddlCountry.SelectedValue, out countryId))
                {
                    location.LocationId = countryId;
                }
                location.Exclude = chkExcludeCountry.Checked;
            }
            // Every added location is stamped with the current site, the Contact content type and
            // an enabled state.
            location.SiteId = AdminContext.Current.Site.Id;
            location.ContentType = ContentType.Contact;
            location.Enabled = true;
            return location;
        }

        /// <summary>
        /// Requires the region or country radio to be checked with a non-empty selection; any other
        /// choice, including the state radio, gives the combined region-or-country message. Errors
        /// are shown through NotifyHelper. The duplicate check runs only when the selection passes
        /// and its parsed id is positive.
        /// </summary>
        private bool ValidateLocation()
        {
            bool isValid = true;
            StringBuilder invalidMessage = new StringBuilder();
            LocationType locationType = LocationType.Region;
            int locationId = 0;
            if (rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
                {
                    invalidMessage.Append("Please select a region. ");
                    isValid = false;
                }
                else
                {
                    // The value is safe to parse without TryParse because the region list values
                    // are written as invariant-culture integers in LoadLocationDropDownLists.
                    locationId = int.Parse(ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Region;
            }
            else if (rdbCountry.Checked)
            {
                locationType = LocationType.Country;
                if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
                {
                    invalidMessage.Append("Please select a country. ");
                    isValid = false;
                }
                else
                {
                    locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Country;

            }
            else
            {
                invalidMessage.Append("Please select a region or a country. ");
                isValid = false;
            }
            // A failed selection is reported as an error, while a duplicate is reported as a
            // warning; both return false so no location is added.
            if (!isValid)
            {
                NotifyHelper.SetMessage(invalidMessage.ToString(), "error");
            }
            else if (locationId > 0)
            {
                if (IsLocationAlreadyAdded(locationType, locationId))
                {
                    NotifyHelper.SetMessage("Selected location already added.", "warning");
                    isValid = false;
                }

            }
            return isValid;
        }

        /// <summary>
        /// A location counts as already added if it is in this dialog's session list, or in the
        /// saved list of any other contact in the model with the same contact type.
        /// </summary>
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool isAlreadyAdded = false;
            ContentLocation contentLocation = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (contentLocation != null)
            {
                isAlreadyAdded = true;
            }
            ContactInformationCollection contactInformationList = VendorInfoModel.ContactInformationList;
            ContactInformation selectedContact = GetCurrentContactInformation();
            int counter = 1;
            if (contactInformationList != null && !isAlreadyAdded)
            {              
                foreach (ContactInformation contactinfo in contactInformationList)
                {
                    // Contacts of other types may share locations; only contacts of the same type
                    // are compared.
                    if (contactinfo.Contact.ContactTypeId == selectedContact.Contact.ContactTypeId)
                    {
                        // Compares by reference to skip the contact being edited, whose edits are
                        // checked through the session list above rather than its saved list.
                        if(contactinfo != selectedContact)
                        {
                            contentLocation = contactinfo.ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
                            if (contentLocation != null)
                            {
                                isAlreadyAdded = true;
                            }
                        }
                       
                    }
                    counter++;
                
                }
            }
            return isAlreadyAdded;
        }

        /// <summary>
        /// Supplies the CSS class the dialog container uses for this vendor contact workflow step.
        /// </summary>
        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }
    }
}
