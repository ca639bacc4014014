/*
 * Lets an admin attach region or country locations, each marked include or exclude, to the content
 * item given by ContentId and ContentType. When SaveToDatabase is true, adds and deletes go
 * straight through LocationService. Otherwise edits are staged in two session collections: the
 * working list, and the ids to delete. A host page reads these through the static getters and
 * clears them. OnInit resets the staged state on the first request, OnLoad fills the dropdowns and
 * binds the grid, and the add and delete handlers change the list and rebind it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Location {
    public class ContentLocations : System.Web.UI.UserControl {
        /// <summary>
        /// Both services are created once per control instance, so a new pair is made on every
        /// request.
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private const string ModifiedLocationsSessionKey = "ModifiedLocations";
        private const string DeletedLocationsSessionKey = "DeletedLocations";
        private const string ListsLoadedViewStateKey = "ListsLoaded";

        protected System.Web.UI.WebControls.RadioButton rdbRegion;
        protected System.Web.UI.WebControls.DropDownList ddlRegion;
        protected System.Web.UI.WebControls.CheckBox chkExcludeRegion;
        protected System.Web.UI.WebControls.RadioButton rdbCountry;
        protected System.Web.UI.WebControls.DropDownList ddlCountry;
        protected System.Web.UI.WebControls.CheckBox chkExcludeCountry;
        protected System.Web.UI.WebControls.RadioButton rdbState;
        protected System.Web.UI.WebControls.DropDownList ddlStateCountry;
        protected System.Web.UI.WebControls.CheckBox chkExcludeState;
        protected System.Web.UI.WebControls.Button btnAddLocation;
        protected System.Web.UI.WebControls.GridView gvLocation;

        public int ContentId { get; set; }
        public ContentType ContentType { get; set; }
        public bool SaveToDatabase { get; set; }

        /// <summary>
        /// Null until DisplayLocations seeds it from the stored rows. After that it holds stored
        /// rows, which have positive ids, and staged new rows, which have negative ids.
        /// </summary>
        private ContentLocationCollection ModifiedLocations {
            get { return Session[ModifiedLocationsSessionKey] as ContentLocationCollection; }
            set { Session[ModifiedLocationsSessionKey] = value; }
        }

        /// <summary>
        /// Creates an empty collection on first access so callers can Add without a null check. Its
        /// entries carry only an Id.
        /// </summary>
        private ContentLocationCollection DeletedLocations {
            get {
                if (Session[DeletedLocationsSessionKey] == null) {
                    Session[DeletedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[DeletedLocationsSessionKey] as ContentLocationCollection;
            }
        }

        /// <summary>
        /// Static and reached through HttpContext.Current, so a host page can call it too. Without
        /// this, staged lists from one content item would carry over to the next one edited in the
        /// same session.
        /// </summary>
        public static void ClearContentLocationSessionVariables() {
            System.Web.HttpContext.Current.Session[DeletedLocationsSessionKey] = null;
            System.Web.HttpContext.Current.Session[ModifiedLocationsSessionKey] = null;
        }

        /// <summary>
        /// Rewrites temporary negative ids to 0 in place in the session collection, so -1 and -2
        /// both become 0 and read as new records. It returns null if nothing was ever staged.
        /// </summary>
        public static ContentLocationCollection GetUpdatedContentLocations() {
            var locations = System.Web.HttpContext.Current.Session[ModifiedLocationsSessionKey] as ContentLocationCollection;
            if (locations != null) {
                foreach (var location in locations) {
                    if (location.Id < 0) {
                        location.Id = 0;
                    }
                }
            }
            return locations;
        }

        /// <summary>
        /// Returns null if no stored row was deleted, because only the DeletedLocations getter
        /// creates the collection.
        /// </summary>
        public static ContentLocationCollection GetDeletedContentLocations() {
            return System.Web.HttpContext.Current.Session[DeletedLocationsSessionKey] as ContentLocationCollection;
        }

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // Runs only on the first request, so staged edits survive postbacks.
            if (!IsPostBack) {
                ClearContentLocationSessionVariables();
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // The lists are filled only while the country list has exactly one item. After binding
            // it has more, and this block is skipped.
            if (ddlCountry.Items.Count == 1) {
                ddlCountry.DataTextField = "Name";
                ddlCountry.DataValueField = "Id";
                ddlCountry.DataSource = _userService.GetEnabledCountries();
                ddlCountry.DataBind();

                // Get regions
                _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(delegate (Region region) {
                    // Only Forum-type regions are offered, in name order, each with its id in
                    // invariant-culture form as the item value.
                    if (region.Type == RegionType.Forum) {
                        ddlRegion.Items.Add(new System.Web.UI.WebControls.ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                });
            }
            // Runs on every load, so the grid is bound before the click handlers run and bound
            // again inside them.
            DisplayLocations();
        }

        private void DisplayLocations() {
            var locations = new ContentLocationCollection();

            // In direct mode stored rows are read fresh each time. In staged mode the first call
            // seeds the session list from the database and later calls show the staged list.
            if (SaveToDatabase) {
                locations = _locationService.GetContentLocations(ContentType, ContentId);
            } else {
                if (ModifiedLocations == null) {
                    ModifiedLocations = _locationService.GetContentLocations(ContentType, ContentId);
                }
                locations = ModifiedLocations;
            }
            gvLocation.DataSource = locations;
            gvLocation.DataBind();
        }

        /// <summary>
        /// Builds an unsaved row from the selected radio button. If the id fails to parse,
        /// LocationId keeps its default. If neither radio is checked, only the content, site and
        /// enabled fields are set, but Validate rejects that case first.
        /// </summary>
        private ContentLocation GetContentLocation() {
            ContentLocation contentLocation = new ContentLocation();

            if (rdbRegion.Checked) {
                contentLocation.LocationType = LocationType.Region;
                int regionId = 0;
                if (int.TryParse(ddlRegion.SelectedValue, out regionId)) {
                    contentLocation.LocationId = regionId;
                }
                contentLocation.Exclude = chkExcludeRegion.Checked;
            } else if (rdbCountry.Checked) {
                contentLocation.LocationType = LocationType.Country;
                int countryId = 0;
                if (int.TryParse(ddlCountry.SelectedValue, out countryId)) {
                    contentLocation.LocationId = countryId;
                }
                contentLocation.Exclude = chkExcludeCountry.Checked;
            }

            contentLocation.ContentType = ContentType;
            contentLocation.ContentId = ContentId;
            contentLocation.SiteId = AdminContext.Current.Site.Id;
            contentLocation.Enabled = true;

            return contentLocation;
        }

        protected void btnAddLocation_Click(object sender, EventArgs e) {
            // Validation comes first so GetContentLocation never runs without a region or country
            // chosen.
            if (Validate()) {
                ContentLocation contentLocation = GetContentLocation();
                if (!IsLocationAlreadyAdded(contentLocation)) {
                    if (SaveToDatabase) {
                        _locationService.SaveContentLocation(contentLocation);
                    } else {
                        // Temporary ids are kept negative so they never collide with stored ids.
                        // An empty list gives -1. Stored ids 5 and 9 give a minimum of 5, so the
                        // new id is -5. An existing -5 makes the minimum -5, so the new id is -6.
                        if (ModifiedLocations.Count == 0) {
                            contentLocation.Id = -1;
                        } else {
                            int minId = ModifiedLocations.Min(l => l.Id);
                            if (minId > 0) {
                                contentLocation.Id = -1 * minId;
                            } else {
                                contentLocation.Id = minId - 1;
                            }
                        }
                        ModifiedLocations.Add(contentLocation);
                    }
                } else {
                    // Shown for a match on type and location id, whatever the Exclude flag.
                    NotifyHelper.SetMessage("Content location already add to content.", "info");
                }
                DisplayLocations();
            }
        }

        /// <summary>
        /// Records the first applicable message as an error notification. Only the region and
        /// country radios count as a valid choice.
        /// </summary>
        private bool Validate() {
            bool isValidated = true;
            string message = string.Empty;

            if (rdbRegion.Checked) {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue)) {
                    message = "Please select a region.";
                    isValidated = false;
                }
            } else if (rdbCountry.Checked) {
                if (string.IsNullOrEmpty(ddlCountry.SelectedValue)) {
                    message = "Please select a country.";
                    isValidated = false;
                }
            } else {
                message = "Please select a region or a country.";
                isValidated = false;
            }

            if (!isValidated) {
                NotifyHelper.SetMessage(message, "error");
            }

            return isValidated;
        }

        private bool IsLocationAlreadyAdded(ContentLocation contentLocation) {
            bool alreadyContains = false;
            // In staged mode the check runs against the session list, which OnLoad has already
            // seeded.
            var locations = SaveToDatabase ? _locationService.GetContentLocations(ContentType, ContentId) : ModifiedLocations;
            if (locations == null) {
                return alreadyContains;
            }
            // Exclude is not compared, so including and excluding the same country count as a
            // duplicate.
            ContentLocation existingLocation = locations.FirstOrDefault(l => l.LocationType == contentLocation.LocationType && l.LocationId == contentLocation.LocationId);
            if (existingLocation != null) {
                alreadyContains = true;
            }
            return alreadyContains;
        }

        protected void gvLocation_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e) {
            if (e.CommandName == "DeleteLocation") {
                int contentLocationId = 0;
                // The argument is the row id written in gvLocation_RowDataBound, which may be
                // negative for a staged row.
                if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId)) {
                    if (SaveToDatabase) {
                        _locationService.DeleteContentLocation(contentLocationId);
                    } else {
                        var existingLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                        if (existingLocation != null) {
                            ModifiedLocations.Remove(existingLocation);
                        }

                        // Only positive ids are recorded, because negative ones were never stored.
                        // The placeholder carries only the Id for the host page to delete.
                        if (contentLocationId > 0) {
                            DeletedLocations.Add(new ContentLocation { Id = contentLocationId });
                        }
                    }
                    DisplayLocations();
                }
            }
        }

        /// <summary>
        /// Makes one service lookup per row. An unknown type or a missing record leaves the label
        /// text unchanged.
        /// </summary>
        private void SetLocationName(System.Web.UI.WebControls.Label lblLocation, LocationType locationType, int locationId) {
            switch (locationType) {
                case LocationType.Country:
                    Country country = _locationService.GetCountry(locationId);
                    if (country != null) {
                        lblLocation.Text = country.Name;
                    }
                    break;
                case LocationType.Region:
                    Region region = _locationService.GetRegionById(locationId);
                    if (region != null) {
                        lblLocation.Text = region.Name;
                    }
                    break;
                case LocationType.State:
                    State state = _locationService.GetState(locationId);
                    if (state != null) {
                        lblLocation.Text = state.Name;
                    }
                    break;
            }
        }

        protected void gvLocation_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e) {
            ContentLocation contentLocation = e.Row.DataItem as ContentLocation;
            // DataItem is not a ContentLocation on rows without data, such as the header, so those
            // rows are skipped.
            if (contentLocation != null) {
                var lblLocationname = e.Row.FindControl("lblLocationName") as System.Web.UI.WebControls.Label;
                if (lblLocationname != null) {
                    SetLocationName(lblLocationname, contentLocation.LocationType, contentLocation.LocationId);
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as System.Web.UI.WebControls.LinkButton;
                if (lbtnDelete != null) {
                    // Written with the invariant culture so int.TryParse in gvLocation_RowCommand
                    // reads it back; a value such as -3 round-trips.
                    lbtnDelete.CommandArgument = contentLocation.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
