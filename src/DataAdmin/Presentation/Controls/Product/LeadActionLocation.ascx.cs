/*
 * Shows a product's lead-generation actions in a grid, each with its assigned locations or a
 * prompt to add them, and prepares those location records for saving. The shared state lives in
 * ProductTabInformationModel. OnLoad may seed it from a vendor settings template the first time a
 * new product's tab opens. RowDataBound reads it for each row, and Save writes geo flags and the
 * product's identity into each record. Locations are edited in a popup that the row links open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class LeadActionLocation : ControlBase
    {
        private readonly LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private readonly LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //If new product, set default settings
            if (ProductTabInformationModel.Product.Id == 0 && !ProductTabInformationModel.ProductTabInformation.VisitedActionsLocationsTab)
            {
                LoadVendorSettingsTemplateSettings();
            }

            // The flag is set after the check above, so template defaults are applied only on the
            // first visit and later loads keep what the model holds.
            ProductTabInformationModel.ProductTabInformation.VisitedActionsLocationsTab = true;
            // The grid lists every lead-generation action of the current site, not only those the
            // product already has locations for; RowDataBound decides for each row which case
            // applies.
            leadActionsGrid.DataSource = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.LeadGeneration);
            leadActionsGrid.DataBind();
        }

        protected void leadActionsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Rows whose data item isn't an Action are left as they are.
                var action = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Action;

                if (action != null)
                {
                    var title = (Literal)e.Row.FindControl("actionTitleLiteral");

                    if (title != null)
                    {
                        title.Text = action.Title;
                    }

                    // The product's location record for this action is matched by ActionId; if
                    // there are several, the first one is used.
                    var activeProductLeadActionLocation = ProductTabInformationModel.ProductLeadActionLocationInformation.FirstOrDefault(lali => lali.ContentLeadActionLocation.ActionId == action.Id);
                    var queryString = new Dictionary<string, string>
                    {
                        {"ctid", ((int) ContentType.ContentProductDetails).ToString(CultureInfo.InvariantCulture)},
                        {"cid", ProductTabInformationModel.Product.Id.ToString(CultureInfo.InvariantCulture)},
                        {"actid", action.Id.ToString()}
                    };
                    // The add link and the edit link open the same popup, keyed by content type,
                    // product id and action id; for a new product, cid is 0.
                    var navigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentLeadActionLocation, queryString);

                    // A record with an empty location list counts as having none, so the row shows
                    // the add prompt rather than an empty list.
                    if (activeProductLeadActionLocation == null || !activeProductLeadActionLocation.ContentLocations.Any())
                    {
                        var noLocations = e.Row.FindControl("noLocations");
                        noLocations.Visible = true;
                        var addLocationsLink = e.Row.FindControl("addLocationsLink") as HyperLink;
                        addLocationsLink.NavigateUrl = navigateUrl;
                    }
                    else
                    {

                        var locations = e.Row.FindControl("locations");
                        locations.Visible = true;
                        var locationsString = e.Row.FindControl("locationsString") as Label;
                        locationsString.Text = _locationService.GetLocationsString(activeProductLeadActionLocation.ContentLocations);

                        var editLink = e.Row.FindControl("editLink") as HyperLink;
                        editLink.NavigateUrl = navigateUrl;
                    }
                }
            }
        }

        public override void Save()
        {
            base.Save();

            // ToList takes a snapshot before the lambda changes each record, and every record in
            // it gets the same treatment.
            ProductTabInformationModel.ProductLeadActionLocationInformation.ToList().ForEach(lali =>
            {
                // The four country flags are derived from the record's own locations and overwrite
                // whatever the record held before.
                var geoLocation = _locationService.GetGeoLocation(lali.ContentLocations);

                lali.ContentLeadActionLocation.Flag1 = geoLocation.CountryFlag1;
                lali.ContentLeadActionLocation.Flag2 = geoLocation.CountryFlag2;
                lali.ContentLeadActionLocation.Flag3 = geoLocation.CountryFlag3;
                lali.ContentLeadActionLocation.Flag4 = geoLocation.CountryFlag4;
                // Content type and id tie each record to this product, including records that were
                // copied from a vendor template.
                lali.ContentLeadActionLocation.ContentType = ContentType.ContentProductDetails;
                lali.ContentLeadActionLocation.ContentId = ProductTabInformationModel.Product.Id;
            });
        }

        public void LoadVendorSettingsTemplateSettings()
        {
            // Defaults need a new product with at least one category and one vendor, because the
            // template is looked up by both.
            if (ProductTabInformationModel.Product.Id == 0 && ProductTabInformationModel.ProductCategoryInformationList.Any() && ProductTabInformationModel.ProductVendorList.Any())
            {
                // Only the vendor list's manufacturer is used; when there is none, nothing is
                // loaded.
                var vendor = ProductTabInformationModel.ProductVendorList.GetManufacturer();

                if (vendor != null)
                {
                    // All of the product's category ids are joined into one comma-separated string
                    // and passed together with the manufacturer id.
                    var vendorSettingsTemplate = _productService.GetVendorSettingsTemplate(ProductTabInformationModel.ProductCategoryInformationList.GetCommaSeparatedString(x => x.ProductCategory.CategoryId), vendor.Id);

                    if (vendorSettingsTemplate != null)
                    {
                        var actionCollection = _productService.GetVendorSettingTemplateActionLocationInformationCollection(
                            vendorSettingsTemplate.Id);
                        actionCollection.ToList().ForEach(
                            ali =>
                            {
                                // Each template record gets Id 0 and is pointed at this product,
                                // so it no longer carries the template's own identity; ContentId
                                // is 0 here because the product is new.
                                ali.ContentLeadActionLocation.Id = 0;
                                ali.ContentLeadActionLocation.ContentId = ProductTabInformationModel.Product.Id;
                                ali.ContentLeadActionLocation.ContentType = ContentType.ContentProductDetails;
                            });
                        // The adjusted template records replace the tab's lead action location
                        // information.
                        ProductTabInformationModel.ProductTabInformation.LeadActionLocationInformation = actionCollection;
                    }
                }
            }
        }
    }
}
