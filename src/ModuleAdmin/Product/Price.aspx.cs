/*
 * Runs the admin dialog that adds or edits one price entry of a product vendor inside the
 * in-memory ProductTabInformationModel. The entry is chosen by the "index" and "cid" query values.
 * On first load, OnInit fills the dropdowns, clears the session state and calls SetView, which
 * copies an existing entry's locations into the session lists and picks one of two modes. In price
 * group mode, locations and currency come from a vendor currency template. In custom mode, the
 * user adds countries or regions and picks a currency. Location edits build up in session between
 * postbacks. OnSave then writes the price, currency and both location lists back into the entry
 * and raises an Ok dialog event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Transactions;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using System.Globalization;
using VerticalPlatform.Core.Helpers;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Collections;
namespace EvlaRix.ModuleAdmin.Product
{
    public partial class Price : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        #region Fields
        /// <summary>
        /// Per-request cache filled lazily by the CurrencyTemplateCollection property; null means
        /// it has not been loaded yet in this request.
        /// </summary>
        private VendorSettingsTemplateCurrencyCollection _currencyTemplateCollection = null;
        /// <summary>
        /// Overwritten in btnAddPriceGroup_Click with the chosen price group's currency, whose
        /// symbol is shown in lblCurrency.
        /// </summary>
        private Currency priceGroupCurrency = new Currency();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Zero-based index of the grid's delete column, which SetTemplateView hides in price group
        /// mode; it must match the column order of gvLocation in the markup.
        /// </summary>
        private const int LocationGridDeleteButtonColumnIndex = 4;
        

        /// <summary>
        /// These keys are fixed strings, so every instance of this dialog within one user session
        /// reads and writes the same three session entries.
        /// </summary>
        private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.Price.ModifiedLocations";
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.Price.DeletedLocations";
        private const string CurrencyTemplateIdSessionKey = "EvlaRix.ModuleAdmin.Product.Price.CurrencyTemplateId";
        #endregion

        #region Private Properties

        /// <summary>
        /// Locations added in this dialog but not yet saved into the price entry; the getter
        /// creates an empty collection on first access, so callers never get null.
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
        /// Stubs holding only the Id of already stored locations the user removed; OnSave copies
        /// them into the entry's DeletedLocations.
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
        /// Id of the price group whose locations were loaded, or 0 when none is active (missing
        /// entry or custom locations); OnSave uses a value above 0 to take the currency from that
        /// template.
        /// </summary>
        private int CurrencyTemplateId
        {
            get
            {
                int currencyTemplateId = 0;
                if (Session[CurrencyTemplateIdSessionKey] != null)
                {
                    currencyTemplateId = Convert.ToInt32(Session[CurrencyTemplateIdSessionKey], CultureInfo.InvariantCulture);
                }
                return currencyTemplateId;
            }

            set
            {
                Session[CurrencyTemplateIdSessionKey] = value;
            }
        }

        /// <summary>
        /// Called on first load, before SetView refills the lists, so that locations from an
        /// earlier use of the dialog in the same session are not carried over.
        /// </summary>
        private void ClearSessionVariables()
        {
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
            Session[CurrencyTemplateIdSessionKey] = null;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Price Id from the "cid" query value; a missing or non-numeric value gives 0, which
        /// matches no entry and so makes the dialog work in add mode.
        /// </summary>
        public int ProductVendorPriceId
        {
            get
            {
                int id = 0;

                if (Request.QueryString["cid"] != null)
                {
                    int requestedId;

                    if (int.TryParse(Request.QueryString["cid"], out requestedId))
                    {
                        id = requestedId;
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Position of the vendor in ProductTabInformationModel.ProductVendorList, from the "index"
        /// query value, with 0 when it is missing or not numeric.
        /// </summary>
        public int ProductVendorIndex
        {
            get
            {
                int index = 0;

                if (Request.QueryString["index"] != null)
                {
                    int requestedId;

                    if (int.TryParse(Request.QueryString["index"], out requestedId))
                    {
                        index = requestedId;
                    }
                }

                return index;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// True shows the price group panel and the read-only currency label. False shows the
        /// custom location panel, the add-location button, the currency dropdown and the grid's
        /// delete column, so each mode exposes only its own inputs.
        /// </summary>
        private void SetTemplateView(bool status)
        {
            if (status == true)
            {
                lblType.Text = "Price Groups";
            }
            else
            {
                lblType.Text = "Location Types";
            }
            pnlPriceGroup.Visible = status;
            lblCurrency.Visible = status;

            // In price group mode rows cannot be deleted one by one; the whole group is removed
            // with btnRemovePriceGroup.
            gvLocation.Columns[LocationGridDeleteButtonColumnIndex].Visible = !status;
            pnlCustom.Visible = !status;
            btnAddLocation.Visible = !status;
            //if pnlCustom is visible, then so should these controls
            ddlCurrency.Visible = !status;

        }


        /// <summary>
        /// Loads the pricing information.
        /// </summary>
        /// <param name="priceInformation">The vendor price information.</param>
        private void SetView(ProductVendorPriceInformation priceInformation)
        {
            // dont allow them to add Pricegroups more that once
            // because all the packages are recreated
            // you dont really need to add pricegroups more than once
            btnAddPriceGroup.Visible = false;
            // Both price group buttons start hidden, and only the branches below turn one of them
            // back on.
            btnRemovePriceGroup.Visible = false;
            // A non-null entry means edit mode: the dialog was opened with a cid matching an
            // existing price.
            if (priceInformation != null)
            {
                // Edit
                ModifiedLocations.AddRange(priceInformation.UpdatedLocations);
                DeletedLocations.AddRange(priceInformation.DeletedLocations);

                // Formatted with two decimals in the invariant culture, so a price of 12.5 shows
                // as "12.50", the same format Validate and OnSave parse back.
                txtPrice.Text = priceInformation.Price.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                ddlCurrency.SelectedValue = priceInformation.Price.CurrencyId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                lblCurrency.Text = _productService.GetCurrency(priceInformation.Price.CurrencyId).InternationalSymbol;

                // we dont want to inherit from PriceBucket if we are editing an existing pricing
                chkInheritFromVendorBucket.Visible = false;


                // A template Id above 0 marks an entry created from a price group, so the dialog
                // shows it in price group mode with the remove button enabled.
                if (priceInformation.CurrencyTemplateId > 0)
                {
                    ddlPriceGroups.SelectedValue = priceInformation.CurrencyTemplateId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    btnRemovePriceGroup.Visible = true;
                    SetTemplateView(true);
                }

                else
                {
                    SetTemplateView(false);
                }

                // Binds the grid to ModifiedLocations, which was just filled from the entry's
                // UpdatedLocations.
                DisplayLocations();

            }
            else
            {
                // Add
                if (ProductTabInformationModel.Product.Id > 0 && GetCurrentProductVendorInformation().PriceInformations.Count > 0)
                {
                    // while editing a product, priceinformation should come from the productinformation 
                    // if there are any items in the price information
                    chkInheritFromVendorBucket.Visible = false;
                    SetTemplateView(false);
                }
                else
                {
                    // Reached when the product is new or its vendor has no prices yet; price group
                    // mode is offered only if the vendor has currency templates for this product's
                    // categories.
                    if (CurrencyTemplateCollection.Count > 0)
                    {
                        //if there are priceGroup in the manufacturer,just show the chkbox checked
                        //the user should not uncheck this. user only have remove price group button for correcting purpose
                        chkInheritFromVendorBucket.Visible = true;
                        chkInheritFromVendorBucket.Checked = true;
                        btnAddPriceGroup.Visible = true;
                        SetTemplateView(true);
                    }
                    else
                    {
                        chkInheritFromVendorBucket.Visible = false;
                        SetTemplateView(false);
                    }
                }
            }
        }
        #endregion

        #region Private Methods



        #region Overridden Methods

        /// <summary>
        /// All setup runs only on the first request; on postbacks the controls keep their state and
        /// the location lists stay in session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                LoadLocationDropDownLists();
                LoadCurrencyDropDownList();
                LoadPriceGroups();
                // Must run before SetView, because SetView adds the edited entry's locations into
                // the session lists and clearing afterwards would drop them.
                ClearSessionVariables();

                ProductVendorPriceInformation priceInformation = GetCurrentPricingInformation();

                SetView(priceInformation);
            }

        }

        /// <summary>
        /// Looks the vendor up by ProductVendorIndex without a range check, so an index outside
        /// ProductVendorList throws.
        /// </summary>
        private ProductVendorInformation GetCurrentProductVendorInformation()
        {
            return ProductTabInformationModel.ProductVendorList[ProductVendorIndex];

        }


        /// <summary>
        /// Returns null when no price entry of the vendor has Id equal to ProductVendorPriceId;
        /// SetView and OnSave treat null as a new price.
        /// </summary>
        private ProductVendorPriceInformation GetCurrentPricingInformation()
        {
            ProductVendorInformation info = GetCurrentProductVendorInformation();

            return info.PriceInformations.FirstOrDefault(p => p.Price.Id == ProductVendorPriceId);
        }

        /// <summary>
        /// Countries come from the full country list, while the region dropdown gets only the
        /// current site's regions of type Country, sorted by name, with the Id as value.
        /// </summary>
        private void LoadLocationDropDownLists()
        {
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = _locationService.GetCountries();
            ddlCountry.DataBind();

            _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(region =>
            {
                if (region.Type == RegionType.Country)
                {
                    ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                }
            });
        }

        /// <summary>
        /// Dropdown values are currency Ids; OnSave parses the selected value back into the entry's
        /// CurrencyId.
        /// </summary>
        private void LoadCurrencyDropDownList()
        {
            var currencyCollection = _productService.GetCurrencyCollection();
            ddlCurrency.DataTextField = "Description";
            ddlCurrency.DataValueField = "Id";
            ddlCurrency.DataSource = currencyCollection;
            ddlCurrency.DataBind();
        }

        /// <summary>
        /// Items are cleared first so that binding again does not duplicate entries.
        /// </summary>
        private void LoadPriceGroups()
        {
            ddlPriceGroups.Items.Clear();
            ddlPriceGroups.DataTextField = "Name";
            ddlPriceGroups.DataValueField = "Id";
            ddlPriceGroups.DataSource = CurrencyTemplateCollection;
            ddlPriceGroups.DataBind();

        }
        #endregion

        public override string Title
        {
            get { return "Pricing Information"; }
        }

        public override string SaveButtonCaption
        {
            get { return "Add Price"; }
        }

        /// <summary>
        /// Builds a new enabled price with a temporary non-positive Id, so it cannot clash with any
        /// other entry of this vendor before it is saved.
        /// </summary>
        private ProductVendorPrice GetProductVendorPrice()
        {
            ProductVendorPrice price = new ProductVendorPrice();
            price.Enabled = true;
            ProductVendorInformation info = GetCurrentProductVendorInformation();

            if (info.PriceInformations.Count == 0)
            {
                price.Id = -1;
            }
            else
            {
                // With no entries the Id is -1. Otherwise the smallest Id decides: for Ids {3, 7}
                // the minimum 3 gives -3, and for {3, 7, -3} the minimum -3 gives -4, so each new
                // Id lies below every existing one.
                int i = info.PriceInformations.Min(p => p.Price.Id);

                if (i > 0)
                {
                    price.Id = -1 * i;
                }
                else
                {
                    price.Id = i - 1;
                }
            }

            return price;
        }

        /// <summary>
        /// Maps a template Id to its currency through CurrencyTemplateCollection, so only templates
        /// loaded for this vendor can be resolved.
        /// </summary>
        private int GetCurrencyId(int currencyTemplateId)
        {
            VendorSettingsTemplateCurrency vendorSettingsTemplateCurrency = CurrencyTemplateCollection.FirstOrDefault(c => c.Id == currencyTemplateId);
            return vendorSettingsTemplateCurrency.CurrencyId;
        }
        

        /// <summary>
        /// Finds the edited entry, or creates and appends a new one with a temporary Id. It then
        /// overwrites the entry's price, currency and location lists from the form and session, and
        /// closes the dialog with an Ok result.
        /// </summary>
        public override void OnSave()
        {
            // if the pricing is being edited then add it to the existing pricing information object
            //if the pricing is new then create a new pricing information object

            ProductVendorPriceInformation priceInformation = GetCurrentPricingInformation();

            // The new entry is added to the vendor's PriceInformations before its fields are set;
            // the fields are filled through the same reference below.
            if (priceInformation == null)
            {
                priceInformation = new ProductVendorPriceInformation();
                // if we are here then it is new
                priceInformation.Price = GetProductVendorPrice();
                //find out the parent product vendor List this was called from
                ProductVendorInformation productVendorInfo = GetCurrentProductVendorInformation();
                // add the new priceobject and pricing information to the productvendor collection

                productVendorInfo.PriceInformations.Add(priceInformation);

            }
            // Uses decimal.Parse with the invariant culture, which throws on text that Validate's
            // TryParse check would reject.
            priceInformation.Price.Price = decimal.Parse(txtPrice.Text.Trim(), CultureInfo.InvariantCulture);

            // A price group set in this dialog decides the currency and is recorded on the entry;
            // otherwise the manually selected currency is used.
            if (CurrencyTemplateId > 0)
            {
                priceInformation.Price.CurrencyId = GetCurrencyId(CurrencyTemplateId);
                priceInformation.CurrencyTemplateId = CurrencyTemplateId;

            }
            else
            {
                priceInformation.Price.CurrencyId = int.Parse(ddlCurrency.SelectedValue, CultureInfo.CurrentCulture);

            }

            // Clearing and then copying the session lists makes the entry hold exactly what the
            // dialog ended with, not a merge with its earlier locations.
            priceInformation.UpdatedLocations.Clear();
            priceInformation.UpdatedLocations.AddRange(ModifiedLocations);
            priceInformation.DeletedLocations.Clear();
            priceInformation.DeletedLocations.AddRange(DeletedLocations);

            OnDialogEvent(this, DialogEventResult.Ok, "Pricing information added successfully", true);
        }

        /// <summary>
        /// Collects every failing rule into one message, shown as a single warning, instead of
        /// stopping at the first failure.
        /// </summary>
        public override bool Validate()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();

            // At least one location is required in both modes; only the wording changes, because
            // in price group mode locations come from the chosen group.
            if (ModifiedLocations.Count == 0)
            {
                result = false;
                if (chkInheritFromVendorBucket.Checked)
                {
                    message.Append("Please select a price group. ");
                }
                else
                {
                    message.Append("Please select a country or region. ");
                }

            }


            // A currency is needed only in custom mode; in price group mode it comes from the
            // template.
            if (string.IsNullOrEmpty(ddlCurrency.SelectedValue) && chkInheritFromVendorBucket.Checked == false)
            {
                result = false;
                message.Append("Please select a currency. ");
            }

            if (string.IsNullOrEmpty(txtPrice.Text.Trim()))
            {
                result = false;
                message.Append("Please set a price. ");
            }
            else
            {
                decimal price;
                // NumberStyles.Number with the invariant culture accepts values such as "1,234.50"
                // and rejects a comma used as the decimal separator, matching how OnSave parses
                // the text.
                if (!decimal.TryParse(txtPrice.Text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                {
                    result = false;
                    message.Append("Please set a valid price");
                }
            }

            if (!result)
            {
                NotifyHelper.SetMessage(message.ToString(), "warning");
            }

            return result;
        }

        /// <summary>
        /// Called after every change to ModifiedLocations, because the grid is bound directly to
        /// that session collection.
        /// </summary>
        private void DisplayLocations()
        {
            gvLocation.DataSource = ModifiedLocations;
            gvLocation.DataBind();
        }
        #endregion

        #region Event Handlers

        #region Grid Event Handlers

        /// <summary>
        /// Rows without a ContentLocation data item, such as header and footer rows, are skipped.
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
                    // The argument is the ContentLocation Id, which is negative for locations
                    // added in this dialog and positive for stored ones; gvLocation_RowCommand
                    // relies on that sign.
                    lbtnDelete.CommandArgument = location.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Resolves the display name through the matching LocationService lookup; an unknown type
        /// or a failed lookup leaves the label unchanged.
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
        /// Parses the Id set in gvLocation_RowDataBound and removes the matching row from
        /// ModifiedLocations.
        /// </summary>
        protected void gvLocation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;

                if (int.TryParse(e.CommandArgument.ToString() , out contentLocationId))
                {
                    ContentLocation contentLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (contentLocation != null)
                    {
                        ModifiedLocations.Remove(contentLocation);
                    }

                    // Only positive Ids are recorded as deleted; a negative temporary Id was never
                    // stored, so dropping it from ModifiedLocations is enough.
                    if (contentLocationId > 0)
                    {
                        DeletedLocations.Add(new ContentLocation() { Id = contentLocationId });
                    } 

                    DisplayLocations();
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds the selected country or region with a temporary Id below all current ones, using
        /// the same rule as GetProductVendorPrice. It then clears CurrencyTemplateId, because these
        /// locations are custom rather than taken from a price group.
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
                    // For location Ids {4, -1}, the minimum -1 gives a new Id of -2.
                    int i = ModifiedLocations.Min(l => l.Id);

                    if (i > 0)
                    {
                        location.Id = -1 * i;
                    }
                    else
                    {
                        location.Id = i - 1;
                    }
                }

                ModifiedLocations.Add(location);
                CurrencyTemplateId = 0;
            }
            DisplayLocations();
        }

        /// <summary>
        /// Reports a duplicate when the same type and Id is already in ModifiedLocations, or is in
        /// the UpdatedLocations of any other price entry of the current vendor, so one location
        /// cannot carry two prices.
        /// </summary>
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool ret = false;

            ContentLocation location = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);

            if (location != null)
            {
                ret = true;
            }

            ProductVendorInformation currentProductVendorInfo = GetCurrentProductVendorInformation();
            if (currentProductVendorInfo != null)
            {
                if (location == null)
                {
                    foreach (ProductVendorPriceInformation priceInfo in currentProductVendorInfo.PriceInformations)
                    {
                        // The entry being edited is skipped, because its locations are already
                        // represented in ModifiedLocations.
                        if (ProductVendorPriceId != priceInfo.Price.Id)
                        {
                            location = priceInfo.UpdatedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);

                            if (location != null)
                            {
                                ret = true;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads the locations stored for the price group and reports true as soon as one of them
        /// is already used in this dialog or in another price of the vendor.
        /// </summary>
        private bool IsPriceGroupAdded(int vendorSettingsTemplateCurrencyId)
        {
            bool ret = false;

            ContentLocationCollection contentLocationCollection = new ContentLocationCollection();
            contentLocationCollection = _locationService.GetContentLocations(ContentType.VendorSettingsTemplateCurrency, vendorSettingsTemplateCurrencyId);
            if (contentLocationCollection.Count > 0)
            {
                foreach (ContentLocation contentLocation in contentLocationCollection)
                {
                    if (IsLocationAlreadyAdded(contentLocation.LocationType, contentLocation.LocationId))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// If neither radio button is checked, only the site, content type and enabled flag are
        /// set. A dropdown value that does not parse leaves LocationId at its default.
        /// </summary>
        private ContentLocation GetContentLocation()
        {
            ContentLocation location = new ContentLocation();

            if (rdbRegion.Checked)
            {
                location.LocationType = LocationType.Region;

                int locationId;
                if(int.TryParse(ddlRegion.SelectedValue, out locationId))
                {
                    location.LocationId = locationId;
                }

                location.Exclude = chkExcludeRegion.Checked;
            }
            else if (rdbCountry.Checked)
            {
                location.LocationType = LocationType.Country;

                int locationId;
                if (int.TryParse(ddlCountry.SelectedValue, out locationId))
                {
                    location.LocationId = locationId;
                }

                location.Exclude = chkExcludeCountry.Checked;
            }

            // The location is tied to the current admin site and typed as a product vendor price
            // location, not as a price group location.
            location.SiteId = AdminContext.Current.Site.Id;
            location.ContentType = ContentType.ProductVendorPrice;
            location.Enabled = true;
            
            return location;
        }

        /// <summary>
        /// A missing selection is reported as an error and a duplicate as a warning; the duplicate
        /// check runs only when a positive Id was parsed.
        /// </summary>
        private bool ValidateLocation()
        {
            bool result = true;

            int locationId = 0;
            LocationType locationType = LocationType.Region;
            StringBuilder message = new StringBuilder();
            if (rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
                {
                    message.Append("Please select a region. ");
                    result = false;
                }
                else
                {
                    locationId = int.Parse(ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Region;
            }
            else if (rdbCountry.Checked)
            {
                if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
                {
                    message.Append("Please select a country. ");
                    result = false;
                }
                else
                {
                    locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                    locationType = LocationType.Country;
                }
            }

            if (!result)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
            else
            {
                // For example, with a region whose dropdown value is "12" selected,
                // IsLocationAlreadyAdded(Region, 12) is checked against this dialog and the
                // vendor's other prices.
                if (locationId > 0)
                {
                    if (IsLocationAlreadyAdded(locationType, locationId))
                    {
                        NotifyHelper.SetMessage("Selected location already added.", "warning");
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This event triggers when the chkInheritFromPriceBucket check box is checked or unchecked.
        /// It performs 
        ///             1. Clears lblcurrency 
        ///             2. Clears the price 
        ///             3. Clears the locations listed in grid.
        ///             4. Removes selected Locations.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void chkInheritFromVendorBucket_CheckedChanged(object sender, EventArgs e)
        {
            // change the labels to remove the previous caching
            lblCurrency.Text = String.Empty;

            //clear the text box so previous value would not persist
            txtPrice.Text = String.Empty;

            // clear the list box and all the previously added locations
            ModifiedLocations.Clear();
            // Switching modes drops all pending additions and deletions, since locations from one
            // mode do not apply to the other.
            DeletedLocations.Clear();
            DisplayLocations();

            //enable or disable each and every button here

            btnAddPriceGroup.Visible = chkInheritFromVendorBucket.Checked;

            btnRemovePriceGroup.Visible = false;

            //set the visibilty of panel and labels
            SetTemplateView(chkInheritFromVendorBucket.Checked);
        }


        /// <summary>
        /// Stays empty unless the product has category information and the vendor is its
        /// manufacturer. In that case the vendor's currency templates are fetched using a
        /// comma-separated list of the product's category Ids.
        /// </summary>
        private VendorSettingsTemplateCurrencyCollection CurrencyTemplateCollection
        {
            get
            {
                if (_currencyTemplateCollection == null)
                {
                    _currencyTemplateCollection = new VendorSettingsTemplateCurrencyCollection();
                    if (ProductTabInformationModel.ProductCategoryInformationList.Count > 0)
                    {
                        ProductVendorInformation productVendor = GetCurrentProductVendorInformation();
                        if (productVendor.ProductVendor.IsManufacturer)
                        {
                            //dont allow to be priced by manufacturer currency if they are not the manufacturer.

                            string siteId = StringHelper.GetCommaSeparatedString(ProductTabInformationModel.ProductCategoryInformationList,x => x.ProductCategory.CategoryId);
                            _currencyTemplateCollection.AddRange(_productService.GetVendorSettingsTemplateCurrency(siteId, productVendor.ProductVendor.VendorId));

                        }
                    }
                }
                return _currencyTemplateCollection;
            }
        }




        /// <summary>
        /// Undoes a price group: it empties both location lists and resets CurrencyTemplateId, so a
        /// later save would use the currency dropdown, then shows the add button again.
        /// </summary>
        protected void btnRemovePriceGroup_Click(object sender, EventArgs e)
        {
            // clear the list box and all the pricegroups
            ModifiedLocations.Clear();
            DeletedLocations.Clear();
            CurrencyTemplateId = 0;
            //enable or disable each and every button here
        
            btnRemovePriceGroup.Visible = false;
            btnAddPriceGroup.Visible = true;

            lblCurrency.Text = String.Empty;
            txtPrice.Text = String.Empty;
            DisplayLocations();


        }

        /// <summary>
        /// Requires a selected price group and rejects one whose locations overlap locations
        /// already used, as checked by IsPriceGroupAdded.
        /// </summary>
        private bool ValidatePriceGroups()
        {
            bool result = true;

            int priceGroupId = 0;
            
            StringBuilder message = new StringBuilder();
            if (string.IsNullOrEmpty(ddlPriceGroups.SelectedValue))
            {
                message.Append("Please select a Price Group. ");
                result = false;
            }
            else
            {
                priceGroupId = int.Parse(ddlPriceGroups.SelectedValue, CultureInfo.InvariantCulture);
            }
           

            if (!result)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
            else
            {
                if (IsPriceGroupAdded(priceGroupId))
                {
                    NotifyHelper.SetMessage("Selected price group is already added.", "warning");
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty collection when the dropdown value is not numeric, so the caller's loop
        /// adds nothing.
        /// </summary>
        private ContentLocationCollection GetPriceGroupLocations()
        {
            ContentLocationCollection contentLocationCollection = new ContentLocationCollection();
            int priceGroupId;
            if (int.TryParse(ddlPriceGroups.SelectedValue, out priceGroupId))
            {
                contentLocationCollection.AddRange(_locationService.GetContentLocations(ContentType.VendorSettingsTemplateCurrency, priceGroupId));
            }

            return contentLocationCollection;
        }

        /// <summary>
        /// Copies the selected price group's locations into ModifiedLocations and sets the currency
        /// from the group's template. It also stores the group Id in session so OnSave links the
        /// price to the template.
        /// </summary>
        protected void btnAddPriceGroup_Click(object sender, EventArgs e)
        {
            //only allow one pricebucket
            if (this.ModifiedLocations.Count == 0)
            {
                if (ValidatePriceGroups())
                {
                    ContentLocationCollection contentLocationCollection = GetPriceGroupLocations();

                    int priceGroupId;
                    if (int.TryParse(ddlPriceGroups.SelectedValue, out priceGroupId))
                    {
                        foreach (ContentLocation contentLocation in contentLocationCollection)
                        {
                            // Each copied location gets a fresh temporary Id, so a group with
                            // three locations becomes -1, -2 and -3, and they are saved as new
                            // rows rather than updates of the group's own records.
                            if (ModifiedLocations.Count == 0)
                            {
                                contentLocation.Id = -1;
                            }
                            else
                            {
                                int i = ModifiedLocations.Min(l => l.Id);

                                if (i > 0)
                                {
                                    contentLocation.Id = -1 * i;
                                }
                                else
                                {
                                    contentLocation.Id = i - 1;
                                }
                            }

                            // Retyped so the copies belong to the product vendor price and not to
                            // the template they came from.
                            contentLocation.ContentType = ContentType.ProductVendorPrice;
                            ModifiedLocations.Add(contentLocation);
                        }


                        btnRemovePriceGroup.Visible = true;
                        btnAddPriceGroup.Visible = false;

                        // GetCurrencyId finds the template in CurrencyTemplateCollection, and the
                        // currency's international symbol is shown because the dropdown is hidden
                        // in this mode.
                        priceGroupCurrency = _productService.GetCurrency(GetCurrencyId(priceGroupId));
                        lblCurrency.Text = priceGroupCurrency.InternationalSymbol;
                        // Persisted in session because the currency label does not carry the
                        // template Id across postbacks to OnSave.
                        CurrencyTemplateId = priceGroupId;

                        DisplayLocations();


                    }
                }


            }
            else
            {
                // Reached whenever any location is already listed, whether it came from a price
                // group or was added by hand.
                NotifyHelper.SetMessage("Only one price group can be added per session","warning");
            }

        }

        #endregion

    }
}
