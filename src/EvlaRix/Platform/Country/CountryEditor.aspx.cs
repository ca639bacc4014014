/*
 * Edits one country, chosen by the "coid" query value: a grid lists its currency associations, a
 * drop-down offers currencies to add, and a text box holds the culture name. The first request
 * fills the grid, the drop-down and the text box. Postbacks leave them alone, so the button
 * handlers read what the user entered or selected. Adding looks up the pairing of this country and
 * the chosen currency and saves only when none exists. Deleting goes through the grid's row
 * command, which carries the association Id as its argument. Every read and write is keyed by
 * CountryId.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using System.Globalization;

namespace EvlaRix.Platform.Country
{
    public class CountryEditor : DialogBase
    {
        
        /// <summary>
        /// Cache for the parsed "coid" value; 0 means it has not been parsed yet or could not be
        /// parsed.
        /// </summary>
        private int _countryId;
        protected TextBox txtCultureName;
        protected Button btnSaveCulture;

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        protected DropDownList ddlCurrencyValue;
        protected CheckBox chkPrimary;
        protected Button btnAddCurrency;
        protected GridView gvCountryToCurrency;


    public override string Title
    {
        get { return "Edit Country Currency Values"; }
    }
        
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Rebinding on a postback would replace the drop-down items and overwrite the culture text
        // before the click handlers read them, so binding happens only on the first request.
        if (!this.IsPostBack) {
            DisplayCountryToCurrencyList();
            DisplayCurrencyList();
            DisplayCultureName();
        }
    }

        private void DisplayCultureName()
        {
            VerticalPlatform.Core.Data.Entities.Country country = _locationService.GetCountry(this.CountryId);
            // A null culture name leaves the text box at its markup default, empty on the first
            // request.
            if (country.CultureName != null) {
                this.txtCultureName.Text = country.CultureName;
            }
            
        }

        private void DisplayCurrencyList()
        {
            VerticalPlatform.Core.Data.Collections.CurrencyCollection currencyValueList = _productService.GetCurrencyCollection();
            this.ddlCurrencyValue.DataSource = currencyValueList;
            // Each item's value is the currency Id, which btnAddCurrency_Click parses back into
            // CurrencyId.
            this.ddlCurrencyValue.DataValueField = "Id";
            this.ddlCurrencyValue.DataTextField = "Description";
            this.ddlCurrencyValue.DataBind();
        }
        
    private int CountryId
    {
        get
        {
            string qCountryId = Request.QueryString["coid"];
            int id = 0;
            // Parsing is tried only while the cache is 0. For example "coid=12" caches 12. A
            // missing or non-numeric value returns 0 and is parsed again on the next access.
            if (_countryId == 0 && !string.IsNullOrEmpty(qCountryId) && int.TryParse(qCountryId, out id)) {
                _countryId = id;
            }
            return _countryId;
        }
    }

    private void DisplayCountryToCurrencyList()
    {
        var countryToCurrencyList = _productService.GetCountryToCurrency(this.CountryId);
        gvCountryToCurrency.DataSource = countryToCurrencyList;
        gvCountryToCurrency.DataBind();
    }

    public override DialogButtons Buttons
    {
        get
        {
            // Flags combined so the dialog frame shows both an OK and a Cancel button.
            return DialogButtons.Ok | DialogButtons.Cancel;
        }
    }

    protected void btnAddCurrency_Click(object sender, EventArgs e)
    {
        CountryToCurrency countryToCurrency = new CountryToCurrency();
        countryToCurrency.CountryId = this.CountryId;
        // SelectedValue is the currency Id bound in DisplayCurrencyList, written as an integer
        // string.
        countryToCurrency.CurrencyId = int.Parse(ddlCurrencyValue.SelectedValue, CultureInfo.InvariantCulture);
        countryToCurrency.Primary = chkPrimary.Checked;

        try {
            CountryToCurrency saveCountryToCurrency = _productService.GetCountryToCurrency(this.CountryId, countryToCurrency.CurrencyId);
            // An Id of 0 on the returned association means the pair is not stored yet. Only then
            // is the new row saved, so each currency is linked to this country at most once
            // through this dialog.
            if (saveCountryToCurrency.Id == 0) {
                _productService.SaveCountryToCurrency(countryToCurrency);
                OnDialogEvent(this, DialogEventResult.Ok, "Currency saved to country successfully.");
                // Rebinding is needed here because OnLoad binds the grid only on the first
                // request, so the new row would not appear otherwise.
                DisplayCountryToCurrencyList();
            } else {
                NotifyHelper.SetMessage("Currency already added.", "error");
            }
        } catch (DataException ex) {
            Log.Error(ex.Message);
            OnDialogEvent(this, DialogEventResult.Error, "Saving currency to country failed.");
        }
    }

    protected void gvCountryToCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        CountryToCurrency countryToCurrency = e.Row.DataItem as CountryToCurrency;

        if (countryToCurrency != null) {
            LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
            if (lbtnDelete != null) {
                // The association Id, written with the invariant culture, is what
                // gvCountryToCurrency_RowCommand parses back to choose the row to delete.
                lbtnDelete.CommandArgument = countryToCurrency.Id.ToString(CultureInfo.InvariantCulture);
                string js = "return confirm('Are you sure to delete ?');";
                // If the user cancels the browser confirm, the handler returns false and no
                // postback or delete happens.
                lbtnDelete.Attributes.Add("onclick", js);
            }

            Label lblDescription = e.Row.FindControl("lblDescription") as Label;
            if (lblDescription != null) {
                // This makes one currency lookup per bound row to show the description instead of
                // the Id.
                VerticalPlatform.Core.Data.Entities.Currency currency = _productService.GetCurrency(countryToCurrency.CurrencyId);
                lblDescription.Text = currency.Description;
            }
        }
    }

    protected void gvCountryToCurrency_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // The command name must match the delete button's CommandName in the markup; any other
        // command is ignored.
        if (e.CommandName == "DeleteAssosiation") {
            int coutnryCurrencyId;
            // A non-numeric argument skips the delete silently, with no message.
            if (int.TryParse(e.CommandArgument.ToString(), out coutnryCurrencyId)) {
                try {
                    _productService.DeleteCountryToCurrency(coutnryCurrencyId);
                    NotifyHelper.SetMessage("Country to currency association deleted successfully.", "ok");
                    DisplayCountryToCurrencyList();
                } catch (DataException ex) {
                    Log.Error(ex);
                    NotifyHelper.SetMessage("Currency Deletion failed", "error");
                }

            }
        }
    }

    protected void btnSaveCulture_Click(object sender, EventArgs e)
    {
        VerticalPlatform.Core.Data.Entities.Country country = _locationService.GetCountry(this.CountryId);
        // The text is trimmed, so a blank box stores an empty string rather than null.
        country.CultureName = this.txtCultureName.Text.Trim();
        // The culture name is saved at once by its own button, independent of the dialog's OK
        // button.
        _locationService.SaveCountry(country);
        NotifyHelper.SetMessage("Culture name saved successfully", "ok");
    }


}
}
