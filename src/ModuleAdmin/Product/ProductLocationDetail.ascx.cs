/*
 * Manages the list of locations where a product is featured, kept in the shared
 * ProductTabInformationModel. Country and region drop-downs are filled on every init. On load, a
 * new product's list is seeded on the first visit to this tab, and the grid is rebound. The list
 * is seeded from a vendor settings template, the vendor's own locations, or a single default
 * region. Added rows get negative ids to mark them unsaved, and deleting a stored row records its
 * id in DeletedLocations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using Product=VerticalPlatform.Core.Data.Entities.Product;
using VerticalPlatform.Admin.Web;

using System.Globalization;


namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductLocationDetail : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        /// <summary>
        /// Reads and writes straight through to the model, so the list outlives this control
        /// between requests. The setter replaces the whole collection, so any reference held to the
        /// old collection no longer matches what the grid shows.
        /// </summary>
        private ContentLocationCollection ModifiedLocations
        {
           get { return ProductTabInformationModel.ModifiedLocations; }
           set{ProductTabInformationModel.ModifiedLocations=value;}
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Items are added during init, before posted data is applied, so the drop-downs'
            // selected values from a postback can be restored onto them.
            LoadLocationDropDownLists();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentLocationCollection lstFeaturedContentLocations = new ContentLocationCollection();

            foreach (ContentLocation contentLocation in ProductTabInformationModel.ModifiedLocations)
            {
                if (contentLocation.ContentType == VerticalPlatform.Core.Data.Entities.ContentType.FeaturedProduct)
                {
                    lstFeaturedContentLocations.Add(contentLocation);
                }
            }


            //set vendor location setting to locations in case of a new product 
            if (ProductTabInformationModel.Product.Id == 0 && !ProductTabInformationModel.ProductTabInformation.VisitedLocationsTab)
            {
                // Seeding only happens for an unsaved product (Id 0) on the first visit. The flag
                // set just below stops later loads from overwriting locations the user has since
                // edited.
                HasVendorSettingsTemplate();
            }

            ProductTabInformationModel.ProductTabInformation.VisitedLocationsTab = true;
            // Binds on every load, including postbacks. The add and delete handlers rebind again
            // after they change the list.
            DisplayLocations();
        }

        private ContentLocationCollection DeletedLocations
        {
            get
            {
                return ProductTabInformationModel.DeletedLocations;
            }
        }



        #region LocationTab

        private void LoadLocationDropDownLists()
        {

            this.ddlCountry.DataTextField = "Name";
            this.ddlCountry.DataValueField = "Id";
            this.ddlCountry.DataSource = _locationService.GetCountries();
            this.ddlCountry.DataBind();

            // Only simple regions are listed, sorted by name. Values are written in invariant
            // culture so the int parsing during validation reads them back.
            _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(
                delegate(Region region)
                {
                    if (region.Type == RegionType.SimpleRegion)
                    {
                        this.ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                });
        }

        private void DisplayLocations()
        {
            this.gvLocation.DataSource = this.ModifiedLocations;
            this.gvLocation.DataBind();


            
        }

        /// <summary>
        /// Header and footer rows have no ContentLocation as DataItem, so the cast yields null and
        /// they are skipped.
        /// </summary>
        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ContentLocation contentLocation = e.Row.DataItem as ContentLocation;

            if (contentLocation != null)
            {
                Label lblLocationName = e.Row.FindControl("lblLocationName") as Label;

                if (lblLocationName != null)
                {
                    this.SetLocationName(lblLocationName, contentLocation.LocationType, contentLocation.LocationId);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    // Carries the ContentLocation Id, which is negative for unsaved rows, back to
                    // gvLocation_RowCommand.
                    lbtnDelete.CommandArgument = contentLocation.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Other location types, or a lookup that returns null, leave the label's text unchanged.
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
                case LocationType.SimpleRegion:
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

        protected void gvLocation_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId = 0;
                if (int.TryParse(e.CommandArgument.ToString(),out contentLocationId))
                {
                    ContentLocation locationToDelete = this.ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);

                    // Only the first row with that Id is removed. Positive ids are stored rows, so
                    // they are also recorded as Id-only stubs in DeletedLocations. Negative ids
                    // were never stored, so dropping them from the list is enough.
                    if (locationToDelete != null)
                        this.ModifiedLocations.Remove(locationToDelete);

                    //if location is an approved location
                    if (contentLocationId > 0)
                        this.DeletedLocations.Add(new ContentLocation(){Id = contentLocationId});

                    this.DisplayLocations();
                }
            }
        }

        /// <summary>
        /// Errors from the radio and drop-down checks are joined into one error message. A
        /// duplicate is reported as a separate warning. For example, choosing the country radio
        /// with country 5 selected passes unless a Country row with LocationId 5 is already in the
        /// list.
        /// </summary>
        private bool ValidateLocation()
        {
            bool isValid = true;
            StringBuilder errorMessage = new StringBuilder();
            // This default is overwritten in both branches that can succeed, so it only stays when
            // validation already failed.
            LocationType locationType = LocationType.SimpleRegion;
            int locationId = 0;

            if (this.rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(this.ddlRegion.SelectedValue))
                {
                    errorMessage.Append("Please select a region. ");
                    isValid = false;
                }
                else
                {
                    // This can throw on a non-numeric value. The region items are built from
                    // integer Ids, so their values parse.
                    locationId = int.Parse(this.ddlRegion.SelectedValue,CultureInfo.InvariantCulture);
                }
                locationType = LocationType.SimpleRegion;
            }
            else if (this.rdbCountry.Checked)
            {
                locationType = LocationType.Country;
                if (string.IsNullOrEmpty(this.ddlCountry.SelectedValue))
                {
                    errorMessage.Append("Please select a country. ");
                    isValid = false;
                }
                else
                {
                    locationId = int.Parse(this.ddlCountry.SelectedValue,CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Country;
            }
            else
            {
                errorMessage.Append("Please select a region or a country. ");
                isValid = false;
            }

            if(!isValid)
            {
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");                
            }
            else if (locationId > 0)
            {
                // The duplicate check only runs when the input was valid and a positive id was
                // selected.
                if (IsLocationAlreadyAdded(locationType, locationId))
                {                     
                    NotifyHelper.SetMessage("Selected location already added.", "warning");
                     isValid = false;
                }
            }

            return isValid;
        }

        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            // Set before validation, so it reads "true" whether or not the location is actually
            // added.
            this.hdnAddLocation.Value = "true";
            if (this.ValidateLocation())
            {
                ContentLocation location = this.GetContentLocation();

                // New rows get an id below every existing one, so ids never collide with stored or
                // other unsaved rows. An empty list gives -1. If the ids are {5, 12}, the minimum
                // is 5 and the new id is -5. If the ids are {-1, -3, 4}, the minimum is -3 and the
                // new id is -4.
                if (this.ModifiedLocations.Count == 0)
                {
                    location.Id = -1;
                }
                else
                {
                    //location id for the newly added locations is set to negative
                    int minId = this.ModifiedLocations.Min(l => l.Id);

                    if (minId > 0)
                        location.Id = -1 * minId;
                    else
                         location.Id = minId - 1;

                       
                }
                this.ModifiedLocations.Add(location);

                this.DisplayLocations();
            }

        }

        /// <summary>
        /// A match is by type and location id only, ignoring Exclude. So the same country cannot be
        /// both included and excluded.
        /// </summary>
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool isLocationAlreadyAdded = false;

            ContentLocation contentLocationAlreadyAdded = this.ModifiedLocations.FirstOrDefault(l => (l.LocationType == locationType && l.LocationId == locationId));

            if (contentLocationAlreadyAdded != null)
                isLocationAlreadyAdded = true;

            return isLocationAlreadyAdded;
        }

        /// <summary>
        /// Only called after ValidateLocation succeeds, so exactly one of the radio branches
        /// applies.
        /// </summary>
        private ContentLocation GetContentLocation()
        {
            ContentLocation location = new ContentLocation();

            if (this.rdbRegion.Checked)
            {
                location.LocationType = LocationType.SimpleRegion;
                int regionId = 0;
                if (int.TryParse(this.ddlRegion.SelectedValue, out regionId))
                {
                    location.LocationId = regionId;
                }
                // Exclude comes from the checkbox paired with the chosen radio button.
                location.Exclude = this.chkExcludeRegion.Checked;
            }
            else if (this.rdbCountry.Checked)
            {
                location.LocationType = LocationType.Country;
                int countryId = 0;
                if (int.TryParse(this.ddlCountry.SelectedValue, out countryId))
                {
                    location.LocationId = countryId;
                }
                location.Exclude = this.chkExcludeCountry.Checked;
            }

            location.ContentType = ContentType.FeaturedProduct;

            location.Enabled = true;
            // Every new row is tied to the current admin site.
            location.SiteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;

            return location;
        }
        /// <summary>
        /// Replaces the product's locations with the first non-empty source, in this order: the
        /// vendor settings template's locations for these categories and the manufacturer, then the
        /// vendor's own locations, then the default region.
        /// </summary>
        private void HasVendorSettingsTemplate()
        {
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            // Without at least one category and one vendor, the list is left as it is.
            if (ProductTabInformationModel.ProductCategoryInformationList.Count > 0 && ProductTabInformationModel.ProductVendorList.Count > 0)
            {
                ContentLocationCollection vendorSettingsLocation = new ContentLocationCollection();
                // Only the vendor returned by GetManufacturer is used. If it is null, nothing is
                // seeded.
                Vendor vendor= ProductTabInformationModel.ProductVendorList.GetManufacturer();
                string productCategories = string.Empty;
                // The category ids are joined into one comma-separated string for the template
                // lookup.
                productCategories = ProductTabInformationModel.ProductCategoryInformationList.GetCommaSeparatedString(x => x.ProductCategory.CategoryId);
                if (vendor != null)
                {

                    VendorSettingsTemplate vendorSettingsTemplate = productService.GetVendorSettingsTemplate(productCategories, vendor.Id);
                    if (vendorSettingsTemplate != null)
                    {
                        vendorSettingsLocation = _locationService.GetContentLocations(ContentType.VendorSettingsTemplate, vendorSettingsTemplate.Id);
                        if (vendorSettingsLocation.Count > 0)
                        {
                            int newTemplateLocationId = 0;
                            foreach (ContentLocation item in vendorSettingsLocation)
                            {
                                // The copied rows are renumbered -1, -2, -3 and so on, with
                                // ContentId cleared and retyped as featured-product rows. This
                                // makes them count as unsaved additions to this product. For
                                // example, a template with three locations yields ids -1, -2 and
                                // -3.
                                item.Id = --newTemplateLocationId;
                                item.ContentId = 0;
                                item.ContentType = ContentType.FeaturedProduct;
                            }
                            ModifiedLocations = vendorSettingsLocation;
                        }
                    }
                    // This fallback is reached when no template matches or the template has no
                    // locations.
                    if (vendorSettingsLocation.Count == 0)
                    {
                        ContentLocationCollection locationList = new ContentLocationCollection();
                        locationList = _locationService.GetContentLocations(ContentType.Vendor, vendor.Id);
                        if (locationList.Count > 0)
                        {
                            int newVendorLocationId = 0;
                            foreach (ContentLocation item in locationList)
                            {
                                item.Id = --newVendorLocationId;
                                item.ContentId = 0;
                                item.ContentType = ContentType.FeaturedProduct;
                            }
                            ModifiedLocations = locationList;
                        }
                        else
                        {
                            // Clear empties the model's current collection in place before the
                            // single default simple region is added.
                            ModifiedLocations.Clear();
                            ContentLocation contentLocation = new ContentLocation();
                            contentLocation.ContentType = ContentType.FeaturedProduct;
                            contentLocation.LocationId = _locationService.GetDefaultRegion().Id;
                            contentLocation.LocationType = LocationType.SimpleRegion;
                            ModifiedLocations.Add(contentLocation);
                        }
                    }
                }
                
                }
            }
        #endregion
    }
}
