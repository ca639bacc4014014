/*
 * A dialog page that edits one price group for a vendor settings template: a currency, a name and
 * a set of included or excluded regions and countries. The template is picked by the "vstid" query
 * value and the price group by "cid". On first load the group's saved locations are copied into
 * two session collections, one for kept and added locations and one for deleted ones. Grid adds
 * and deletes change only those collections. OnSave builds a fresh currency-location record from
 * the form and the session collections, then replaces or appends it in the template's
 * ModifiedCurrencyLocations list in VendorInfoModel.
 */
namespace EvlaRix.ModuleAdmin.Vendors {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using VerticalPlatform.Core.Data.Collections;
	using VerticalPlatform.Core.Data.CompositeEntities;
	using VerticalPlatform.Core.Data.Entities;
	using VerticalPlatform.Core.Services;
	using VerticalPlatform.Admin.Web;
	using VerticalPlatform.Admin.Web.UI;
	using System.Globalization;

	/// <summary>
	/// Its state across postbacks lives in the session collections and in VendorInfoModel; none of
	/// its own methods writes locations or currencies through a service, and the location service
	/// is used only for lookups.
	/// </summary>
	public class VendorSettingsTemplateCurrencyLocations : DialogBase {

	    /// <summary>
	    /// These keys are constants, not tied to a template or price group, so OnInit must reset
	    /// them on each first load to drop leftovers from an earlier dialog.
	    /// </summary>
	    private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.Vendor.Template.CurrencyLocations.ModifiedLocations";
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.Vendor.Template.CurrencyLocations.DeletedLocations";

        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        /// <summary>
        /// The cached value 0 means the query value was absent, not numeric or not yet read.
        /// </summary>
        private int _settingsTemplateId = 0;
        private int _currencyLocationId = 0;

        protected TextBox txtCurrencyLocationName;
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
        protected DropDownList ddlCurrency;

        /// <summary>
        /// Parses "vstid" and caches it; for example "?vstid=12" yields 12. While the cache is
        /// still 0 the query string is read again on every access.
        /// </summary>
        private int VendorettingsTemplateId {
            get {
                string settingsTemplateIdStr = this.Request.QueryString["vstid"] as string;
                int settingsTemplateId = 0;
                if (_settingsTemplateId == 0 && !string.IsNullOrEmpty(settingsTemplateIdStr) && int.TryParse(settingsTemplateIdStr, out settingsTemplateId)) {
                    _settingsTemplateId = settingsTemplateId;
                }
                return _settingsTemplateId;
            }
        }

        /// <summary>
        /// Parses "cid" the same way. A value with no matching entry in ModifiedCurrencyLocations
        /// makes the dialog add a new price group instead of editing one.
        /// </summary>
        private int CurrencyLocationId {
            get {
                string currencyLocationIdStr = this.Request.QueryString["cid"] as string;
                int currencyLocationId = 0;
                if (_currencyLocationId == 0 && !string.IsNullOrEmpty(currencyLocationIdStr) && int.TryParse(currencyLocationIdStr, out currencyLocationId)) {
                    _currencyLocationId = currencyLocationId;
                }
                return _currencyLocationId;
            }
        }

