/*
 * Edits one product URL entry held in ProductTabInformationModel: its display text, its URL and
 * the country or region locations it targets. On first load the control fills the country and
 * web-region drop-downs and resets two session-held location lists. When the query string urlid
 * matches an existing entry, it copies that entry's modified and deleted locations into those
 * lists. Every request then rebinds the location grid from the session list, and adding or
 * deleting rows changes only these session lists. OnSave copies the lists back into the entry,
 * creating and appending a new entry when none matches, and reuses or creates an action URL with
 * the same locations under the site's default clickthrough action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Text;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{   
    /// <summary>
    /// Manage product url popup control. 
    /// </summary>
    public partial class ProductUrl : DialogBase
    {
        /// <summary>
        /// The location service backs the drop-downs, the grid's name lookups, ids for new rows and
        /// the cloning of locations in OnSave.
        /// </summary>
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        #region Private Methods

        /// <summary>
        /// These keys hold the working location lists across postbacks; because the keys are fixed
        /// strings, every instance of this dialog in one session reads and writes the same two
        /// lists.
        /// </summary>
        private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ProductUrl.ModifiedLocations";
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ProductUrl.DeletedLocations";

        /// <summary>
        /// GetDefaultClickthroughActionInformation searches this list, and OnSave may add action
        /// URL entries to the item it finds.
        /// </summary>
        private ContentActionUrlInformationCollection ContentActionUrlInformationList
        {
            get
            {
                return ProductTabInformationModel.ContentActionUrlInformationList;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Product url id.
        /// </summary>
        public int UrlId 
        { 
            get
            {
                // Stays 0 when urlid is missing or not an integer, so "urlid=abc" gives 0;
                // GetCurrentProductUrlInformation then looks for an entry whose Url.Id is 0.
                int urlId = 0;
                int queryStringUrlId;
                if (int.TryParse(Request.QueryString["urlid"], out queryStringUrlId))
                {
                    urlId = queryStringUrlId;
                }
                return urlId;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the popup title.
        /// </summary>
        public override string Title
        {
            // The same text is used whether the dialog adds a new entry or edits an existing one.
            get { return "Add Product Url"; }
        }
        /// <summary>
        /// Gets the save button caption.
        /// </summary>
        public override string SaveButtonCaption
        {
            get { return "Add Product Url"; }
        }
        #endregion

        #region Private Properties

        private ContentLocationCollection ModifiedLocations
        {
            get
            {
                // Creates the list on first access so callers never get null; after
                // ClearSessionVariables the next read creates a fresh empty list.
                if (Session[ModifiedLocationsSessionKey] == null)
                {
                    Session[ModifiedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[ModifiedLocationsSessionKey] as ContentLocationCollection;
            }
        }
        private ContentLocationCollection DeletedLocations
        {
            get
            {
                // Same lazy creation as ModifiedLocations; this list only collects rows whose
                // positive ids were deleted in the grid.
                if (Session[DeletedLocationsSessionKey] == null)
                {
                    Session[DeletedLocationsSessionKey] = new ContentLocationCollection();
                }
                return Session[DeletedLocationsSessionKey] as ContentLocationCollection;
            }
        }
        #endregion

        #region Private Methods
        private void ClearSessionVariables()
        {
            // Nulling the keys rather than clearing the collections means the next read of either
            // property creates a new empty collection.
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
        }
        #endregion

        #region page life cycle events
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Only on the first load; later postbacks rely on the drop-downs' view state and the
            // session lists, which would otherwise be reset and lose rows added in the dialog.
            if (!this.IsPostBack)
            {
                LoadLocationDropDownLists();
                // Clearing before copying keeps lists left by an earlier opening of the dialog
                // from carrying over into this entry.
                ClearSessionVariables();

                ProductUrlInformation productUrlInfo = GetCurrentProductUrlInformation();
                if (productUrlInfo != null)
                {
                    // The entry's own collections stay unchanged here; OnSave later clears and
                    // refills them from these session lists.
                    this.ModifiedLocations.AddRange(productUrlInfo.ModifiedLocations);
                    this.DeletedLocations.AddRange(productUrlInfo.DeletedLocations);

                    txtUrlDisplayText.Text = productUrlInfo.Url.UrlName;
                    txtUrl.Text = productUrlInfo.Url.UrlText;
                }                
            }
            // Cancelling key code 13 (Enter) in the URL box keeps that key press from submitting
            // the form.
            txtUrl.Attributes.Add("onkeydown", "return (event.keyCode!=13);");
            // Runs on every request, so the grid is bound before event handlers run; handlers that
            // change the list bind it again.
            DisplayLocations();
        }
                
        public ProductUrlInformation GetCurrentProductUrlInformation()
        {
            ProductUrlInformationCollection productUrlInfoCollection = GetProductUrlInformationCollection();
            // Returns null when no entry has the id from UrlId, which OnInit and OnSave treat as
            // adding a new entry; if several entries share the id, the first is used.
            ProductUrlInformation productUrlInfo = productUrlInfoCollection.FirstOrDefault(u => u.Url.Id == UrlId);

            return productUrlInfo;
        }

        public ProductUrlInformationCollection GetProductUrlInformationCollection()
        {
            // OnSave appends new entries to the collection returned here, and
            // IsLocationAlreadyAdded scans it for locations used by other entries.
            return ProductTabInformationModel.UrlInformationList;
        }

        private void LoadLocationDropDownLists()
        {
            /* Load Country dropdown list */
            CountryCollection countryCollection = _locationService.GetCountries();

            // Countries bind with Id as the value, which ValidateLocation and GetContentLocation
            // parse back as the location id.
            this.ddlCountry.DataTextField = "Name";
            this.ddlCountry.DataValueField = "Id";
            this.ddlCountry.DataSource = countryCollection;
            this.ddlCountry.DataBind();
            
            /* Load Region dropdown list */
            RegionCollection allRegions = _locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id);
            foreach (VerticalPlatform.Core.Data.Entities.Region region in allRegions)
            {
                // Only regions of type Web are offered; ids are formatted invariantly to match the
                // invariant parse in ValidateLocation.
                if (region.Type == RegionType.Web)
                {
                    this.ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        private void DisplayLocations()
        {            
            // The grid shows only modified locations; deleted ones are kept apart and never
            // displayed.
            gvLocation.DataSource = this.ModifiedLocations;
            gvLocation.DataBind();
        }
                
        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ContentLocation contentLocation = e.Row.DataItem as ContentLocation;
            // DataItem is not a ContentLocation for header and footer rows, so the cast check
            // skips them.
            if (contentLocation != null)
            {
                Label lblLocation = e.Row.FindControl("lblLocationName") as Label;
                if (lblLocation != null)
                {                    
                    SetLocationName(lblLocation, contentLocation.LocationType, contentLocation.LocationId);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // The row's ContentLocation Id travels to gvLocation_RowCommand, which removes
                    // the row by it and records only positive ids as deletions.
                    lbtnDelete.CommandArgument = contentLocation.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        private void SetLocationName(Label lblLocation, LocationType locationType, int locationId)
        {                        
            // Label text comes from a service lookup by type; any other type, or a lookup
            // returning null, leaves the label unchanged. State rows are never created here but
            // can arrive from an existing entry.
            switch (locationType)
            {
                case LocationType.Country:
                    /* Country */
                    Country country = _locationService.GetCountry(locationId);
                    if (country != null)
                    {
                        lblLocation.Text = country.Name;
                    }
                    break;
                case LocationType.Region:
                    /* Region */
                    VerticalPlatform.Core.Data.Entities.Region region = _locationService.GetRegion(locationId);
                    if (region != null)
                    {
                        lblLocation.Text = region.Name;
                    }
                    break;
                case LocationType.State:
                    /* State */
                    State state = _locationService.GetState(locationId);
                    if (state != null)
                    {
                        lblLocation.Text = state.Name;
                    }
                    break;                    
            }
        }

        protected void gvLocation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;
                if (Int32.TryParse(e.CommandArgument.ToString(), out contentLocationId))
                {
                    // Removal takes the first row with that id, so ids in the list need to be
                    // distinct for the right row to go.
                    ContentLocation contentLocation = this.ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (contentLocation != null)
                    {
                        this.ModifiedLocations.Remove(contentLocation);
                    }
                    // Only positive ids are recorded, with nothing but the Id set; deleting row 42
                    // removes it and adds {Id = 42}, while deleting row -1 only removes it from
                    // the list.
                    if (contentLocationId > 0)
                    {
                        this.DeletedLocations.Add(new ContentLocation { Id = contentLocationId });
                    }

                    DisplayLocations();
                }
            }
        }
        
        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            if (ValidateLocation())
            {
                ContentLocation newContentLocation = GetContentLocation();
                // The id is derived by the location service from the current list before the row
                // is added; deletion later finds rows by this id.
                newContentLocation.Id = _locationService.GetContentLocationMinId(this.ModifiedLocations);
                this.ModifiedLocations.Add(newContentLocation);
            }
            // OnInit bound the grid before this handler ran, so it is rebound here to show the new
            // row.
            DisplayLocations();
        }
        
        private ContentLocation GetContentLocation()
        {
            ContentLocation contentLocation = new ContentLocation();
            // Whichever radio button is checked decides the type; an unparsable selected value
            // leaves LocationId at 0. This runs only after ValidateLocation has confirmed that one
            // radio button is checked.
            if (this.rdbRegion.Checked)
            {
                contentLocation.LocationType = LocationType.Region;
                int selRegionId;
                if (Int32.TryParse(this.ddlRegion.SelectedValue, out selRegionId))
                {
                    contentLocation.LocationId = selRegionId;
                }
                contentLocation.Exclude = chkExcludeRegion.Checked;
            }
            else if (this.rdbCountry.Checked)
            {
                contentLocation.LocationType = LocationType.Country;
                int selCountryId;
                if (Int32.TryParse(this.ddlCountry.SelectedValue, out selCountryId))
                {
                    contentLocation.LocationId = selCountryId;
                }
                contentLocation.Exclude = chkExcludeCountry.Checked;
            }
            // Every new row belongs to the current site, is typed as product content and starts
            // enabled.
            contentLocation.SiteId = AdminContext.Current.Site.Id;
            contentLocation.ContentType = ContentType.Product;
            contentLocation.Enabled = true;
            return contentLocation;
        }
        
        private bool ValidateLocation()
        {
            bool isValid = true;
            StringBuilder errorMessage = new StringBuilder();
            // The default Region type only stands when validation already failed, so it never
            // reaches the duplicate check.
            LocationType locationType = LocationType.Region;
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
                    // The selected value is a bound id, so it parses as an integer in the
                    // invariant culture.
                    locationId = int.Parse(this.ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Region;
            }
            else if (this.rdbCountry.Checked)
            {
                if (string.IsNullOrEmpty(this.ddlCountry.SelectedValue))
                {
                    errorMessage.Append("Please select a country. ");
                    isValid = false;
                }
                else
                {
                    locationId = int.Parse(this.ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                }
                locationType = LocationType.Country;
            }
            else
            {
                // With neither radio button checked no location can be built, so the add is
                // rejected.
                errorMessage.Append("Please select a region or a country. ");
                isValid = false;
            }

            if (!isValid)
            {
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }
            else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId))
            {
                NotifyHelper.SetMessage("Selected location already added.", "warning");
                isValid = false;
            }
            return isValid;
        }

        #endregion

        #region Override Methods        
        public override void OnSave()
        {
            // A null result means no entry has this UrlId, so a new entry is built and appended to
            // the shared collection.
            ProductUrlInformation newProductUrlInformation = GetCurrentProductUrlInformation();
            if (newProductUrlInformation == null)
            {
                newProductUrlInformation = new ProductUrlInformation();
                // The product service builds the Url from the whole collection before its type is
                // set to Product.
                newProductUrlInformation.Url = GetUrl();
                newProductUrlInformation.Url.UrlTypeId = UrlType.Product;
                newProductUrlInformation.ProductUrl = new VerticalPlatform.Core.Data.Entities.ProductUrl();
                newProductUrlInformation.ProductUrl.Enabled = true;
                /* Add new Product url information to collection. */
                ProductUrlInformationCollection productUrlInfoCollection = GetProductUrlInformationCollection();
                productUrlInfoCollection.Add(newProductUrlInformation);
            }
            /* Set updated values in popup control */
            newProductUrlInformation.Url.UrlName = txtUrlDisplayText.Text.Trim();
            newProductUrlInformation.Url.UrlText = txtUrl.Text.Trim();

            // Clearing before AddRange replaces the contents, so saving the same entry again does
            // not duplicate rows.
            newProductUrlInformation.ModifiedLocations.Clear();
            newProductUrlInformation.ModifiedLocations.AddRange(this.ModifiedLocations);
            newProductUrlInformation.DeletedLocations.Clear();
            newProductUrlInformation.DeletedLocations.AddRange(this.DeletedLocations);

            // With no default clickthrough parameter, or no matching action in the tab model, the
            // action URL step is skipped and only the product URL entry is updated.
            ContentActionUrlInformation caui = GetDefaultClickthroughActionInformation(); // Get default clickthrough action information
            if (caui != null)
            {
                ActionUrlInformation ai = null;
                foreach (ActionUrlInformation ausai in caui.ActionUrlInformationList)
                {
                    // An action URL matches when its location set equals the saved set: same
                    // count, and each of its locations has a modified location with equal type, id
                    // and Exclude. For example {Country 5 included, Region 2 excluded} matches the
                    // same two rows in any order but not {Country 5 included, Country 7 included}.
                    int sameCountLocations = ausai.UpdatedLocations.Where(aul => newProductUrlInformation.ModifiedLocations.Any(pul => pul.LocationType == aul.LocationType && pul.LocationId == aul.LocationId && pul.Exclude == aul.Exclude)).Count();
                    if (ausai.UpdatedLocations.Count == newProductUrlInformation.ModifiedLocations.Count && sameCountLocations == ausai.UpdatedLocations.Count)
                    {
                        ai = ausai;
                        break;
                    }
                }
                if (ai == null) // No match. Create new ActionUrlInformation.
                {
                    // Clone content locations because we changing content type.                
                    ContentLocationCollection modifiedCountryAndRegionLocations = _locationService.CloneContentLocations(this.ModifiedLocations);
                    foreach (ContentLocation cl in modifiedCountryAndRegionLocations)
                    {
                        cl.ContentType = ContentType.ActionUrl;
                    }

                    // The new action URL comes from the product service for the default action and
                    // is appended to that action's list, so a later save with the same locations
                    // finds and reuses it.
                    ai = new ActionUrlInformation();
                    ai.ActionUrl = _productService.GetActionUrlForTabInfoModel(caui, ContentType.Product);

                    ai.UpdatedLocations.Clear();
                    ai.UpdatedLocations.AddRange(modifiedCountryAndRegionLocations);
                    caui.ActionUrlInformationList.Add(ai);
                }
                // A matched action URL and a new one both receive the trimmed URL text.
                ai.ActionUrl.Url = txtUrl.Text.Trim(); // Change url;
            }
            base.OnDialogEvent(this, DialogEventResult.Saved, "Product url information added successfully", true);
        }

        /// <summary>
        /// Get url to save for product url information.
        /// </summary>
        /// <returns></returns>
        private VerticalPlatform.Core.Data.Entities.Url GetUrl()
        {
            VerticalPlatform.Core.Data.Entities.Url url = _productService.GetProductUrlForProductInfoModel(GetProductUrlInformationCollection());
            return url;
        }

        public override bool Validate()
        {
            // All failures are gathered into one message rather than stopping at the first; an
            // empty location list and an empty URL give "Please select a country or region. Please
            // enter url. ".
            bool isValid = true;
            StringBuilder errorMessage = new StringBuilder();
            // The count comes from the session list, so rows added or deleted in this dialog count
            // before OnSave copies them into the entry.
            if (this.ModifiedLocations.Count == 0)
            {
                isValid = false;
                errorMessage.Append("Please select a country or region. ");
            }
            if (string.IsNullOrEmpty(txtUrlDisplayText.Text.Trim()))
            {
                isValid = false; 
                errorMessage.Append("Please enter url display text. ");
            }
            if (string.IsNullOrEmpty(txtUrl.Text.Trim()))
            {
                isValid = false; 
                errorMessage.Append("Please enter url. ");
            }
            if (!isValid)
            {
                base.OnDialogEvent(this, DialogEventResult.ValidationError, errorMessage.ToString());
            }
            return isValid;
        }
        
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool isLocationAdded = false;
            // The working list is checked first; other entries are scanned only when it has no
            // match.
            ContentLocation location = this.ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (location != null)
            {
                isLocationAdded = true;
            }            

            if (!isLocationAdded)
            {
                ProductUrlInformationCollection productUrlInfoCollection = GetProductUrlInformationCollection();
                foreach (ProductUrlInformation productUrlInfo in productUrlInfoCollection)
                {
                    // The entry being edited is skipped because the session list stands in for its
                    // locations and may already have dropped some of them.
                    if (productUrlInfo.Url.Id != UrlId)
                    {
                        // Only other entries' ModifiedLocations are compared, so a location used
                        // by another product URL entry is reported as already added.
                        ContentLocation illocation = productUrlInfo.ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
                        if (illocation != null)
                        {
                            isLocationAdded = true;
                        }
                    }
                }
            }
            return isLocationAdded;
        }

        /// <summary>
        /// Get default clickthrough action information.
        /// </summary>
        /// <returns></returns>
        private ContentActionUrlInformation GetDefaultClickthroughActionInformation()
        {
            ContentActionUrlInformation caui = null;
            VerticalPlatform.Core.Data.Entities.Parameters.SiteParameter param = _siteService.GetSiteParameter(AdminContext.Current.Site.Id, ParameterType.DefaultClickthroughActionId);
            int actionId = 0;
            // A missing parameter or a non-numeric value leaves the result null, and OnSave then
            // skips the action URL update.
            if (param != null && int.TryParse(param.ParameterValue, out actionId))
            {
                caui = ContentActionUrlInformationList.FirstOrDefault(ca => ca.Action.Id == actionId);
            }
            return caui;
        }
        #endregion
    }
}
