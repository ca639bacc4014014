/*
 * Edits the vendor's currency-by-location entries held in
 * VendorInfoModel.ModifiedCurrencyLocationList, as one tab of the vendor page. On every request
 * OnInit fills the region, country and currency drop-downs, and OnLoad binds the grid to that
 * shared list. The add button validates the selection, builds a new entry with a temporary
 * negative Id and appends it to the list. The grid's delete command removes an entry by its Id.
 * Entries change in the model's collection as they are added or deleted, so Validate only requires
 * at least one entry and Save only copies the update-all-products checkbox into the model, leaving
 * the hosting page to save the model.
 */
using EvlaRix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorCurrencyLocationsControl : ControlBase
    {
        protected System.Web.UI.WebControls.RadioButton rdbRegion;
        protected System.Web.UI.WebControls.DropDownList ddlRegion;
        protected System.Web.UI.WebControls.RadioButton rdbCountry;
        protected System.Web.UI.WebControls.DropDownList ddlCountry;
        protected System.Web.UI.WebControls.RadioButton rdbState;
        protected System.Web.UI.WebControls.DropDownList ddlStateCountry;
        protected System.Web.UI.WebControls.CheckBox chkExcludeState;
        protected System.Web.UI.WebControls.DropDownList ddlCurrency;
        protected System.Web.UI.WebControls.Button btnAddCurrencyLocation;
        protected System.Web.UI.WebControls.HiddenField hdnAddCurrencyLocation;
        protected System.Web.UI.WebControls.GridView gvVendorCurrencyLocation;
        protected System.Web.UI.WebControls.CheckBox chkUpdateAllProducts;

        /// <summary>
        /// These services are created once per control instance and reused by the lookups that
        /// SetLocationName and SetCurrency make for each grid row.
        /// </summary>
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Every read goes back to VendorInfoModel, so adding, deleting, Validate and the duplicate
        /// check all work on whatever collection the model exposes at that moment.
        /// </summary>
        private VendorCurrencyLocationCollection ModifiedCurrencyLocations
        {
            get
            {
                return VendorInfoModel.ModifiedCurrencyLocationList;
            }
        }

        /// <summary>
        /// The lists are bound during Init on every request, including postbacks, so their items
        /// exist before posted values are applied and the user's selection is kept.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadLocationDropDownLists();
            LoadCurrencyDropDownList();
        }

        /// <summary>
        /// Binds the grid on every load. The add and delete handlers run after this and rebind
        /// again so the grid shows their change.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DisplayCurrencyLocations();
        }

        private void LoadLocationDropDownLists()
        {
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = _locationService.GetCountries();
            ddlCountry.DataBind();

            // Only regions of type StaticManyToMany are offered, in name order. Their Ids are
            // written with the invariant culture, which matches the invariant-culture parsing in
            // ValidateCurrencyLocation.
            var regions = _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList();

            regions.ForEach(region =>
            {
                if (region.Type == RegionType.StaticManyToMany)
                {
                    ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                }
            });
        }

        private void LoadCurrencyDropDownList()
        {
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            CurrencyCollection currencyCollection = productService.GetCurrencyCollection();

            // The currency list shows each Description, and its value is the Id that
            // ValidateCurrencyLocation and GetCurrencyLocation parse.
            ddlCurrency.DataTextField = "Description";
            ddlCurrency.DataValueField = "Id";
            ddlCurrency.DataSource = currencyCollection;
            ddlCurrency.DataBind();
        }

        private void DisplayCurrencyLocations()
        {
            gvVendorCurrencyLocation.DataSource = ModifiedCurrencyLocations;
            gvVendorCurrencyLocation.DataBind();
        }

        /// <summary>
        /// Header and footer rows carry no DataItem, so the as-cast yields null and only data rows
        /// are filled in. Each row's location name and currency symbol come from service lookups.
        /// The delete link receives the entry's Id, which may be a temporary negative one, for
        /// RowCommand to use.
        /// </summary>
        protected void gvVendorCurrencyLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var currencyLocation = e.Row.DataItem as VendorCurrencyLocation;

            if (currencyLocation != null)
            {
                var lblLocation = e.Row.FindControl("lblLocationName") as Label;

                if (lblLocation != null)
                {
                    SetLocationName(lblLocation, currencyLocation.LocationType, currencyLocation.LocationId);
                }

                var lblCurrency = e.Row.FindControl("lblCurrency") as Label;

                if (lblCurrency != null)
                {
                    SetCurrency(lblCurrency, currencyLocation.CurrencyId);
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = currencyLocation.Id.ToString(CultureInfo.InvariantCulture);
                }

            }
        }

        /// <summary>
        /// Resolves the display name by location type. An unhandled type, or an Id the service does
        /// not find, leaves the label text as it was.
        /// </summary>
        private void SetLocationName(Label lblLocation, LocationType locationType, int locationId)
        {
            switch (locationType)
            {
                case LocationType.Country:

                    var country = _locationService.GetCountry(locationId);

                    if (country != null)
                    {
                        lblLocation.Text = country.Name;
                    }

                    break;

                case LocationType.Region:

                    var region = _locationService.GetRegion(locationId);

                    if (region != null)
                    {
                        lblLocation.Text = region.Name;
                    }

                    break;

                case LocationType.State:

                    var state = _locationService.GetState(locationId);

                    if (state != null)
                    {
                        lblLocation.Text = state.Name;
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the currency's InternationalSymbol, not the description used in the drop-down. A
        /// currency that is not found leaves the label unchanged.
        /// </summary>
        private void SetCurrency(Label lblCurrency, int currencyId)
        {
            var currency = _productService.GetCurrency(currencyId);

            if (currency != null)
            {
                lblCurrency.Text = currency.InternationalSymbol;
            }
        }

        /// <summary>
        /// Handles the DeleteCurrencyLocation command, whose argument is the Id set in
        /// RowDataBound. Unsaved rows are matched by their temporary negative Id in the same way as
        /// stored rows.
        /// </summary>
        protected void gvVendorCurrencyLocation_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteCurrencyLocation")
            {
                int currencyLocationId;

                if (int.TryParse(e.CommandArgument.ToString(), out currencyLocationId))
                {
                    var currencyLocationToDelete = ModifiedCurrencyLocations.FirstOrDefault(l => l.Id == currencyLocationId);

                    if (currencyLocationToDelete != null)
                    {
                        ModifiedCurrencyLocations.Remove(currencyLocationToDelete);
                    }

                    // Rebinds even when no entry matched, so the grid always reflects the current
                    // collection.
                    DisplayCurrencyLocations();
                }
            }
        }

        /// <summary>
        /// Collects every problem into one message instead of stopping at the first. A region or
        /// country must be chosen by radio button and have a selected value, and a currency must be
        /// selected. Only when all of these pass does it reject an exact duplicate of location
        /// type, location Id and currency Id, reported as a warning rather than an error.
        /// </summary>
        private bool ValidateCurrencyLocation()
        {
            bool valid = true;
            var validationMessage = new StringBuilder();

            // These defaults give the variables a value when neither radio button is checked; that
            // path has already been marked invalid.
            LocationType locationType = LocationType.Region;
            int locationId = 0;

            if (rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
                {
                    validationMessage.Append("Please select a region. ");
                    valid = false;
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

                if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
                {
                    validationMessage.Append("Please select a country. ");
                    valid = false;
                }
                else
                {
                    locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                }

                locationType = LocationType.Country;
            }
            else
            {
                validationMessage.Append("Please select a region or a country. ");
                valid = false;
            }

            int currencyId = 0;

            if (string.IsNullOrEmpty(ddlCurrency.SelectedValue))
            {
                validationMessage.Append("Please select a currency. ");
                valid = false;
            }
            else
            {
                currencyId = int.Parse(ddlCurrency.SelectedValue, CultureInfo.InvariantCulture);
            }

            if (!valid)
            {
                NotifyHelper.SetMessage(validationMessage.ToString(), "error");
            }
            else if (currencyId > 0 && locationId > 0 && IsCurrencyLocationAlreadyAdded(locationType, locationId, currencyId))
            {
                NotifyHelper.SetMessage("Selected currency location already added.", "warning");
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Runs after OnLoad has bound the grid, which is why it rebinds after adding.
        /// </summary>
        protected void btnAddCurrencyLocation_Click(object sender, EventArgs e)
        {
            if (ValidateCurrencyLocation())
            {
                var currencyLocation = GetCurrencyLocation();

                //set a temporary negative value for the new row added. 
                if (ModifiedCurrencyLocations.Count == 0)
                {
                    currencyLocation.Id = -1;
                }
                else
                {
                    // A new row gets an Id below every existing one, so it cannot clash with
                    // stored Ids or with earlier new rows. With Ids 5 and 12 the minimum is 5 and
                    // the new Id is -5. With Ids 12 and -5 the minimum is -5 and the new Id is -6.
                    // A minimum of 0 gives -1.
                    int tempNewId = ModifiedCurrencyLocations.Min(l => l.Id);

                    if (tempNewId > 0)
                    {
                        currencyLocation.Id = -1 * tempNewId;
                    }
                    else
                    {
                        currencyLocation.Id = tempNewId - 1;
                    }
                }

                ModifiedCurrencyLocations.Add(currencyLocation);
                DisplayCurrencyLocations();
                // Resets only the currency choice and leaves the location selected, so another
                // currency can be added for the same location.
                ddlCurrency.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Requires an exact match on all three fields, so the same location with a different
        /// currency is allowed.
        /// </summary>
        private bool IsCurrencyLocationAlreadyAdded(LocationType locationType, int locationId, int currencyId)
        {
            bool locationExists = false;

            var existingCurrencyLocation = ModifiedCurrencyLocations.FirstOrDefault
                                            (
                                              l => l.LocationType == locationType &&
                                              l.LocationId == locationId &&
                                              l.CurrencyId == currencyId
                                            );

            if (existingCurrencyLocation != null)
            {
                locationExists = true;
            }

            return locationExists;
        }

        /// <summary>
        /// Builds the entry from the current form selection and marks it enabled. It is called only
        /// after ValidateCurrencyLocation succeeds. Any value that fails to parse leaves its
        /// property at the default.
        /// </summary>
        private VendorCurrencyLocation GetCurrencyLocation()
        {
            var currencyLocation = new VendorCurrencyLocation();

            if (rdbRegion.Checked)
            {
                currencyLocation.LocationType = LocationType.Region;
                int selectedRegionId;

                if (int.TryParse(ddlRegion.SelectedValue, out selectedRegionId))
                {
                    currencyLocation.LocationId = selectedRegionId;
                }
            }
            else if (rdbCountry.Checked)
            {
                currencyLocation.LocationType = LocationType.Country;
                int selectedCountryId;

                if (int.TryParse(ddlCountry.SelectedValue, out selectedCountryId))
                {
                    currencyLocation.LocationId = selectedCountryId;
                }
            }

            int selectedCurrencyId;

            if (int.TryParse(ddlCurrency.SelectedValue, out selectedCurrencyId))
            {
                currencyLocation.CurrencyId = selectedCurrencyId;
            }

            currencyLocation.Enabled = true;
            return currencyLocation;
        }

        /// <summary>
        /// The hosting page calls this before switching tabs or saving. It requires the vendor to
        /// have at least one currency location.
        /// </summary>
        public override bool Validate()
        {
            bool valid = true;

            if (ModifiedCurrencyLocations.Count == 0)
            {
                valid = false;
                NotifyHelper.SetMessage("Please add vendor currency locations.", "error");
            }

            return valid;
        }

        /// <summary>
        /// The entries are already in the model's collection, so only the checkbox value is copied
        /// here.
        /// </summary>
        public override void Save()
        {
            VendorInfoModel.UpdateAllProductsCurrency = chkUpdateAllProducts.Checked;
        }
    }
}