        /// <summary>
        /// Created on first access, so the getter never returns null. It holds every location shown
        /// in the grid: saved ones keep positive ids and ones added here get negative ids.
        /// </summary>
        private ContentLocationCollection ModifiedLocations {
            get {
                if (Session[ModifiedLocationsSessionKey] == null) {
                    Session[ModifiedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[ModifiedLocationsSessionKey] as ContentLocationCollection;
            }
        }

        /// <summary>
        /// Only the Id of each entry is used when a location is deleted in this dialog; RowCommand
        /// adds stubs that carry nothing else.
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
        /// Returns null when the template has no entry in the list. ModifiedCurrencyLocations and
        /// the code that uses it rely on an entry being present.
        /// </summary>
        private VendorSettingsTemplateInformation ModifiedVendorSettingsTemplateInformation {
            get {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(t => t.VendorSettingsTemplate.Id == VendorettingsTemplateId);
            }
        }

        private VendorSettingsTemplateCurrencyLocationCollection ModifiedCurrencyLocations {
            get {
                return ModifiedVendorSettingsTemplateInformation.ModifiedCurrencyLocations;
            }
        }

        /// <summary>
        /// The price group being edited, matched by its currency Id against "cid"; null means the
        /// dialog is adding a new group.
        /// </summary>
        private VendorSettingsTemplateCurrencyLocation ModifiedCurrencyLocation {
            get {
                if (ModifiedCurrencyLocations != null) {
                    return ModifiedCurrencyLocations.FirstOrDefault(m => m.VendorSettingsTemplateCurrency.Id == CurrencyLocationId);
                } else {
                    return null;
                }
            }
        }

	    public override string Title {
			get { return "Add/Edit Price Group"; }
		}

        /// <summary>
        /// List binding, session reset and seeding run only on the first request. On postbacks the
        /// controls and session keep their state.
        /// </summary>
        protected override void OnInit(EventArgs e) {
		    base.OnInit(e);

            if (!this.IsPostBack) {
                LoadLocationDropDownLists();
		        LoadCurrencyDropDownList();

                // The reset must come before the AddRange calls, or locations left by an earlier
                // dialog in the same session would merge into this one.
                ClearContentLocationSessionVariables();

                // The session collections receive the entry's items, but the entry's own
                // collections are not changed, so grid edits stay apart from it until OnSave
                // replaces it.
                if (ModifiedCurrencyLocation != null) {
                    ModifiedLocations.AddRange(ModifiedCurrencyLocation.UpdatedLocations);
                    DeletedLocations.AddRange(ModifiedCurrencyLocation.DeletedLocations);

                    ddlCurrency.SelectedValue = ModifiedCurrencyLocation.VendorSettingsTemplateCurrency.CurrencyId.ToString(CultureInfo.InvariantCulture);
                    txtCurrencyLocationName.Text = ModifiedCurrencyLocation.VendorSettingsTemplateCurrency.Name;
                }

                DisplayCurrencyLocations();
            }
		}

        private void ClearContentLocationSessionVariables() {
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
        }

        /// <summary>
        /// Rebinds on every request so the grid shows the session collection. Click and command
        /// handlers bind again after they change it.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            DisplayCurrencyLocations();
        }

        private void LoadLocationDropDownLists() {
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = this._locationService.GetCountries();
            ddlCountry.DataBind();

            // Only custom regions of the current site are offered, sorted by name. Every country
            // from the service is listed.
            List<Region> regionList = _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList();

            regionList.ForEach(delegate(Region region) {
                if (region.Type == RegionType.Custom)
                    ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
            });
        }

        private void LoadCurrencyDropDownList() {
            var productService = ServiceFactory.CreateService<ProductService>();
            CurrencyCollection currencies = productService.GetCurrencyCollection();

            ddlCurrency.DataTextField = "Description";
            ddlCurrency.DataValueField = "Id";
            ddlCurrency.DataSource = currencies;
            ddlCurrency.DataBind();
        }

        private void DisplayCurrencyLocations() {
            this.gvLocation.DataSource = ModifiedLocations;
            
            this.gvLocation.DataBind();
        }

        /// <summary>
        /// Each row gets its display name by looking up the location type and id. The delete link
        /// carries the row's Id, which is negative for locations added in this dialog.
        /// </summary>
        protected void gvVendorCurrencyLocation_RowDataBound(object sender, GridViewRowEventArgs e) {
            ContentLocation contentLocation = e.Row.DataItem as ContentLocation;

            if (contentLocation != null) {
                Label lblLocationName = e.Row.FindControl("lblLocationName") as Label;
                if (lblLocationName != null) {
                    SetLocationName(lblLocationName, contentLocation.LocationType, contentLocation.LocationId);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null) {
                    lbtnDelete.CommandArgument = contentLocation.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The label is left as it was when the lookup returns null or the type is none of the
        /// three cases.
        /// </summary>
        private void SetLocationName(Label lblLocation, LocationType locationType, int locationId) {
            switch (locationType) {
                case LocationType.Country:
                    Country country = _locationService.GetCountry(locationId);

                    if (country != null) {
                        lblLocation.Text = country.Name;
                    }

                    break;

                case LocationType.Region:
                    Region region = _locationService.GetRegion(locationId);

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

        /// <summary>
        /// A deleted row is always removed from the session list. Only positive ids, meaning
        /// locations already saved, are recorded for deletion. Deleting -2 just drops it, while
        /// deleting 57 also adds a stub with Id 57.
        /// </summary>
        protected void gvVendorCurrencyLocation_RowCommand(object sender, CommandEventArgs e) {
            if (e.CommandName == "DeleteLocation") {
                int contentLocationId;

                if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId)) {
                    ContentLocation modifiedContentLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (modifiedContentLocation != null) {
                        ModifiedLocations.Remove(modifiedContentLocation);
                    }

                    if (contentLocationId > 0) {
                        DeletedLocations.Add(new ContentLocation() { Id = contentLocationId });
                    }

                    DisplayCurrencyLocations();
                }
            }
        }

        /// <summary>
        /// New ids are kept negative and unique: an empty list gives -1, a lowest id of 5 gives -5,
        /// and a lowest id of -3 gives -4.
        /// </summary>
        protected void btnAddLocation_Click(object sender, EventArgs e) {
            if (ValidateLocation()) {
                ContentLocation contentLocation = GetContentLocation();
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

            // The grid rebinds even when validation fails, so the current list stays visible.
            DisplayCurrencyLocations();
        }

        /// <summary>
        /// Requires at least one location and a selected currency. Both problems, if present, are
        /// joined into one warning message.
        /// </summary>
        public override bool Validate() {
            bool valid = true;
            StringBuilder validaionMessage = new StringBuilder();

            if (ModifiedLocations.Count == 0) {
                valid = false;
                validaionMessage.Append("Please select a country or region. ");
            }

            if (string.IsNullOrEmpty(ddlCurrency.SelectedValue)) {
                valid = false;
                validaionMessage.Append("Please select a currency. ");
            }

            if (!valid) { 
				EvlaRix.Helpers.NotifyHelper.SetMessage(validaionMessage.ToString(), "warning");
            }

            return valid;
        }

        /// <summary>
        /// Looks first in the session list, then in the saved UpdatedLocations of every price group
        /// of the template, so the same region or country cannot be added to two groups. The group
        /// being edited is scanned through its saved list, not its session copy.
        /// </summary>
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId) {
            bool isAdded = false;

            var currentlocation = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (currentlocation != null) {
                isAdded = true;
            }

            if (!isAdded) {
                if (currentlocation == null) {
                    foreach (var modifiedCurrencyLocation in ModifiedCurrencyLocations) {
                        currentlocation = modifiedCurrencyLocation.UpdatedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
                        if (currentlocation != null) {
                            isAdded = true;
                        }
                    }
                }
            }

            return isAdded;
        }

        /// <summary>
        /// Only the region and country options are read. If neither is checked, the type keeps its
        /// default and LocationId stays 0; ValidateLocation runs first and rejects that case.
        /// </summary>
        private ContentLocation GetContentLocation() {
            ContentLocation location = new ContentLocation();

            if (rdbRegion.Checked) {
                location.LocationType = LocationType.Region;
                if (int.TryParse(ddlRegion.SelectedValue, out int locationId)) {
                    location.LocationId = locationId;
                }
                location.Exclude = chkExcludeRegion.Checked;
            } else if (rdbCountry.Checked) {
                location.LocationType = LocationType.Country;
                if (int.TryParse(ddlCountry.SelectedValue, out int locationId)) {
                    location.LocationId = locationId;
                }
                location.Exclude = chkExcludeCountry.Checked;
            }

            // Every new location is stamped with the current site, the vendor currency-location
            // content type and enabled.
            location.SiteId = AdminContext.Current.Site.Id;
            location.ContentType = ContentType.VendorCurrencyLocation;
            location.Enabled = true;

            return location;
        }

        /// <summary>
        /// The name must be non-empty and not used by another price group in the template.
        /// string.Equals is ordinal, so "EU" and "eu" count as different. A match with the same Id
        /// passes, so saving a group without renaming it is allowed.
        /// </summary>
        private bool ValidatePricingGroupName(int currencyLocationId) {
            bool valid = true;
            StringBuilder validaionMessage = new StringBuilder();

            string name = this.txtCurrencyLocationName.Text;
            if (string.IsNullOrEmpty(name)) {
                valid = false;
                validaionMessage.Append("Please provide name for price group. ");
            } else {
                var modifiedCurrencyLocation = ModifiedCurrencyLocations.FirstOrDefault(m => m.VendorSettingsTemplateCurrency.Name.Equals(name));
                if (modifiedCurrencyLocation != null && modifiedCurrencyLocation.VendorSettingsTemplateCurrency.Id != currencyLocationId) {
                    valid = false;
                    validaionMessage.Append("Given price group name is already assigned.");                    
                }
            }

            if (!valid) {
				EvlaRix.Helpers.NotifyHelper.SetMessage(validaionMessage.ToString(), "warning");
            }

            return valid;
        }

        /// <summary>
        /// Missing selections are reported at "error" level, while a duplicate location is reported
        /// as a "warning". The duplicate check runs only when the choice parsed to a positive id.
        /// </summary>
        private bool ValidateLocation() {
            bool valid = true;
            int locationId = 0;
            LocationType locationType = LocationType.Region;
            StringBuilder validationMessage = new StringBuilder();

            if (rdbRegion.Checked) {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue)) {
                    validationMessage.Append("Please select a region. ");
                    valid = false;
                } else {
                    // The selected values come from list items that were bound from ids, so they
                    // are parsed as invariant integers.
                    locationId = int.Parse(ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Region;
            } else if (rdbCountry.Checked) {
                if (string.IsNullOrEmpty(ddlCountry.SelectedValue)) {
                    validationMessage.Append("Please select a country.");
                    valid = false;
                } else {
                    locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                    locationType = LocationType.Country;
                }
            } else {
                validationMessage.Append("Please select a region or a country. ");
                valid = false;
            }

            if (!valid) {
				EvlaRix.Helpers.NotifyHelper.SetMessage(validationMessage.ToString(), "error");
            } else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId)) {
				EvlaRix.Helpers.NotifyHelper.SetMessage("Selected location already added.", "warning");
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Builds a new record instead of changing the existing one. A new group gets a negative Id
        /// the same way new locations do: no groups gives -1, a lowest Id of 4 gives -4, and a
        /// lowest Id of -2 gives -3.
        /// </summary>
        public override void OnSave() {
            var contentTypes = new VendorSettingsTemplateCurrencyLocation();
            contentTypes.VendorSettingsTemplateCurrency = new VendorSettingsTemplateCurrency();
            bool edit = true;

            if (this.ModifiedCurrencyLocation == null) {
                if (ModifiedCurrencyLocations.Count == 0) {
                    contentTypes.VendorSettingsTemplateCurrency.Id = -1;
                } else {
                    int minId = ModifiedCurrencyLocations.Min(l => l.VendorSettingsTemplateCurrency.Id);

                    if (minId > 0) {
                        contentTypes.VendorSettingsTemplateCurrency.Id = -1 * minId;
                    } else {
                        contentTypes.VendorSettingsTemplateCurrency.Id = minId - 1;
                    }
                }
                edit = false;
            }

            // The currency Id comes from the selected value of the currency list, which is bound
            // from the currencies' Id field.
            contentTypes.VendorSettingsTemplateCurrency.CurrencyId = int.Parse(this.ddlCurrency.SelectedValue, CultureInfo.CurrentCulture);
            contentTypes.VendorSettingsTemplateCurrency.VendorSettingsTemplateId = this.VendorettingsTemplateId;
            contentTypes.VendorSettingsTemplateCurrency.Name = this.txtCurrencyLocationName.Text;

            contentTypes.UpdatedLocations.Clear();
            contentTypes.UpdatedLocations.AddRange(ModifiedLocations);
            contentTypes.DeletedLocations.Clear();
            contentTypes.DeletedLocations.AddRange(DeletedLocations);

            // When editing, the existing group's Id is kept so the record replaces the original
            // and the name check below can exclude it.
            if (this.ModifiedCurrencyLocation != null) {
                contentTypes.VendorSettingsTemplateCurrency.Id = ModifiedCurrencyLocation.VendorSettingsTemplateCurrency.Id;
            }

            int currencyLocationId = contentTypes.VendorSettingsTemplateCurrency.Id;

            // If the name check fails, the list is left unchanged and no dialog event is raised,
            // so the dialog stays open with the warning.
            if (ValidatePricingGroupName(currencyLocationId)) {
                if (this.ModifiedCurrencyLocation != null) {
                    // Remove then Add replaces the edited group, which moves it to the end of the
                    // list.
                    ModifiedCurrencyLocations.Remove(this.ModifiedCurrencyLocation);
                }

                ModifiedCurrencyLocations.Add(contentTypes);

                // The edit flag was set before the Id was assigned, so the message matches whether
                // a group was found for "cid".
                if (edit) {
                    this.OnDialogEvent(this, DialogEventResult.OkClicked, "Price group edited successfully.", true);
                } else {
                    this.OnDialogEvent(this, DialogEventResult.OkClicked, "Price group added successfully.", true);
                }
            }
        }
    }
}
