/*
 * Edits one clickthrough action URL inside a product tab model: its URL text, its new-window flag,
 * and the country or region locations it includes or excludes. The query-string values "index" and
 * "auid" choose which ContentActionUrlInformation entry and which action URL are edited. The
 * location list lives in two session collections, one for modified locations and one for deleted
 * ones. OnInit seeds them from the existing entry on first load, the grid and add-button handlers
 * change them across postbacks, and OnSave copies them back onto the entry, creating and attaching
 * a new entry if none matched. When the action URL's ActionId equals the site's
 * DefaultClickthrough parameter, saving also finds or creates a product clickthrough URL with the
 * same location set and writes the URL text into it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ClickthroughUrlLocation : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private ProductService _productService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<VerticalPlatform.Core.Services.ProductService>();
        /// <summary>
        /// Both keys are constants, so the collections belong to the session rather than to one
        /// dialog instance; OnInit empties them on every first load.
        /// </summary>
        private const string ModifiedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ClickthroughUrlLocation.ModifiedLocations";
        private const string DeletedLocationsSessionKey = "EvlaRix.ModuleAdmin.Product.ClickthroughUrlLocation.DeletedLocations";

        /// <summary>
        /// A missing or non-integer "index" gives 0, so "?index=abc" reads as 0. The value indexes
        /// ContentActionUrlInformationList directly and must fall within that list.
        /// </summary>
        public int ContentActionUrlIndex
        {
            get
            {
                int index = 0;

                if (Request.QueryString["index"] != null)
                {
                    int localIndex;
                    if (int.TryParse(Request.QueryString["index"], out localIndex))
                    {
                        index = localIndex;
                    }
                }

                return index;
            }
        }

        /// <summary>
        /// A missing or non-integer "auid" gives 0, which Title shows as the add case.
        /// </summary>
        public int ActionUrlId
        {
            get
            {
                int id = 0;

                if (Request.QueryString["auid"] != null)
                {
                    int actionUrlId;
                    if (int.TryParse(Request.QueryString["auid"], out actionUrlId))
                    {
                        id = actionUrlId;
                    }
                }

                return id;
            }
        }

        public override string Title
        {
            get
            {
                var title = ActionUrlId == 0 ? "Add Clickthrough Url" : "Edit Clickthrough Url";

                return title;
            }
        }

        /// <summary>
        /// Creates an empty collection in session on first read, so every later read returns the
        /// same instance across postbacks until ClearContentLocationSessionVariables runs.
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
        /// Holds stubs that carry only the Id of each location removed in this dialog whose Id was
        /// above zero.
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
        /// Returns the model's own list, so product URLs added in OnSave go straight into the
        /// shared ProductTabInformationModel.
        /// </summary>
        private ProductUrlInformationCollection ProductUrlInfoCollection
        {
            get
            {
                return ProductTabInformationModel.UrlInformationList;
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                return "Add Clickthrough Url";
            }
        }

        /// <summary>
        /// Setting the slots to null lets the next getter call create fresh, empty collections.
        /// </summary>
        private void ClearContentLocationSessionVariables()
        {
            Session[DeletedLocationsSessionKey] = null;
            Session[ModifiedLocationsSessionKey] = null;
        }


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                LoadLocationDropDownLists();
                // This must run before the AddRange calls below. Otherwise locations left from an
                // earlier dialog in the same session would be merged into this one.
                ClearContentLocationSessionVariables();

                var actionUrlInformation = GetCurrentActionUrlInformation();
                if (actionUrlInformation != null)
                {
                    // From here on, edits go to the session collections. The entry's own lists
                    // stay untouched until OnSave replaces them.
                    ModifiedLocations.AddRange(actionUrlInformation.UpdatedLocations);
                    DeletedLocations.AddRange(actionUrlInformation.DeletedLocations);

                    txtActionUrl.Text = actionUrlInformation.ActionUrl.Url;
                    chkNewWindow.Checked = actionUrlInformation.ActionUrl.NewWindow;
                }
            }

            // Runs on every request. The script returns false for key code 13, so pressing Enter
            // in the URL box does not submit the form.
            txtActionUrl.Attributes.Add("onkeydown", "return (event.keyCode!=13);");
            // Rebinds the grid on every request, postbacks included, from the session collection.
            DisplayLocations();
        }


        public override void OnSave()
        {
            var actionUrlInformation = GetCurrentActionUrlInformation();
            // No entry with the requested Id exists, so this creates one. Its ActionUrl comes from
            // the product service, and the entry is appended to the current content's list.
            if (actionUrlInformation == null)
            {
                actionUrlInformation = new ActionUrlInformation();
 
                actionUrlInformation.ActionUrl = GetActionUrl();

                var currentContentActionUrlInformation = GetCurrentContentActionUrlInformation();
                currentContentActionUrlInformation.ActionUrlInformationList.Add(actionUrlInformation);
            }

            actionUrlInformation.ActionUrl.Url = txtActionUrl.Text.Trim();
            actionUrlInformation.ActionUrl.NewWindow = chkNewWindow.Checked;

            // Clear followed by AddRange replaces the lists wholesale, so whatever the session
            // holds at save time becomes the saved state.
            actionUrlInformation.UpdatedLocations.Clear();
            actionUrlInformation.UpdatedLocations.AddRange(ModifiedLocations);

            actionUrlInformation.DeletedLocations.Clear();
            actionUrlInformation.DeletedLocations.AddRange(DeletedLocations);


            // Product URL syncing happens only when this action URL is the site's default
            // clickthrough.
            if (DefaultClickthrough(actionUrlInformation.ActionUrl.ActionId))
            {
                ProductUrlInformation productUrlInformation = null;

                foreach (var productUrlInfo in ProductUrlInfoCollection)
                {
                    // Counts the updated locations that have a match in this product URL on type,
                    // location id and Exclude. Ids of the ContentLocation rows are not compared.
                    int matchingProductUrlLocCount = actionUrlInformation.UpdatedLocations.Where(aul => productUrlInfo.ModifiedLocations.Any(pul => pul.LocationType == aul.LocationType && pul.LocationId == aul.LocationId && pul.Exclude == aul.Exclude)).Count();

                    // The sets match when the counts are equal and every updated location found a
                    // match. For example, {Country 5 included, Region 2 excluded} matches a
                    // product URL holding those two in any order, but not one that also has
                    // Country 7.
                    if ((actionUrlInformation.UpdatedLocations.Count == productUrlInfo.ModifiedLocations.Count) && matchingProductUrlLocCount == actionUrlInformation.UpdatedLocations.Count)
                    {
                        productUrlInformation = productUrlInfo;
                        break;
                    }
                }

                // No product URL has this location set. A new one is built from the service's URL,
                // typed as Clickthrough, with an enabled ProductUrl and the location clones marked
                // as Product content.
                if (productUrlInformation == null)
                {
                    ContentLocationCollection contentLocations = _locationService.CloneContentLocations(ModifiedLocations);

                    foreach (var l in contentLocations)
                    {
                        l.ContentType = ContentType.Product;
                    }

                    productUrlInformation = new ProductUrlInformation();
                    productUrlInformation.Url = _productService.GetProductUrlForProductInfoModel(ProductUrlInfoCollection);
                    productUrlInformation.Url.UrlTypeId = UrlType.Clickthrough;

                    productUrlInformation.ProductUrl = new VerticalPlatform.Core.Data.Entities.ProductUrl();
                    productUrlInformation.ProductUrl.Enabled = true;

                    productUrlInformation.ModifiedLocations.Clear();
                    productUrlInformation.ModifiedLocations.AddRange(contentLocations);


                    ProductUrlInfoCollection.Add(productUrlInformation);
                }

                // Runs for both a matched and a newly created product URL, so its name and text
                // always follow the trimmed action URL.
                productUrlInformation.Url.UrlName = txtActionUrl.Text.Trim();
                productUrlInformation.Url.UrlText = txtActionUrl.Text.Trim();
            }

            // Reports success to the dialog host.
            OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.OK, "Action url information added successfully", true);
        }

        /// <summary>
        /// Checks both rules before reporting, so an empty location list and a blank URL produce
        /// both messages in one warning.
        /// </summary>
        public override bool Validate()
        {
            bool bResult = true;
            StringBuilder errorMessage = new StringBuilder();

            if (ModifiedLocations.Count == 0)
            {
                bResult = false;
                errorMessage.Append("Please select a country or region. ");
            }

            if (string.IsNullOrEmpty(txtActionUrl.Text.Trim()))
            {
                bResult = false;
                errorMessage.Append("Please enter action url. ");
            }

            if (!bResult)
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage(errorMessage.ToString(), "warning");
            }

            return bResult;
        }

        private ActionUrl GetActionUrl()
        {
            // Builds the new ActionUrl from the current content entry, passing
            // ContentType.Attribute.
            var actionUrl = _productService.GetActionUrlForTabInfoModel(GetCurrentContentActionUrlInformation(), ContentType.Attribute);
            return actionUrl;
        }

        private ContentActionUrlInformation GetCurrentContentActionUrlInformation()
        {
            // There is no bounds check here, so an out-of-range "index" fails at this lookup.
            var contentActionUrlInformation = ProductTabInformationModel.ContentActionUrlInformationList[ContentActionUrlIndex];
            return contentActionUrlInformation;
        }

        private ActionUrlInformation GetCurrentActionUrlInformation()
        {
            var currentContentActionUrlInformation = GetCurrentContentActionUrlInformation();
            // Returns the first entry whose ActionUrl.Id equals ActionUrlId, or null. A null
            // result makes OnInit leave the fields blank and makes OnSave create a new entry.
            var actionUrlInformation = currentContentActionUrlInformation.ActionUrlInformationList.FirstOrDefault(a => a.ActionUrl.Id == ActionUrlId);

            return actionUrlInformation;
        }

        private void LoadLocationDropDownLists()
        {
            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = _locationService.GetCountries();
            ddlCountry.DataBind();

            // Only the site's Shipping regions are listed, sorted by name. Their ids are written
            // with the invariant culture, which ValidateLocation reads back with int.Parse.
            _locationService.GetAllRegionsForSite(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(
                region =>
                {
                    if (region.Type == VerticalPlatform.Core.Data.Entities.RegionType.Shipping)
                    {
                        ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                });
        }

        private void DisplayLocations()
        {
            gvLocation.DataSource = ModifiedLocations;
            gvLocation.DataBind();
        }

        /// <summary>
        /// For each data row, the label shows the location's name, and the delete button carries
        /// the row's ContentLocation Id, which gvLocation_RowCommand parses back.
        /// </summary>
        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var rowDataSource = e.Row.DataItem as ContentLocation;
            if (rowDataSource != null)
            {
                var lblLocationName = e.Row.FindControl("lblLocationName") as Label;
                if (lblLocationName != null)
                {
                    SetLocationName(lblLocationName, rowDataSource.LocationType, rowDataSource.LocationId);
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = rowDataSource.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Looks the name up by location type. If the type is not handled or the lookup returns
        /// null, the label text is left unchanged.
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

                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the row from the modified list. Only Ids above zero are recorded in
        /// DeletedLocations, so a row whose Id is zero or below simply disappears.
        /// </summary>
        protected void gvLocation_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteLocation")
            {
                int contentLocationId;
                if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId))
                {
                    var contentLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
                    if (contentLocation != null)
                    {
                        ModifiedLocations.Remove(contentLocation);
                    }

                    if (contentLocationId > 0)
                    {
                        DeletedLocations.Add(new ContentLocation { Id = contentLocationId });
                    }

                    // Rebinds so the removed row disappears in the same postback.
                    DisplayLocations();
                }
            }
        }

        /// <summary>
        /// Exactly one of the region or country radio buttons must be checked and its list must
        /// have a selection. The id is parsed with the invariant culture to match how the region
        /// items were written.
        /// </summary>
        private bool ValidateLocation()
        {
            bool bValid = true;
            StringBuilder errorMessage = new StringBuilder();

            LocationType locationType = LocationType.Region;
            var locationId = 0;

            if (rdbRegion.Checked)
            {
                if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
                {
                    errorMessage.Append("Please select a region. ");
                    bValid = false;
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
                    errorMessage.Append("Please select a country. ");
                    bValid = false;
                }
                else
                {
                    locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
                }

                locationType = LocationType.Country;
            }
            else
            {
                errorMessage.Append("Please select a region or a country. ");
                bValid = false;
            }

            if (!bValid)
            {
                // Input problems are shown as errors, while a duplicate location is shown only as
                // a warning.
                EvlaRix.Helpers.NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }
            else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId))
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Selected location already added.", "warning");
                bValid = false;
            }

            return bValid;
        }

        protected void btnAddLocation_Click(object sender, EventArgs e)
        {
            if (ValidateLocation())
            {
                var contentLocation = GetContentLocation();
                // The Id comes from the location service, computed over the locations already in
                // the list, before the new one is added.
                contentLocation.Id = _locationService.GetContentLocationMinId(ModifiedLocations);

                ModifiedLocations.Add(contentLocation);
            }

            // Rebinds whether or not the add succeeded, so the grid keeps showing the current list
            // after a validation message.
            DisplayLocations();
        }

        /// <summary>
        /// A location counts as taken if this dialog's list already has it, or if any other action
        /// URL of the same content lists it in UpdatedLocations. Exclude is ignored, so Country 5
        /// excluded on another URL blocks adding Country 5 included here.
        /// </summary>
        private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
        {
            bool locationAdded = false;

            var contentLocation = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
            if (contentLocation != null)
            {
                locationAdded = true;
            }

            if (!locationAdded)
            {
                var actionUrlInformationList = GetCurrentContentActionUrlInformation().ActionUrlInformationList;
                foreach (var actionUrlInformation in actionUrlInformationList)
                {
                    if (actionUrlInformation.ActionUrl.Id != ActionUrlId)
                    {
                        var actionUrlLocation = actionUrlInformation.UpdatedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);
                        if (actionUrlLocation != null)
                        {
                            locationAdded = true;
                        }
                    }
                }
            }

            return locationAdded;
        }

        /// <summary>
        /// If the selected value does not parse, LocationId stays 0. Exclude comes from the
        /// checkbox beside the chosen list, and every new location is enabled, typed
        /// ClickthroughUrl and tied to the current site.
        /// </summary>
        private ContentLocation GetContentLocation()
        {
            var contentLocation = new ContentLocation();

            if (rdbRegion.Checked)
            {
                contentLocation.LocationType = LocationType.Region;

                int regionId;
                if (int.TryParse(ddlRegion.SelectedValue, out regionId))
                {
                    contentLocation.LocationId = regionId;
                }

                contentLocation.Exclude = chkExcludeRegion.Checked;
            }
            else if (rdbCountry.Checked)
            {
                contentLocation.LocationType = LocationType.Country;

                int countryId;
                if (int.TryParse(ddlCountry.SelectedValue, out countryId))
                {
                    contentLocation.LocationId = countryId;
                }

                contentLocation.Exclude = chkExcludeCountry.Checked;
            }

            contentLocation.ContentType = ContentType.ClickthroughUrl;
            contentLocation.Enabled = true;
            contentLocation.SiteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;

            return contentLocation;
        }

        /// <summary>
        /// Returns true only when the site parameter exists, parses as an integer and equals the
        /// given id. For example, a parameter of "12" with ActionId 12 gives true, while a missing
        /// parameter or "abc" gives false.
        /// </summary>
        private bool DefaultClickthrough(int currentClickthroughId)
        {
            bool bResult = false;

            var siteParameter = _siteService.GetSiteParameter(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id, ParameterType.DefaultClickthrough);

            int defaultClickthorughId = 0;
            if (siteParameter != null && int.TryParse(siteParameter.ParameterValue, out defaultClickthorughId))
            {
                if (defaultClickthorughId == currentClickthroughId)
                {
                    bResult = true;
                }
            }

            return bResult;
        }
    }
}
