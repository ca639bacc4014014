/*
 * Shows the vendor settings templates held in VendorInfoModel's modified template list as a grid,
 * filtered by a name prefix and sorted by SortOrder, and lets the user remove templates or their
 * price groups from that list. OnLoad and both filter buttons go through
 * DisplayVendorSettingsTemplates, which binds the grid. Binding fires
 * gvSetttingsTemplate_RowDataBound for each row, which sets popup links and calls
 * SetCurrencyInformation to build the price-group blocks, using GetLocationsString for their
 * location text. Delete buttons post back to gvSetttingsTemplate_RowCommand, which removes the
 * matching entry from the shared list and binds again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorSettingsTemplateControl : ControlBase
    {
        /// <summary>
        /// Created with the control and used by SetCurrencyInformation, which makes one GetCurrency
        /// call for each price group in each bound row.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        /// <summary>
        /// Every read, filter and removal in this control goes through this property, so they all
        /// act on the list that VendorInfoModel returns.
        /// </summary>
        private VendorSettingsTemplateInformationCollection ModifiedVendorSettingsTemplateInformationCollection
        {
            get
            {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList;
            }
        }
        /// <summary>
        /// The add link is set and the grid is bound on every load, postbacks included, so the grid
        /// is already built before any button handler runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetAddTemplateNavigateUrl();
            DisplayVendorSettingsTemplates();
        }

        /// <summary>
        /// The add link opens the same popup as each row's edit link, but passes cid "0" in place
        /// of a template id.
        /// </summary>
        private void SetAddTemplateNavigateUrl()
        {
            lnkAddSettingsTemplate.Enabled = true;
            lnkAddSettingsTemplate.ToolTip = "Add Vendor Settings Template";

            Dictionary<string, string> additionalQueries = new Dictionary<string, string>();
            additionalQueries.Add("cid", "0");
            lnkAddSettingsTemplate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditVendorSettingsTemplate, additionalQueries);
        }

        /// <summary>
        /// Clears the name filter and binds again, so every template with a non-null
        /// VendorSettingsTemplate is listed.
        /// </summary>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            txtSettingsTemplateName.Text = string.Empty;
            DisplayVendorSettingsTemplates();
        }

        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            DisplayVendorSettingsTemplates();
        }

        /// <summary>
        /// Builds the grid source from the shared list and the name filter, then binds it, which
        /// calls RowDataBound once for each row.
        /// </summary>
        private void DisplayVendorSettingsTemplates()
        {
            // The filter text is trimmed, so a box holding only spaces counts as no filter.
            var TemplateName = txtSettingsTemplateName.Text.Trim();

            VendorSettingsTemplateCollection vendorSettingsTemplateCollection = new VendorSettingsTemplateCollection();
            foreach (VendorSettingsTemplateInformation templateInformation in ModifiedVendorSettingsTemplateInformationCollection)
            {
                // Null entries are skipped in both branches.
                if (templateInformation != null)
                {
                    // With no filter, entries whose VendorSettingsTemplate is null are left out.
                    if (string.IsNullOrEmpty(TemplateName))
                    {
                        if (templateInformation.VendorSettingsTemplate != null)
                        {
                            vendorSettingsTemplateCollection.Add(templateInformation.VendorSettingsTemplate);
                        }
                    }
                    else
                    {
                        // Prefix match that ignores case: filter "ab" keeps "Abc" and "ABX" but
                        // drops "Cab".
                        if (templateInformation.VendorSettingsTemplate.Name.StartsWith(TemplateName, StringComparison.OrdinalIgnoreCase))
                        {
                            vendorSettingsTemplateCollection.Add(templateInformation.VendorSettingsTemplate);
                        }
                    }
                }
            }

            // OrderBy is stable, so templates with equal SortOrder keep their order from the list;
            // the query is enumerated when DataBind runs.
            gvSetttingsTemplate.DataSource = vendorSettingsTemplateCollection.OrderBy(st => st.SortOrder);
            gvSetttingsTemplate.DataBind();
        }

        /// <summary>
        /// Fills one grid row from its VendorSettingsTemplate: labels, the enabled box, popup links
        /// that carry the template id, the price-group blocks and the delete command argument.
        /// </summary>
        protected void gvSetttingsTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no template and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VendorSettingsTemplate settingsTemplate = (VendorSettingsTemplate)e.Row.DataItem;
                Label lblSettingsTemplateName = e.Row.FindControl("lblSettingsTemplateName") as Label;
                // The name is HTML-encoded before it goes into the label.
                lblSettingsTemplateName.Text = HttpUtility.HtmlEncode(settingsTemplate.Name);


                Label sortOrderLabel = e.Row.FindControl("lblSortOrder") as Label;
                if (sortOrderLabel != null)
                {
                    sortOrderLabel.Text = settingsTemplate.SortOrder.ToString(CultureInfo.InvariantCulture);
                }
                CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                if (chkEnabled != null)
                {
                    chkEnabled.Checked = settingsTemplate.Enabled;
                }
                HyperLink lnkCategory = (HyperLink)e.Row.FindControl("lnkCategory");
                HyperLink lnkCurrency = (HyperLink)e.Row.FindControl("lnkCurrency");
                HyperLink lnkLocalization = (HyperLink)e.Row.FindControl("lnkLocalization");
                HyperLink lnkActionList = (HyperLink)e.Row.FindControl("lnkActionList");
                HyperLink lnkActionLocations = (HyperLink)e.Row.FindControl("lnkActionLocations");

                // All five setting links are enabled with tooltips for every user; only the
                // authorized branch below gives them a NavigateUrl.
                lnkCategory.Enabled = true;
                lnkCategory.ToolTip = "Set Categories at Vendor Settings Template Level";

                lnkCurrency.Enabled = true;
                lnkCurrency.ToolTip = "Set Currencies at Vendor Settings Template Level";

                lnkLocalization.Enabled = true;
                lnkLocalization.ToolTip = "Set Locations at Vendor Settings Template Level";

                lnkActionList.Enabled = true;
                lnkActionList.ToolTip = "Set Actions at Vendor Settings Template Level";

                lnkActionLocations.Enabled = true;
                lnkActionLocations.ToolTip = "Set Action Locations at Vendor Settings Template Level";

                // operations
                HyperLink editLink = (HyperLink)e.Row.FindControl("lnkEdit");
                // Authorization is checked against SecuritySettings with the View operation;
                // without it, the edit link is disabled and styled as "disabled".
                if (AdminContext.IsAuthorized(AdminSubsystem.SecuritySettings, AdminOperation.View))
                {
                    // One dictionary holding cid equal to the template id is shared by the edit,
                    // category, location, action and action-location URLs.
                    Dictionary<string, string> additionalQueries = new Dictionary<string, string>();

                    // add/update
                    additionalQueries.Add("cid", settingsTemplate.Id.ToString(CultureInfo.InvariantCulture));
                    editLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditVendorSettingsTemplate, additionalQueries);

                    // Category
                    lnkCategory.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingsTemplateCategories, additionalQueries);

                    // Localization
                    lnkLocalization.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingsTemplateLocations, additionalQueries);

                    // Actions
                    lnkActionList.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingsTemplateActions, additionalQueries);

                    // Action Locations
                    lnkActionLocations.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingTemplateActionLocation, additionalQueries);

                    // Currency
                    additionalQueries.Clear();
                    // The dictionary is cleared first, so the add price-group URL carries only
                    // vstid, the template id, and no cid.
                    additionalQueries.Add("vstid", settingsTemplate.Id.ToString(CultureInfo.InvariantCulture));
                    lnkCurrency.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingsTemplateCurrencyLocations, additionalQueries);
                }
                else
                {
                    editLink.Enabled = false;
                    editLink.CssClass = "disabled";
                }

                // Price Group
                PlaceHolder currencyPlaceHolder = e.Row.FindControl("phCurrencyLocation") as PlaceHolder;
                // Only rows whose template has price groups in the shared list get blocks;
                // SetCurrencyInformation looks the template up again by Id.
                if (currencyPlaceHolder != null)
                {
                    SetCurrencyInformation(settingsTemplate.Id, currencyPlaceHolder);
                }

                Label templateIdLabel = e.Row.FindControl("lblSettingsTemplateId") as Label;
                // The Id label stays blank for templates with an Id of zero or below.
                if (settingsTemplate.Id > 0)
                {
                    templateIdLabel.Text = settingsTemplate.Id.ToString(CultureInfo.CurrentCulture);
                }
                LinkButton deleteLink = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (deleteLink != null)
                {
                    // The delete button passes only the template id, which RowCommand parses back
                    // to an int.
                    deleteLink.CommandArgument = settingsTemplate.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Handles the two delete commands: template rows send "DeleteSettingsTemplate" and
        /// price-group buttons from SetCurrencyInformation send "DeleteCurrencyLocation".
        /// </summary>
        protected void gvSetttingsTemplate_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSettingsTemplate")
            {
                int templateId;
                // Nothing happens when the argument is not an integer.
                if (int.TryParse(e.CommandArgument.ToString(), out templateId))
                {
                    // Only the first entry with a matching template Id is removed.
                    var settingsTemplateInformation = this.ModifiedVendorSettingsTemplateInformationCollection.FirstOrDefault(ti => ti.VendorSettingsTemplate.Id == templateId);
                    if (settingsTemplateInformation != null)
                    {
                        this.ModifiedVendorSettingsTemplateInformationCollection.Remove(settingsTemplateInformation);
                    }
                    // The success message is set and the grid bound again whenever the id parses,
                    // whether or not an entry was found.
                    NotifyHelper.SetMessage("Vendor settings template removed successfully.", "ok");
                    this.DisplayVendorSettingsTemplates();
                }
            }
            else if (e.CommandName == "DeleteCurrencyLocation")
            {
                // The argument is "templateId,currencyId", as SetCurrencyInformation builds it:
                // "5,12" removes price group 12 from template 5.
                var parameters = e.CommandArgument.ToString().Split(',').ToList();

                int templateId;
                int currencyId;
                if (int.TryParse(parameters.ElementAt(0), out templateId))
                {
                    var settingsTemplateInformation = this.ModifiedVendorSettingsTemplateInformationCollection.FirstOrDefault(ti => ti.VendorSettingsTemplate.Id == templateId);
                    if (settingsTemplateInformation != null)
                    {
                        if (int.TryParse(parameters.ElementAt(1), out currencyId))
                        {
                            // Matches on the VendorSettingsTemplateCurrency Id, the same id used
                            // in the button's ID and edit link.
                            var currencyLocation = settingsTemplateInformation.ModifiedCurrencyLocations.FirstOrDefault(m => m.VendorSettingsTemplateCurrency.Id == currencyId);
                            if (currencyLocation != null)
                            {
                                settingsTemplateInformation.ModifiedCurrencyLocations.Remove(currencyLocation);
                            }
                        }
                    }
                    NotifyHelper.SetMessage("Price group removed successfully.", "ok");
                    this.DisplayVendorSettingsTemplates();
                }
            }
        }

        /// <summary>
        /// Adds the template's price groups to the row's placeholder as literal HTML plus an edit
        /// link and a delete button for each group; groups without a VendorSettingsTemplateCurrency
        /// are skipped.
        /// </summary>
        private void SetCurrencyInformation(int templateId, PlaceHolder currencyLocationPlaceHolder)
        {
            var templateInformation = ModifiedVendorSettingsTemplateInformationCollection.FirstOrDefault(m => m.VendorSettingsTemplate.Id == templateId);
            if (templateInformation != null)
            {
                var currencyLocationCollection = templateInformation.ModifiedCurrencyLocations;
                foreach (var location in currencyLocationCollection)
                {
                    var vendorSettingsTemplateCurrency = location.VendorSettingsTemplateCurrency;
                    if (vendorSettingsTemplateCurrency != null)
                    {
                        // currency
                        Currency currency = _productService.GetCurrency(vendorSettingsTemplateCurrency.CurrencyId);

                        // LiteralControl writes its text as-is, so the markup is built by hand and
                        // the name, locations and symbol are HTML-encoded.
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("<div class=\"table-inner-block clearfix\">"));
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("<span>"));
                        // Name, location list and currency symbol are added with no separator
                        // between them, for example "Retail(CountryA, RegionB)EUR".
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(vendorSettingsTemplateCurrency.Name)));
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(GetLocationsString(location.UpdatedLocations))));
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(currency.InternationalSymbol)));
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("</span>"));

                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("<div class=\"links\">"));
                        HyperLink editLink = new HyperLink();
                        // The currency id suffix keeps control IDs unique when one row has several
                        // price groups.
                        editLink.ID = "lnkEditCurrencyLocation_" + vendorSettingsTemplateCurrency.Id;
                        editLink.CssClass = "aDialog grid_icon_link edit_content";
                        editLink.Text = " ";
                        editLink.ToolTip = "Edit";
                        Dictionary<string, string> additionalQueries = new Dictionary<string, string>();
                        // The edit link sends both the price-group id (cid) and the template id
                        // (vstid); the add link set in RowDataBound sends only vstid.
                        additionalQueries.Add("cid", vendorSettingsTemplateCurrency.Id.ToString(CultureInfo.InvariantCulture));
                        additionalQueries.Add("vstid", templateId.ToString(CultureInfo.InvariantCulture));
                        editLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSettingsTemplateCurrencyLocations, additionalQueries);
                        currencyLocationPlaceHolder.Controls.Add(editLink);

                        LinkButton deleteLink = new LinkButton();
                        deleteLink.ID = "lbtnDeleteCurrencyLocation_" + vendorSettingsTemplateCurrency.Id;
                        // The command bubbles up to the grid, so gvSetttingsTemplate_RowCommand
                        // handles it.
                        deleteLink.CommandName = "DeleteCurrencyLocation";
                        deleteLink.CssClass = "grid_icon_link delete_content";
                        deleteLink.Text = " ";
                        deleteLink.ToolTip = "Delete";
                        deleteLink.CommandArgument = templateId.ToString(CultureInfo.InvariantCulture) + "," + vendorSettingsTemplateCurrency.Id.ToString(CultureInfo.InvariantCulture);
                        // If the user cancels the confirm dialog, the script returns false and the
                        // postback does not happen.
                        deleteLink.OnClientClick = "return confirm('Are you sure, you want to delete price group?');";
                        currencyLocationPlaceHolder.Controls.Add(deleteLink);
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("</div>"));
                        currencyLocationPlaceHolder.Controls.Add(new LiteralControl("</div>"));
                    }
                }
            }
        }
        /// <summary>
        /// Builds a bracketed, comma-separated list of the names of country and region locations;
        /// other location types and ids that no longer resolve are skipped.
        /// </summary>
        private string GetLocationsString(ContentLocationCollection contentLocations)
        {
            StringBuilder locationString = new StringBuilder();
            // One country or region lookup is made for each location in the collection.
            LocationService locationService = ServiceFactory.CreateService<LocationService>();

            foreach (var location in contentLocations)
            {
                switch (location.LocationType)
                {
                    case LocationType.Country:
                        Country country = locationService.GetCountry(location.LocationId);
                        if (country != null)
                        {
                            locationString.Append(country.Name + ", ");
                        }
                        break;
                    case LocationType.Region:
                        Region region = locationService.GetRegion(location.LocationId);
                        if (region != null)
                        {
                            locationString.Append(region.Name + ", ");
                        }
                        break;
                }
            }

            // Removes the trailing ", ": "CountryA, RegionB, " becomes "CountryA, RegionB". An
            // empty list skips this and returns "()".
            if (locationString.Length > 2)
            {
                locationString.Remove(locationString.Length - 2, 2);
            }

            return string.Format(CultureInfo.InvariantCulture, "({0})", locationString.ToString());
        }
    }
}
