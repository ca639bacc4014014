/*
 * Adds or edits a currency, chosen by the "cuid" query value; a value of 0 or a missing one means
 * add. The currency's country associations are staged in a CountryToCurrencyCollection kept in
 * session. That list is cleared and seeded from the service on the first request, then changed by
 * add and remove postbacks without touching the database. OnSave writes the currency fields and
 * the whole staged list in one SaveCurrencyValue call. Unsaved associations get negative temporary
 * Ids so the grid's remove command can find them. Those Ids are reset to 0 before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Collections;
using System.Globalization;

namespace EvlaRix.Platform.Currency
{
    public class CurrencyEditor : DialogBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

       /// <summary>
       /// The key is fixed, so every CurrencyEditor in the same session reads and writes the same
       /// staged list.
       /// </summary>
       private const string CountryToCurrencySessionKey = "CountryToCurrencySessionKey";

        private int _currencyId;
        private string _title;

        /// <summary>
        /// Holds the service result only while GetAssociatedCountries copies it into the session
        /// list; the grid and the save use the session list.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.CountryToCurrencyCollection _countryToCurrencyList;

        protected TextBox txtDescription;
        protected RequiredFieldValidator rfvDescription;
        protected TextBox txtLocalSymbol;
        protected RequiredFieldValidator refLocalSymbol;
        protected TextBox txtInternationalSymbol;
        protected RequiredFieldValidator refInternationalSymbol;
        protected CheckBox chkCurrencyEnabled;
        protected DropDownList ddlCountryList;
        protected RequiredFieldValidator rfvCountryList;
        protected CheckBox chkPrimary;
        protected Button btnAddAssociate;
        protected GridView gvCountryToCurrency;
        
        /// <summary>
        /// The list is created lazily, so callers get an empty collection, not null, after
        /// ClearSessionValues.
        /// </summary>
        private CountryToCurrencyCollection CountryToCurrencyList
        {
            get
            {
                // Check if there is something in session and if so return that.
                if (Session[CountryToCurrencySessionKey] == null) {
                    Session[CountryToCurrencySessionKey] = new CountryToCurrencyCollection();
                }

                return Session[CountryToCurrencySessionKey] as CountryToCurrencyCollection;
            }
        }

        private int CurrencyId
        {
            get
            {
                string qCurrencyId = Request.QueryString["cuid"];
                int id = 0;
                // Parsing is tried only while the cache is 0. A missing or non-numeric "cuid"
                // gives 0, which means add mode.
                if (_currencyId == 0 && !string.IsNullOrEmpty(qCurrencyId) && int.TryParse(qCurrencyId, out id)) {
                    _currencyId = id;
                }
                return _currencyId;
            }
        }

        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Add or edit is chosen only from whether CurrencyId is 0.
        /// </summary>
        private void SetTitle()
        {
            if (this.CurrencyId == 0) {
                _title = "Add Currency Value";
            } else {
                _title = "Edit Currency Value";
            }
        }

        /// <summary>
        /// When implemented by a derived class triggers the Save method on the page
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();
            SaveCurrencyValue();
        }

        private void SaveCurrencyValue()
        {
            VerticalPlatform.Core.Data.Entities.Currency currency = new VerticalPlatform.Core.Data.Entities.Currency();

            // The Id is set only when editing; a new currency keeps the entity's default Id.
            if (this.CurrencyId > 0) {
                currency.Id = CurrencyId;
            }

            currency.Description = this.txtDescription.Text.Trim();
            currency.Enabled = this.chkCurrencyEnabled.Checked;
            currency.InternationalSymbol = this.txtInternationalSymbol.Text.Trim();
            currency.LocalSymbol = this.txtLocalSymbol.Text.Trim();

            try {

                // This must run before the save so that no temporary negative Id reaches the
                // service.
                PrepaireDataForSave();
                _productService.SaveCurrencyValue(currency, CountryToCurrencyList);
                OnDialogEvent(this, DialogEventResult.Ok, "Currency value saved successfully.", true);
            } catch (DataException ex) {
                Log.Error(ex.Message);
                OnDialogEvent(this, DialogEventResult.Error, "Currency value save failed.", false);
            }
        }

        private void PrepaireDataForSave()
        {
            foreach (CountryToCurrency countryToCurrency in this.CountryToCurrencyList) {
                // For example, Ids 5, -1 and -2 become 5, 0 and 0; stored rows keep their positive
                // Ids.
                if (countryToCurrency.Id < 0) {
                    countryToCurrency.Id = 0;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // On the first request the stale list is cleared before seeding. Otherwise AddRange
            // would append to whatever an earlier editor left in the session.
            if (!this.IsPostBack) {
                ClearSessionValues();
                DisplayCurrencyData();
                GetAssociatedCountries();
            }
            // This runs on every request and after DisplayCurrencyData, so the title set here
            // replaces the one DisplayCurrencyData wrote.
            SetTitle();
            DisplayCountries();

            // Binding in OnInit happens before posted values are loaded. So even though the
            // drop-down is rebuilt on every request, the user's selection still reaches
            // btnAddAssociate_Click.
            CountryCollection countryList = _locationService.GetCountries();
            this.ddlCountryList.DataTextField = "Name";
            this.ddlCountryList.DataValueField = "Id";
            this.ddlCountryList.DataSource = countryList;
            this.ddlCountryList.DataBind();
        }

        private void ClearSessionValues()
        {
            // The next read of CountryToCurrencyList then creates a fresh empty collection.
            Session[CountryToCurrencySessionKey] = null;
        }

        private void DisplayCurrencyData()
        {
            if (this.CurrencyId > 0) {
                VerticalPlatform.Core.Data.Entities.Currency currency = _productService.GetCurrency(this.CurrencyId);

                // An unknown Id returns no currency here, and the fields stay empty.
                if (currency != null) {
                    _title = string.Format(CultureInfo.InvariantCulture, "Edit Currency {0}", currency.Description);
                    this.txtDescription.Text = currency.Description;
                    this.txtInternationalSymbol.Text = currency.InternationalSymbol;
                    this.txtLocalSymbol.Text = currency.LocalSymbol;
                    this.chkCurrencyEnabled.Checked = currency.Enabled;
                }
            }
        }

        private void GetAssociatedCountries()
        {
            if (this.CurrencyId > 0) {
                _countryToCurrencyList = _productService.GetCountryToCurrencyByCurrencyId(this.CurrencyId);
                // The stored associations are appended to the freshly cleared session list, so it
                // starts as a copy of the database state.
                CountryToCurrencyList.AddRange(_countryToCurrencyList);
            }
        }

        private void DisplayCountries()
        {
            this.gvCountryToCurrency.DataSource = CountryToCurrencyList;
            this.gvCountryToCurrency.DataBind();
        }

        protected void gvCountryToCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            CountryToCurrency countryToCurrency = e.Row.DataItem as CountryToCurrency;

            if (countryToCurrency != null) {
                Label lblCountryName = e.Row.FindControl("lblCountryName") as Label;
                if (lblCountryName != null) {
                    // This makes one country lookup per row to show the name instead of the
                    // CountryId.
                    VerticalPlatform.Core.Data.Entities.Country country = _locationService.GetCountry(countryToCurrency.CountryId);
                    lblCountryName.Text = country.Name;
                }

                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null) {
                    // The argument is the row's Id, negative for staged rows, so removal works for
                    // saved and unsaved associations alike.
                    lbtnRemove.CommandArgument = countryToCurrency.Id.ToString(CultureInfo.InvariantCulture);
                    lbtnRemove.CommandName = "RemoveCountryToCurrency";
                }
            }
        }

        /// <summary>
        /// This changes only the staged session list; nothing is written until OnSave.
        /// </summary>
        protected void gvCountryToCurrency_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "RemoveCountryToCurrency") {
                int countryToCourrencyId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out countryToCourrencyId)) {
                    CountryToCurrency countryToCurrency = CountryToCurrencyList.FirstOrDefault(c => c.Id == countryToCourrencyId);
                    if (countryToCurrency != null) {
                        CountryToCurrencyList.Remove(countryToCurrency);
                    }
                    DisplayCountries();
                }
            }
        }

        protected void btnAddAssociate_Click(object sender, EventArgs e)
        {
            int curId = 0;
            // The temporary Id is chosen below every Id in the list, so it never collides with
            // one. An empty list gives -1. A smallest Id of 7 gives -7, since all Ids are then
            // positive. A smallest Id of -3 gives -4.
            if (CountryToCurrencyList.Count == 0) {
                curId = -1;
            } else {
                int min = CountryToCurrencyList.Min(c => c.Id);
                if (min > 0) {
                    curId = min * -1;
                } else {
                    curId = min - 1;
                }

            }

            CountryToCurrency countryToCurrency = new CountryToCurrency();
            // The drop-down values are country Ids bound from the "Id" field in OnInit.
            countryToCurrency.CountryId = int.Parse(this.ddlCountryList.SelectedValue);
            countryToCurrency.Id = curId;
            countryToCurrency.Primary = this.chkPrimary.Checked;

            // Each country can appear only once in the staged list. A duplicate shows a warning
            // and leaves the list and grid unchanged, discarding the computed temporary Id.
            if (!this.IsCountryAlreadyAdded(countryToCurrency.CountryId)) {
                CountryToCurrencyList.Add(countryToCurrency);
                DisplayCountries();
            } else {
                NotifyHelper.SetMessage("Selected country already added.", "warning");
            }
        }

        /// <summary>
        /// Returns true when any staged row already uses this CountryId.
        /// </summary>
        private bool IsCountryAlreadyAdded(int countryId)
        {
            CountryToCurrency countryToCurrency = this.CountryToCurrencyList.FirstOrDefault<CountryToCurrency>(c => c.CountryId == countryId);
            bool isAdded = false;

            if (countryToCurrency != null) {
                isAdded = true;
            }
            return isAdded;
        }
    }
}
