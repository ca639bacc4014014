/*
 * Manages the product's vendor associations held in the shared ProductTabInformationModel. It
 * shows them in a grid, renders each vendor's prices with their locations and currency, and
 * removes vendors or single prices from the in-memory list on command. OnInit resolves the product
 * id, clears the Actions and Locations visited flags, binds the grid and builds the add-vendor
 * link. RowDataBound tags each row's links and buttons with the row index. RowCommand later uses
 * that index to find the same entry in ProductVendorList, so grid order must match list order.
 * Every change is followed by a rebind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvlaRix.ModuleAdmin.Product;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;

namespace EvlaRix.ModuleAdmin.Product
{
    public class VendorDetail : ControlBase
    {
        #region member variable
        /// <summary>
        /// 0 when prid is absent. It is set in OnInit before the grid is bound, so the row edit
        /// links built during binding see the resolved value.
        /// </summary>
        private int _productId;
        #endregion

        protected HyperLink lnkAddVendor;
        protected GridView gvVendors;

        #region properties
        private ProductVendorInformationCollection ProductVendorList
        {
            get
            {
                return ProductTabInformationModel.ProductVendorList;
            }
        }
        #endregion
        #region event handlers
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // A prid of 0 is replaced by the model's product id when a product is loaded, so
            // prid=0 with product 42 gives 42.
            if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                _productId = Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
                if (_productId == 0 && ProductTabInformationModel.Product != null)
                {
                    _productId = ProductTabInformationModel.Product.Id;
                }
            }
            // The visited flags are cleared on every request, including postbacks, before the grid
            // is bound.
            resetVendorTemplateSettingsValues();
            BindVendorInformationToGrid();
            SetAddVendorToProductPopupUrl(lnkAddVendor, _productId, null);
        }
        #endregion

        protected void gvVendors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows carry no ProductVendorInformation, so the cast yields null
            // and those rows are skipped.
            ProductVendorInformation _productVendorInformation = e.Row.DataItem as ProductVendorInformation;
            if (_productVendorInformation != null)
            {
                Literal _ltlVendor = e.Row.FindControl("ltlVendor") as Literal;
                if (_ltlVendor != null)
                {
                    // The internal name is shown in parentheses only when present. Name "North"
                    // with InternalName "N1" gives "North (N1)"; without an internal name it shows
                    // just "North".
                    if (!string.IsNullOrEmpty(_productVendorInformation.Vendor.InternalName))
                    {
                        _ltlVendor.Text = _productVendorInformation.Vendor.Name + " (" + _productVendorInformation.Vendor.InternalName + ")";
                    }
                    else
                    {
                        _ltlVendor.Text = _productVendorInformation.Vendor.Name;
                    }
                }
                HyperLink lnkProductVendor = (HyperLink)e.Row.FindControl("lnkEdit");
                if (lnkProductVendor != null)
                {
                    SetAddVendorToProductPopupUrl(lnkProductVendor, _productId, e.Row.RowIndex);
                }
                // The add-price popup gets only the row index and no price id, which distinguishes
                // it from the per-price edit links built in SetPricingInformation.
                HyperLink lnkPriceRecord = e.Row.FindControl("lnkAddPrice") as HyperLink;
                if (lnkPriceRecord != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    lnkPriceRecord.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ManageProductVendorPrice, parameters);
                }
                PlaceHolder pricePlaceHolder = e.Row.FindControl("phPrice") as PlaceHolder;
                if (pricePlaceHolder != null)
                {
                    SetPricingInformation(e.Row.RowIndex, pricePlaceHolder);
                }

                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // The row index travels as the command argument so that gvVendors_RowCommand
                    // can find the matching list entry.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Looks up the entry by row index, relying on the grid rows matching ProductVendorList
        /// order. For each price it appends a line break, the location list, the amount and the
        /// currency symbol, followed by an edit link and a delete button. For example, 12.5 in a
        /// currency whose symbol is EUR renders " 12.50 EUR".
        /// </summary>
        private void SetPricingInformation(int index, PlaceHolder pricePlaceHolder)
        {
            ProductVendorInformation productVendorInformation = ProductVendorList[index];
            if (productVendorInformation.PriceInformations.Count > 0)
            {
                int count = 0;
                foreach (ProductVendorPriceInformation productVendorPriceInformation in productVendorInformation.PriceInformations)
                {
                    pricePlaceHolder.Controls.Add(new LiteralControl("<br />"));
                    pricePlaceHolder.Controls.Add(new LiteralControl(GetLocationsString(productVendorPriceInformation.UpdatedLocations)));
                    Currency currency = _productService.GetCurrency(productVendorPriceInformation.Price.CurrencyId);
                    pricePlaceHolder.Controls.Add(new LiteralControl(string.Format(CultureInfo.InvariantCulture, " {0:0.00}", productVendorPriceInformation.Price.Price) + " " + currency.InternationalSymbol));
                    HyperLink lnkEditPrice = new HyperLink();
                    // The counter suffix keeps control IDs unique within this placeholder, giving
                    // lnkEditPrice_0, lnkEditPrice_1 and so on.
                    lnkEditPrice.ID = "lnkEditPrice_" + count;
                    lnkEditPrice.CssClass = "aDialog grid_icon_link edit_content";
                    lnkEditPrice.Text = " ";
                    lnkEditPrice.ToolTip = "Edit";
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("index", index.ToString(CultureInfo.InvariantCulture));
                    // cid carries this price's id alongside the row index, so the edit popup
                    // receives both values.
                    parameters.Add("cid", productVendorPriceInformation.Price.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEditPrice.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ManageProductVendorPrice, parameters);
                    pricePlaceHolder.Controls.Add(lnkEditPrice);
                    LinkButton lbtnDelete = new LinkButton();
                    lbtnDelete.ID = "lbtnDeletePrice_" + count;
                    lbtnDelete.CommandName = "DeletePrice";
                    lbtnDelete.CssClass = "grid_icon_link delete_content";
                    lbtnDelete.Text = " ";
                    lbtnDelete.ToolTip = "Delete";
                    // Encodes the row index and price id as "index_priceId", so row 2 and price 17
                    // give "2_17". The command bubbles up through the grid row to the DeletePrice
                    // branch of gvVendors_RowCommand, which splits it back on the underscore.
                    lbtnDelete.CommandArgument = index + "_" + productVendorPriceInformation.Price.Id;
                    lbtnDelete.OnClientClick = "return confirm('Are you sure to delete?');";
                    pricePlaceHolder.Controls.Add(lbtnDelete);
                    count++;
                }
            }
        }

        /// <summary>
        /// Builds a comma-separated list of country and region names wrapped in parentheses. Other
        /// location types, and ids with no matching record, are skipped. For country A followed by
        /// region B, the builder holds "A, B, ", the trailing two characters are cut, and "(A, B)"
        /// is returned. An empty collection gives "()".
        /// </summary>
        private string GetLocationsString(ContentLocationCollection contentLocations)
        {
            StringBuilder sb = new StringBuilder();
            // A new LocationService is created on each call, which means once per price entry
            // rendered.
            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            foreach (ContentLocation contentLocation in contentLocations)
            {
                switch (contentLocation.LocationType)
                {
                    case LocationType.Country:
                        Country country = locationService.GetCountry(contentLocation.LocationId);
                        if (country != null)
                        {
                            sb.Append(country.Name + ", ");
                        }
                        break;
                    case LocationType.Region:
                        Region region = locationService.GetRegion(contentLocation.LocationId);
                        if (region != null)
                        {
                            sb.Append(region.Name + ", ");
                        }
                        break;
                }
            }
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);
            }
            return string.Format(CultureInfo.InvariantCulture, "({0})", sb.ToString());
        }

        private void SetAddVendorToProductPopupUrl(HyperLink lnkVendor, int productId, int? collectionIndex)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("prid", productId.ToString(CultureInfo.InvariantCulture));
            if (collectionIndex != null)
            {
                parameters.Add("colIndx", collectionIndex.ToString());
            }
            lnkVendor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddVendorToProduct, parameters);
        }

        #region events
        private void BindVendorInformationToGrid()
        {
            gvVendors.DataSource = ProductVendorList;
            gvVendors.DataBind();
        }

        protected void gvVendors_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteVendorAssociation")
            {
                int rowIndx = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                ProductVendorInformation productVendorInformation = ProductVendorList[rowIndx];
                ProductVendorList.Remove(productVendorInformation);
                // When the model's product id is 0, removing a vendor also empties the modified
                // locations and action content collections and clears the visited flags.
                if (ProductTabInformationModel.Product.Id == 0)
                {
                    ProductTabInformationModel.ModifiedLocations.Clear();
                    ProductTabInformationModel.ProductActionContentInformationCollection.Clear();
                    resetVendorTemplateSettingsValues();
                }
                BindVendorInformationToGrid();
            }
            else if (e.CommandName == "DeletePrice")
            {
                // Reverses the "index_priceId" argument built in SetPricingInformation. The first
                // part is the row index into ProductVendorList and the second is the price id.
                string[] arg = e.CommandArgument.ToString().Split('_');
                int index = int.Parse(arg[0], CultureInfo.InvariantCulture);
                int productVendorPriceId = int.Parse(arg[1], CultureInfo.InvariantCulture);
                ProductVendorPriceInformation productVendorPriceInformation = ProductVendorList[index].PriceInformations.FirstOrDefault(p => p.Price.Id == productVendorPriceId);
                // If no price with that id remains in the row's list, nothing is removed, but the
                // grid is still rebound.
                if (productVendorPriceInformation != null)
                {
                    ProductVendorList[index].PriceInformations.Remove(productVendorPriceInformation);
                }
                BindVendorInformationToGrid();
            }
        }

        #endregion
        /// <summary>
        /// Sets the shared model's Actions and Locations tab visited flags to false. It is called
        /// from OnInit on every request and again after a vendor is removed while the product id is
        /// 0.
        /// </summary>
        private void resetVendorTemplateSettingsValues()
        {
            ProductTabInformationModel.ProductTabInformation.VisitedActionsTab = false;
            ProductTabInformationModel.ProductTabInformation.VisitedLocationsTab = false;
        }

        /// <summary>
        /// Used to look up each price's currency while rows are rendered.
        /// </summary>
        ProductService _productService = ServiceFactory.CreateService<ProductService>();
    }
}
