/*
 * Lets an admin build a vendor's list of location entries (countries or generic regions, each
 * optionally marked as excluded) and shows it in a grid. The list lives in VendorInfoModel rather
 * than in this control, so every handler reads and changes that shared list and then rebinds the
 * grid. OnInit fills the drop-downs and OnLoad binds the grid. The add button validates the radio
 * and drop-down choice, builds a ContentLocation, gives it a negative temporary id and appends it.
 * The delete command removes the row and records positive ids in a separate deleted list; Validate
 * and Save then act on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Extensions;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using StructureMap.Attributes;
using System.Web.UI.WebControls;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class LocationControl : ControlBase
    {
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        /// <summary>
        /// Working list shown in the grid; entries added by this control carry negative temporary
        /// ids, while the others carry positive ids.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.ContentLocationCollection ModifiedLocations
        {
            get { return VendorInfoModel.ModifiedLocationList; }
        }

        /// <summary>
        /// Collects stub entries holding only an Id, one for each positive-id row the user deleted
        /// from the grid.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.ContentLocationCollection DeletedLocations
        {
            get { return VendorInfoModel.DeletedLocationList; }
        }

        #region "Events Methods"

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Filling the lists during Init on every request means the items exist before posted
            // form data is applied, so SelectedValue reflects the user's choice when the click
            // handlers run.
            LoadLocationDropDownLists();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binds the current list on every load; the add and delete handlers rebind again after
            // they change the list.
            DisplayLocations();
        }

        /// <summary>
        /// Load the data sources for the location drop down
        /// </summary>
        private void LoadLocationDropDownLists()
        {
            // Countries
            this.ddlCountry.DataTextField = "Name";
            this.ddlCountry.DataValueField = "Id";
            this.ddlCountry.DataSource = _locationService.GetCountries();
            this.ddlCountry.DataBind();

            // Regions
            _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(region =>
            {
                // The regions are sorted by name before filtering, and only Generic regions are
                // offered; every other region type is skipped.
                if (region.Type == RegionType.Generic) // Regular region only
                    this.ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
            });
        }

        private void DisplayLocations()
        {
            gvLocation.DataSource = this.ModifiedLocations;
            gvLocation.DataBind();
        }

        #endregion

        #region "GridView Event Methods"

        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no DataItem, so the cast yields null and they are
            // skipped.
            ContentLocation entry = (e.Row.DataItem as ContentLocation);
            if (entry != null)
            {
                Label lbl = e.Row.FindControl("lblLocationName") as Label;
                if (lbl != null)
                    SetLocationName(lbl, entry.LocationType, entry.LocationId);

                LinkButton ctl = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (ctl != null)
                    ctl.CommandArgument = entry.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// If the lookup returns null, or the type matches no case, the label keeps whatever text
        /// the markup gave it.
        /// </summary>
        private void SetLocationName(Label lblLocation, LocationType locationType, int locationId)
        {
            switch (locationType)
            {
                case LocationType.Country:
                    Country country = _locationService.GetCountry(locationId);
                    if (country != null)
                        lblLocation.Text = country.Name;

                    break;

                case LocationType.Region:
                    Region region = _locationService.GetRegion(locationId);
                    if (region != null)
                        lblLocation.Text = region.Name;

                    break;

                case LocationType.State:
                    State state = _locationService.GetState(locationId);
                    if (state != null)
                        lblLocation.Text = state.Name;

                    break;
            }
        }

        protected void gvLocation_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;
                if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId))
                {
                    // Matches on the row's Id, so a temporary id such as -2 removes exactly the
                    // row that was added with it.
                    ContentLocation contentLocation = this.ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (contentLocation != null)
                        this.ModifiedLocations.Remove(contentLocation);

                    // Negative temporary ids exist only in the working list, so only positive ids
                    // are queued as deletions.
                    if (contentLocationId > 0)
                        this.DeletedLocations.Add(new ContentLocation() { Id = contentLocationId });

                    DisplayLocations();
                }
            }
        }

        #endregion

        private bool ValidateLocation()
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder();

            // locationId stays 0 when no drop-down value parses, and the duplicate check below is
            // skipped for 0.
            LocationType locationType = LocationType.Region;
            int locationId = 0;

            if (this.rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(this.ddlRegion.SelectedValue))
                {
                    sb.Append("Please select a region. ");
                    isValid = false;
                }
                else
                    locationId = int.Parse(this.ddlRegion.SelectedValue, CultureInfo.InvariantCulture);

                locationType = LocationType.Region;
            }
            else if (this.rdbCountry.Checked)
            {
                locationType = LocationType.Country;
                if (string.IsNullOrEmpty(this.ddlCountry.SelectedValue))
                {
                    sb.Append("Please select a country. ");
                    isValid = false;
                }
                else
                    locationId = int.Parse(this.ddlCountry.SelectedValue, CultureInfo.InvariantCulture);

                locationType = LocationType.Country;
            }
            else
            {
                sb.Append("Please select a region or a country. ");
                isValid = false;
            }
            if (!isValid)
            {
                NotifyHelper.SetMessage(sb.ToString(), "error");
            }
            else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId))
            {
                NotifyHelper.SetMessage("Selected location already added.", "warning");
                isValid = false;
            }

            return isValid;
        }

        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            if (ValidateLocation())
            {
                ContentLocation location = GetContentLocation();

                #region "Create a temp Id for new location"

                // Temporary ids step downward and stay unique. An empty list gives -1. For ids {5,
                // 9} the minimum is 5, so the new id is -5; no negatives exist yet, so it cannot
                // clash. For ids {7, -1, -3} the minimum is -3, so the new id is -4.
                if ((this.ModifiedLocations.Count == 0))
                    location.Id = -1;
                else
                {
                    int minId = this.ModifiedLocations.Min(l => l.Id);
                    if (minId > 0)
                    {
                        // All id in modified location list are greater than zero, which means they all existed in db already.
                        // In this case we will mulitply them by -1 to set unique id for this location.
                        location.Id = -1 * minId;
                    }
                    else
                    {
                        // All location in modified location list are set up with id less than zero. We look for the minimum
                        // and add one away from it.
                        location.Id = minId - 1;
                    }
                }
                #endregion

                this.ModifiedLocations.Add(location);
                DisplayLocations();
            }
        }

        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool isAdded = false;

            ContentLocation location = this.ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (location != null)
                isAdded = true;

            return isAdded;
        }

        /// <summary>
        /// Called only after ValidateLocation passes, which guarantees that one of the two radio
        /// buttons is checked.
        /// </summary>
        private ContentLocation GetContentLocation()
        {
            ContentLocation location = new ContentLocation();

            if (this.rdbRegion.Checked)
            {
                location.LocationType = LocationType.Region;
                int locationId;
                // A value that fails to parse leaves LocationId at its default, but validation has
                // already parsed the same value.
                if (int.TryParse(this.ddlRegion.SelectedValue, out locationId))
                    location.LocationId = locationId;

                location.Exclude = this.chkExcludeRegion.Checked;
            }
            else if (this.rdbCountry.Checked)
            {
                location.LocationType = LocationType.Country;
                int locationId;
                if (int.TryParse(this.ddlCountry.SelectedValue, out locationId))
                    location.LocationId = locationId;

                location.Exclude = this.chkExcludeCountry.Checked;
            }

            location.ContentType = ContentType.Vendor;
            location.Enabled = true;
            location.SiteId = AdminContext.Current.Site.Id;

            return location;
        }

        #region IControlSaveHandler Members

        /// <summary>
        /// Requires at least one location in the working list; deleting every row makes the save
        /// fail, and an error message is shown.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;
            if (this.ModifiedLocations.Count == 0)
            {
                isValid = false;
                NotifyHelper.SetMessage("Please add currency locations.", "error");
            }
            return isValid;
        }

        public override void Save()
        {
            // Only the checkbox is copied here, because the add and delete handlers already wrote
            // every location change into VendorInfoModel's lists.
            VendorInfoModel.UpdateAllProductsLocation = chkUpdateAllProducts.Checked;
        }
        #endregion

    }
}
