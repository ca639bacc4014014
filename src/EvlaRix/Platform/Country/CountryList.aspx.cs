/*
 * Lists the enabled countries in a grid and rebuilds it on every load, postbacks included. Each
 * row gets an edit link that opens the CountryEditor popup with "coid" set to the country Id. Each
 * row also gets a label with that country's currency descriptions joined by commas. The Subsystem
 * and Operation overrides tell PageBase this page is a UserManagement view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;

namespace EvlaRix.Platform.Country
{
    public class CountryList : PageBase
    {
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected GridView gvCountryList;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Country List";
            // The grid is bound on every request, not only the first, so it always reflects
            // current data.
            DisplayCountryList();
        }

        private void DisplayCountryList()
        {
            VerticalPlatform.Core.Data.Collections.CountryCollection countryList = _userService.GetEnabledCountries();
            this.gvCountryList.DataSource = countryList;
            this.gvCountryList.DataBind();
        }

        protected void gvCountryList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.Country country = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Country;

            if (country != null) {
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null) {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // "coid" is the query key that CountryEditor.CountryId reads.
                    parameters.Add("coid", country.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CountryEditor, parameters);
                }

                Label lblCurrency = e.Row.FindControl("lblCurrency") as Label;
                if (lblCurrency != null) {
                    // This makes one currency query per country row.
                    VerticalPlatform.Core.Data.Collections.CurrencyCollection currencyValue = _productService.GetCurrencyByCountryId(country.Id);
                    if (currencyValue != null && currencyValue.Count > 0) {
                        foreach (VerticalPlatform.Core.Data.Entities.Currency currency in currencyValue) {
                            // A separator is added only before the second and later entries. For
                            // example Euro then Dollar gives "Euro, Dollar". This relies on the
                            // label being empty when the row is bound.
                            if (lblCurrency.Text.Length > 0) {
                                lblCurrency.Text = lblCurrency.Text + ", " + currency.Description;
                            } else {
                                lblCurrency.Text = currency.Description;
                            }
                        }
                    }
                }
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.UserManagement; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }
    }
}
