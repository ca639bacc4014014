/*
 * Lists every currency from GetCurrencyCollection and rebinds the grid on every load. The add link
 * opens the CurrencyEditor popup with no parameters. Each row's edit link passes "cuid". Each
 * row's delete button posts the currency Id as its command argument after a browser confirm. A
 * DeleteCurrency command loads the currency, deletes it, reports the result and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Globalization;

namespace EvlaRix.Platform.Currency
{
    public class CurrencyList : PageBase
    {
        private ProductService _prodctService = ServiceFactory.CreateService<ProductService>();

        protected HyperLink lnkAddCurrency;
        protected GridView gvCurrency;
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Currency List";
            DisplayCurrencyList();
            // With null parameters no "cuid" is sent, so CurrencyEditor sees CurrencyId 0 and
            // opens in add mode.
            LinkToCurrencyEditor();
        }

        private void DisplayCurrencyList()
        {
            VerticalPlatform.Core.Data.Collections.CurrencyCollection currencyList = _prodctService.GetCurrencyCollection();

            gvCurrency.DataSource = currencyList;
            gvCurrency.DataBind();
        }

        private void LinkToCurrencyEditor()
        {
            this.lnkAddCurrency.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CurrencyEditor, null);
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.UserManagement; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        protected void gvCurrency_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command name must match the delete button's CommandName in the markup; other
            // commands are ignored.
            if (e.CommandName == "DeleteCurrency") {
                int currencyId;
                if (int.TryParse(e.CommandArgument.ToString(), out currencyId)) {
                    // The currency is loaded first so its description can appear in the success
                    // message. This lookup sits outside the try block.
                    VerticalPlatform.Core.Data.Entities.Currency currency = _prodctService.GetCurrency(currencyId);
                    try {
                        _prodctService.DeleteCurrency(currency);
                        NotifyHelper.SetMessage("Currency '" + currency.Description + "' Deleted.", "ok");
                        // Rebinding here drops the deleted row, even though OnLoad already bound
                        // the grid earlier in this postback.
                        DisplayCurrencyList();
                    } catch (DataException ex) {
                        Log.Error(ex);
                        NotifyHelper.SetMessage("Currency Deletion failed", "error");
                    }

                }
            }
        }

        protected void gvCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.Currency currency = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Currency;

            if (currency != null) {
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null) {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // "cuid" is the query key CurrencyEditor.CurrencyId reads to enter edit mode.
                    parameters.Add("cuid", currency.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CurrencyEditor, parameters);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null) {
                    string js = "return confirm('Are you sure to delete ?');";
                    // The currency Id, written with the invariant culture, is parsed back with
                    // int.TryParse in gvCurrency_RowCommand.
                    lbtnDelete.Attributes.Add("onclick", js);
                    lbtnDelete.CommandArgument = currency.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
