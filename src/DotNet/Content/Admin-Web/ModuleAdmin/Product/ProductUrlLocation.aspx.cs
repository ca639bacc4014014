using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Text;

using VerticalPlatform;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;


namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductUrlLocation : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        #region Constants

        // SessionKey to store the modified locations of a specific url.
        private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ProductUrl.ModifiedLocations";
        // SessionKey to store the deleted locations of a specific url.
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ProdcutUrl.DeletedLocations";

        #endregion

        #region Private Properties

        // Index of the Product's Url that is currently being open.
        private int? ProductUrlIndex
        {
            get
            {
                int? indexValue = null;

                int index;
                if (Int32.TryParse(Request.QueryString["index"], out index))
                {
                    indexValue = index;
                }

                return indexValue;
            }
        }

        // Modified locations of a specific url store in session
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

        // Deleted locations of a specific url stored in session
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

        #endregion

        #region Control Events

        #region Page Events

        /// <summary>
        /// Raises the initialize event
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                LoadLocationDropDownLists();
                ClearContentLocationSessionVariables();

                ProductUrlInformation productUrlInformation = GetCurrentProductUrlInfomation();
                if (productUrlInformation != null)
                {
                    ModifiedLocations.AddRange(productUrlInformation.ModifiedLocations);
                    DeletedLocations.AddRange(productUrlInformation.DeletedLocations);
                }
            }

            DisplayLocations();
        }

        // Gets the current Product url information.
        private ProductUrlInformation GetCurrentProductUrlInfomation()
        {
            ProductUrlInformation productUrlInformation = null;

            if (ProductUrlIndex != null)
            {
                productUrlInformation = ProductTabInformationModel.UrlInformationList[ProductUrlIndex.Value];
            }

            return productUrlInformation;
        }

        #endregion

        #endregion

        #region Event Handlers

        // this event is fires by the parent page and it is invoked when the user moves away from the dialog box performing a save action
        public override void OnSave()
        {
            base.OnSave();

            ProductUrlInformation productUrlInformation = GetCurrentProductUrlInfomation();

            // creates a new one in case of they are adding a new location with possibly content locations.
            if (productUrlInformation == null)
            {
                productUrlInformation = new ProductUrlInformation();

                ProductTabInformationModel.UrlInformationList.Add(productUrlInformation);
            }

            // adds all the locations from session
            productUrlInformation.ModifiedLocations.Clear();
            productUrlInformation.ModifiedLocations.AddRange(ModifiedLocations);
            productUrlInformation.DeletedLocations.Clear();
            productUrlInformation.DeletedLocations.AddRange(DeletedLocations);

            // Calls the parent dialog event, with showSavedMessage set to true
            OnDialogEvent(this, DialogEventResult.OK, "Product url location added successfully", true);
        }

        #endregion

        #region Private Methods

        private readonly LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        private void LoadLocationDropDownLists()
        {
            CountryCollection countries = _locationService.GetCountries();
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = countries;
            ddlCountry.DataBind();

            RegionCollection regionCollection = _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id);
            foreach (Region region in regionCollection)
            {
                if (region.Type == RegionType.Region)
                {
                    ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        // Binds the Locations grid.
        private void DisplayLocations()
        {
            gvLocation.DataSource = ModifiedLocations;
            gvLocation.DataBind();
        }

        // Deletes the content location variables stored in session
        private void ClearContentLocationSessionVariables()
        {
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
        }

        // Sets the location name based on the type of the location and Id.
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

        #endregion

        #region Event Handlers

        // Deletes the content location from session
        protected void gvLocation_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;
                if (Int32.TryParse(e.CommandArgument.ToString(), out contentLocationId))
                {
                    VerticalPlatform.Core.Data.Entities.ContentLocation contentLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);

                    // removes the location from the modified locations
                    if (contentLocation != null)
                    {
                        ModifiedLocations.Remove(contentLocation);
                    }
                    // if its a already saved location, then it needs to be added to the deleted locations
                    if (contentLocationId > 0)
                    {
                        DeletedLocations.Add(new VerticalPlatform.Core.Data.Entities.ContentLocation { Id = contentLocationId });
                    }

                    DisplayLocations();
                }
            }
        }


        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            if (ValidateLocation())
            {
                VerticalPlatform.Core.Data.Entities.ContentLocation contentLocation = GetContentLocation();

                // NOTES:It's safe to have a negative id as the new locations are saved in session.
                // However, it's important that the id is not zero as this value is interpreted as an existing location that needs to be updated.
                // An alternative to having a negative Id is just have a auto incremented column in the database to generate the Id.

                if (ModifiedLocations.Count == 0)
                {
                    contentLocation.Id = -1;
                }
                else
                {
                    int smallestId = ModifiedLocations.Min(l => l.Id);

                    if (smallestId > 0)
                    {
                        contentLocation.Id = -1 * smallestId;
                    }
                    else
                    {
                        contentLocation.Id = smallestId - 1;
                    }
                }
                ModifiedLocations.Add(contentLocation);
            }

            DisplayLocations();
        }

        // Gets the content location from the controls
        private VerticalPlatform.Core.Data.Entities.ContentLocation GetContentLocation()
        {
            VerticalPlatform.Core.Data.Entities.ContentLocation contentLocation = new VerticalPlatform.Core.Data.Entities.ContentLocation();

            if (rdbRegion.Checked)
            {
                contentLocation.LocationType = LocationType.Region;

                int regionId;
                if (Int32.TryParse(ddlRegion.SelectedValue, out regionId))
                {
                    contentLocation.LocationId = regionId;
                }

                contentLocation.Exclude = chkExcludeRegion.Checked;
            }
            else if (rdbCountry.Checked)
            {
                contentLocation.LocationType = LocationType.Country;

                int countryId;
                if (Int32.TryParse(ddlCountry.SelectedValue, out countryId))
                {
                    contentLocation.LocationId = countryId;
                }

                contentLocation.Exclude = chkExcludeCountry.Checked;
            }

            contentLocation.SiteId = AdminContext.Current.Site.Id;
            contentLocation.ContentType = ContentType.Product;
            contentLocation.Enabled = true;

            return contentLocation;
        }

        // Validates if the location can be added.
        private bool ValidateLocation()
        {
            bool isValid = true;

            StringBuilder sbMessage = new StringBuilder();
            LocationType locationType = LocationType.Region;
            int locationId = 0;

            if (rdbRegion.Checked)
            {
                if (String.IsNullOrEmpty(ddlRegion.SelectedValue))
                {
                    sbMessage.Append("Please select a region. ");
                    isValid = false;
                }
                else
                {
                    locationId = int.Parse(ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
                }

                locationType = LocationType.Region;
            }
            else if (rdbCountry.Checked)
            {
                locationType = LocationType.Country;

                if (String.IsNullOrEmpty(ddlCountry.SelectedValue))
                {
                    sbMessage.Append("Please select a country. ");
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
                sbMessage.Append("Please select a region or a country. ");
                isValid = false;
            }

            if (!isValid)
            {
                Helpers.NotifyHelper.SetMessage(sbMessage.ToString(), "error");
            }
            else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId))
            {
                Helpers.NotifyHelper.SetMessage("Selected location already added.", "warning");
                isValid = false;
            }
            return isValid;
        }

        // Checks if the location already exist.
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool exists = false;

            // check if the url being worked at the moment contains this content location id.
            VerticalPlatform.Core.Data.Entities.ContentLocation contentLocation = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (contentLocation != null)
            {
                exists = true;
            }

            // check the other Urls.
            ProductUrlInformationCollection urls = ProductTabInformationModel.UrlInformationList;
            if (urls != null && !exists)
            {
                foreach (ProductUrlInformation url in urls)
                {
                    if (!ReferenceEquals(url, GetCurrentProductUrlInfomation()))
                    {
                        contentLocation = url.ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
                        if (contentLocation != null)
                        {
                            exists = true;
                        }
                    }
                }
            }

            return exists;
        }

        // Sets the name of the location.
        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.ContentLocation location = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ContentLocation;
            if (location != null)
            {
                Label lblLocation = e.Row.FindControl("lblLocationName") as Label;
                if (lblLocation != null)
                {
                    // set the name of the location
                    SetLocationName(lblLocation, location.LocationType, location.LocationId);
                }

                LinkButton btnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (btnDelete != null)
                {
                    btnDelete.CommandArgument = location.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Gets the title to display at the top of the control
        /// </summary>
        public override string Title
        {
            get { return "Add Product Url Location"; }
        }
        #endregion
    }
}
