/*
 * Lets an admin create or edit one region: on first load it fills the type dropdown and, for an
 * existing region, the name, description, locked type and two list boxes of member and
 * not-yet-added locations. The add and remove buttons move selected items, or the whole candidate
 * set, between those two list boxes, and each move ends with an alphabetical re-sort. Save
 * validates the form, turns every item in the added list into a RegionLocation, merges their
 * location flags onto the region, stores it through LocationService and redirects to the region
 * list. Between postbacks the code reads list contents back from the controls, and it asks the
 * services again only when a list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Collections;
using System.Globalization;


namespace EvlaRix.Platform.Region
{
    using Region = VerticalPlatform.Core.Data.Entities.Region;
    using Country = VerticalPlatform.Core.Data.Entities.Country;

    public partial class RegionEditor : PageBase
    {
        /// <summary>
        /// Value of the "Select" placeholder item, which ValidateData rejects. Because "-1" still
        /// parses as an int, LoadLocations and PopulateRemainingLocations don't return early on it;
        /// it matches neither Country nor State, so the lists come out empty.
        /// </summary>
        private const string DefaultRegionType = "-1";

        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private LocationService _locationService=ServiceFactory.CreateService<LocationService>();

			/// <summary>
			/// Cached region id, where 0 means a new region or not yet read.
			/// </summary>
			private int _regionId;

			private int RegionId
			{
				// Reads the "regid" query value only while the cache is 0; if it's missing or not
				// an integer the result stays 0, which btnSave_Click treats as creating a region.
				// For example "?regid=42" gives 42 and "?regid=abc" gives 0.
				get
				{
					var queryStringRegId = Request.QueryString["regid"];
					var regionId = 0;
					if (_regionId == 0 && !string.IsNullOrEmpty(queryStringRegId) && Int32.TryParse(queryStringRegId, out regionId))
					{
						_regionId = regionId;
					}

					return _regionId;
				}
			}

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Region;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        /// <summary>
        /// Types must be added before PopulateRegionProperties sets SelectedValue, since a
        /// DropDownList rejects a value with no matching item. On postbacks the controls keep their
        /// state, so neither call is repeated.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
					
            if (!IsPostBack)
            {
                PopulateRegionTypes();
                PopulateRegionProperties();
            }

            this.Title = "Region Editor";
        }

        #region Methods

        private void PopulateRegionTypes()
        {
            this.ddlRegionType.Items.Add(new ListItem("Select", DefaultRegionType));
            this.ddlRegionType.Items.Add(new ListItem(EnumHelper.GetRegionTypeName(RegionType.Country), ((int)RegionType.Country).ToString(CultureInfo.InvariantCulture)));
            this.ddlRegionType.Items.Add(new ListItem(EnumHelper.GetRegionTypeName(RegionType.State), ((int)RegionType.State).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Fills the form when RegionId resolves to a stored region; otherwise (new id 0 or not
        /// found) it resets the fields, leaves both lists empty and lets the user pick a type.
        /// </summary>
        private void PopulateRegionProperties()
        {
            Region region = _locationService.GetRegionById(RegionId);
            if (region != null)
            {
                this.txtRegionName.Text = region.Name;
                this.txtDescription.Text = region.Description;
                this.ddlRegionType.SelectedValue = ((int)region.Type).ToString(CultureInfo.InvariantCulture);
                // Once a region exists its type can't be changed here, so its stored locations
                // stay of one kind.
                this.ddlRegionType.Enabled = false;
                // The type must already be selected above, because PopulateRemainingLocations
                // reads it from the dropdown, not from the region.
                PopulateAddedRegionLocations(region);
                PopulateRemainingLocations(region);
                SortLocationsList();
            }
            else
            {
                this.txtRegionName.Text = string.Empty;
                this.txtDescription.Text = string.Empty;
                this.ddlRegionType.SelectedValue = DefaultRegionType;
                this.ddlRegionType.Enabled = true;
            }
        }

        /// <summary>
        /// Resolves each stored RegionLocation to a country or state by the region's type; ids that
        /// no longer resolve are skipped, and a region of any other type adds nothing.
        /// </summary>
        private void PopulateAddedRegionLocations(Region region)
        {
            this.lbAddedLocations.Items.Clear();

            RegionLocationCollection regionLocations = _locationService.GetLocationsForRegionId(region.Id);
            foreach (RegionLocation locations in regionLocations)
            {
                if (region.Type == RegionType.Country)
                {
                    Country country = _locationService.GetCountry(locations.LocationId);
                    if (country != null)
                    {
                        this.lbAddedLocations.Items.Add(new ListItem(country.Name, country.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                else if (region.Type == RegionType.State)
                {
                    State state = _locationService.GetState(locations.LocationId);
                    if (state != null)
                    {
                        this.lbAddedLocations.Items.Add(new ListItem(state.Name, state.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
        }

        /// <summary>
        /// Remaining = candidates minus ids already linked to the region. Countries come from
        /// UserService.GetEnabledCountries and states from all states. With enabled countries 1, 2,
        /// 3 and the region linked to 2, the list gets 1 and 3.
        /// </summary>
        private void PopulateRemainingLocations(Region region)
        {
            this.lbRemainingLocations.Items.Clear();

            int intRegionType;
            // A dropdown value that isn't an integer leaves the list cleared and stops here.
            if (!int.TryParse(this.ddlRegionType.SelectedValue, out intRegionType))
            {
                return;
            }
            
            var regionType = (RegionType)intRegionType;

            RegionLocationCollection addedregionLocations = _locationService.GetLocationsForRegionId(region.Id);
            if (regionType == RegionType.Country)
            {
                CountryCollection enabledCountries = _userService.GetEnabledCountries();
                foreach (Country country in enabledCountries)
                {
                    RegionLocation regionLocation = addedregionLocations.FirstOrDefault(rl => rl.LocationId == country.Id);
                    if (regionLocation == null)
                    {
                        this.lbRemainingLocations.Items.Add(new ListItem(country.Name, country.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
            else if (regionType == RegionType.State)
            {
                StateCollection states = _locationService.GetStates();
                foreach (State state in states)
                {
                    RegionLocation regionLocation = addedregionLocations.FirstOrDefault(rl => rl.LocationId == state.Id);
                    if (regionLocation == null)
                    {
                        this.lbRemainingLocations.Items.Add(new ListItem(state.Name, state.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch: every candidate of the selected type goes into one
        /// list and the other stays empty. True fills the remaining list (type change, Remove All);
        /// false fills the added list (Add All). An unparseable type leaves both lists as they
        /// were.
        /// </summary>
        private void LoadLocations(bool isRemainingLocations)
        {
            int intRegionType;
            if (!int.TryParse(this.ddlRegionType.SelectedValue, out intRegionType))
            {
                return;
            }

            this.lbAddedLocations.Items.Clear();
            this.lbRemainingLocations.Items.Clear();

            var regionType = (RegionType)intRegionType;
            if (regionType == RegionType.Country)
            {
                CountryCollection countries = _userService.GetEnabledCountries();
                foreach (Country country in countries)
                {
                    if (isRemainingLocations)
                    {
                        this.lbRemainingLocations.Items.Add(new ListItem(country.Name, country.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        this.lbAddedLocations.Items.Add(new ListItem(country.Name, country.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
            else if (regionType == RegionType.State)
            {
                StateCollection states = _locationService.GetStates();
                foreach (State state in states)
                {
                    if (isRemainingLocations)
                    {
                        this.lbRemainingLocations.Items.Add(new ListItem(state.Name, state.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        this.lbAddedLocations.Items.Add(new ListItem(state.Name, state.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }

            SortLocationsList();
        }

        /// <summary>
        /// Sorts both lists by display text, keeping each item's value.
        /// </summary>
        private void SortLocationsList()
        {
            // Items are copied out first because Clear would otherwise empty the source being
            // sorted.
            var remainingLocationsList = new List<ListItem>(this.lbRemainingLocations.Items.Cast<ListItem>());
            remainingLocationsList = remainingLocationsList.OrderBy(li => li.Text).ToList();
            this.lbRemainingLocations.Items.Clear();
            this.lbRemainingLocations.Items.AddRange(remainingLocationsList.ToArray());

            var addedLocationsList = new List<ListItem>(this.lbAddedLocations.Items.Cast<ListItem>());
            addedLocationsList = addedLocationsList.OrderBy(li => li.Text).ToList();
            this.lbAddedLocations.Items.Clear();
            this.lbAddedLocations.Items.AddRange(addedLocationsList.ToArray());
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Changing the type discards any items already moved and offers every candidate of the new
        /// type as remaining.
        /// </summary>
        protected void ddlRegionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadLocations(isRemainingLocations: true);
        }

        protected void btnAddItem_Click(object sender, EventArgs e)
        {
            // Selected items are gathered first, since removing from Items while enumerating it
            // would break the loop.
            var selectedRemainingLocationsList = new ListItemCollection();
            foreach (ListItem remainingLocationItem in this.lbRemainingLocations.Items)
            {
                if (remainingLocationItem.Selected)
                {
                    selectedRemainingLocationsList.Add(remainingLocationItem);
                }
            }
               
            if (selectedRemainingLocationsList.Count > 0)
            {
                foreach (ListItem item in selectedRemainingLocationsList)
                {
                    // The same ListItem object is moved, so its text and value carry over
                    // unchanged.
                    this.lbAddedLocations.Items.Add(item);
                    this.lbRemainingLocations.Items.Remove(item);
                }
                SortLocationsList();
            }
            else
            {
                NotifyHelper.SetMessage("Please select locations to add", "error");
            }
        }

        protected void btnRemoveItem_Click(object sender, EventArgs e)
        {
            // Mirror of btnAddItem_Click in the other direction.
            var selectedAddedLocationsList = new ListItemCollection();
            foreach (ListItem addedLocationItem in this.lbAddedLocations.Items)
            {
                if (addedLocationItem.Selected)
                {
                    selectedAddedLocationsList.Add(addedLocationItem);
                }
            }
               
            if (selectedAddedLocationsList.Count > 0)
            {
                foreach (ListItem item in selectedAddedLocationsList)
                {
                    this.lbRemainingLocations.Items.Add(item);
                    this.lbAddedLocations.Items.Remove(item);
                }
                SortLocationsList();
            }
            else
            {
                NotifyHelper.SetMessage("Please select locations to remove", "error");
            }
        }

        /// <summary>
        /// Add All only checks that something is left to add, then reloads the full candidate set
        /// into the added list rather than moving the remaining items.
        /// </summary>
        protected void btnAddAllItems_Click(object sender, EventArgs e)
        {
            if (this.lbRemainingLocations.Items.Count > 0)
            {
                LoadLocations(isRemainingLocations: false);
            }
            else
            {
                NotifyHelper.SetMessage("No locations found for addition.", "error");
            }
        }

        /// <summary>
        /// Remove All resets to the full candidate set as remaining, same as a type change.
        /// </summary>
        protected void btnRemoveAllItems_Click(object sender, EventArgs e)
        {
            if (this.lbAddedLocations.Items.Count > 0)
            {
                LoadLocations(isRemainingLocations: true);
            }
            else
            {
                NotifyHelper.SetMessage("No locations found for deletion.", "error");
            }
        }

        /// <summary>
        /// Builds one merged GeoLocation from every location: each country supplies its four flags
        /// in the first four slots, and each state supplies its single flag in the fifth slot. Each
        /// is combined into the running result with Or, starting from an empty GeoLocation.
        /// </summary>
        private GeoLocation GetRegionLocation(Region region, RegionLocationCollection regionLocations)
        {
            var regionLocation = new GeoLocation();

            foreach (RegionLocation location in regionLocations)
            {
                if (region.Type == RegionType.Country)
                {
                    var country = _locationService.GetCountry(location.LocationId);
                    var countryLocation = new GeoLocation(country.Flag1, country.Flag2, country.Flag3, country.Flag4, 0L);
                    regionLocation.Or(countryLocation);
                }
                else if (region.Type == RegionType.State)
                {
                    var state = _locationService.GetState(location.LocationId);
                    var stateLocation = new GeoLocation(0L, 0L, 0L, 0L, state.Flag1);
                    regionLocation.Or(stateLocation);
                }
            }

            return regionLocation;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // ValidateData has already shown its own error message when this returns false, so
            // nothing else happens.
            if (ValidateData())
            {
                Region region = null;
                // RegionId 0 creates an enabled region bound to GetRegionSiteId with the chosen
                // type; otherwise the stored region is loaded and its type is left as it was.
                if (this.RegionId == 0)
                {
                    region = new Region();
                    region.SiteId = GetRegionSiteId();
                    region.Enabled = true;
                    // int.Parse can't fail here because ValidateData already required the value to
                    // pass int.TryParse.
                    region.Type = (RegionType)int.Parse(this.ddlRegionType.SelectedValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    region = _locationService.GetRegionById(RegionId);
                }
                region.Name = this.txtRegionName.Text.Trim();
                region.Description = this.txtDescription.Text.Trim();

                var locations = new RegionLocationCollection();
                // Locations are built from the added list on the page, not from storage, so the
                // saved set is exactly what the user left there; values that aren't integers are
                // skipped.
                foreach (ListItem location in this.lbAddedLocations.Items)
                {
                    int locationId;
                    if (int.TryParse(location.Value, out locationId))
                    {
                        var regionLocation = new RegionLocation();
                        regionLocation.Enabled = true;
                        regionLocation.RegionId = region.Id;
                        regionLocation.LocationId = locationId;
                        locations.Add(regionLocation);
                    }
                }

                // The merged country flags are copied onto the region's four flag fields before
                // saving.
                var regionLocation1 = GetRegionLocation(region, locations);
                region.Flag1 = regionLocation1.CountryFlag1;
                region.Flag2 = regionLocation1.CountryFlag2;
                region.Flag3 = regionLocation1.CountryFlag3;
                region.Flag4 = regionLocation1.CountryFlag4;

                _locationService.SaveRegionInformation(region, locations);

                NotifyHelper.SetMessage("Region information saved successfully.", "ok");
                // Response.Redirect ends the current request, so the success message must be set
                // before it.
                Response.Redirect(Navigation.GetRegionListPageUrl());
            }
        }

        /// <summary>
        /// Returns the page's SiteId unless the "als" query value is present and non-empty, in
        /// which case the region gets no site.
        /// </summary>
        private int? GetRegionSiteId()
        {
            int? siteId = null;

            // return null if its public page
            if (string.IsNullOrEmpty(Request.QueryString["als"]))
            {
                siteId = this.SiteId;
            }

            return siteId;
        }

        /// <summary>
        /// Every failed check appends its message, so the user sees all problems in one
        /// notification. The placeholder check is separate from TryParse because "-1" parses: a
        /// value of "-1" fails only the first check, and an empty value fails only the second.
        /// </summary>
        private bool ValidateData()
        {
            bool isValid = true;

            StringBuilder errorMessage = new StringBuilder(string.Empty);
            if (string.IsNullOrEmpty(this.txtRegionName.Text.Trim()))
            {
                errorMessage.Append("Please provide the region name. ");
                isValid = false;
            }

            if (this.ddlRegionType.SelectedValue == DefaultRegionType)
            {
                errorMessage.Append("Please select the region type. ");
                isValid = false;
            }

            int regionType;
            if (!int.TryParse(this.ddlRegionType.SelectedValue, out regionType))
            {
                errorMessage.Append("Please select the region type. ");
                isValid = false;
            }

            if (this.lbAddedLocations.Items.Count == 0)
            {
                errorMessage.Append("Please select the region locations. ");
                isValid = false;
            }
            
            if (!isValid)
            {
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }

            return isValid;
        }

        #endregion
    }
}
