/*
 * Lists the advertisement slots of the current site's advertisement types and lets an admin open a
 * popup to add or edit a slot, or delete one. On first load OnLoad fills the type dropdown. On
 * every load it builds the add link from the selected type and rebinds the grid through
 * DisplayAddSlotList, which the type-change and delete handlers also call. gvAdSlot_RowDataBound
 * fills each row with its vendor, URL and dates, and wires a confirm script that writes the slot
 * and URL ids into hidden fields. gvAdSlot_RowCommand reads those fields back on postback and
 * deletes both records in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Transactions;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementSlot : PageBase
    {
        #region Private members
        /// <summary>
        /// Custom pattern in which the '/' is replaced by the current culture's date separator,
        /// since both date labels format with CurrentCulture.
        /// </summary>
        private readonly string dateFormat = "MM/dd/yyyy";
        private AdvertisementService _adService = ServiceFactory.CreateService<AdvertisementService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private UrlService _urlService = ServiceFactory.CreateService<UrlService>();
        #endregion

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.PlatformAdmin; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Title = "Add Advertisement";
            // Fetched on every request, though only the first load uses it, either to bind the
            // dropdown or to decide whether to hide the add controls.
            AdvertisementTypeCollection adTypeCollection = _adService.GetAdvertisementTypeList(AdminContext.Current.Site.Id);

            // On postback the dropdown keeps its items and selection from view state, so it is not
            // rebound here.
            if (this.IsPostBack)
            {
            }
            else if (adTypeCollection.Count > 0)
            {
                ddlAdvertisementType.DataSource = adTypeCollection;
                ddlAdvertisementType.DataTextField = "AdvertisementTypeName";
                ddlAdvertisementType.DataValueField = "Id";
                ddlAdvertisementType.DataBind();
            }
            else
            {
                // With no types the dropdown stays empty, so the link below gets an empty adtid
                // and DisplayAddSlotList binds an empty grid.
                NotifyHelper.SetMessage("Need to add advertisement types before adding advertisement slots.",
                                                 "error");
                lnkAddNew.Visible = false;
                lblAdvertisementType.Visible = false;
                ddlAdvertisementType.Visible = false;
            }

            // Built after the dropdown is bound, so on first load SelectedValue is the first type
            // in the list.
            var navDictionary = new Dictionary<string, string> { { "adtid", ddlAdvertisementType.SelectedValue } };
            lnkAddNew.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdvertisementSlotPopup, navDictionary);

            DisplayAddSlotList();
        }

        protected void gvAdSlot_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //Advertisement Slot
            var rowData = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.AdvertisementSlot;
            if (rowData != null)
            {
                //Vendor Label
                var lblVendor = e.Row.FindControl("lblVendor") as Label;
                lblVendor.Text = _productService.GetVendor(rowData.VendorId).Name;

                //Url
                var lblUrl = e.Row.FindControl("lblUrl") as Label;

                Url adUrl = _urlService.GetUrlByUrlId(rowData.UrlId);
                // Texts over 22 characters are cut to their first 18 plus an ellipsis, so a
                // 30-character URL shows as 21 characters, while the tooltip keeps the full text.
                if (adUrl.UrlText.Length > 22)
                {
                    lblUrl.Text = adUrl.UrlText.Substring(0, 18) + "...";
                }
                else
                {
                    lblUrl.Text = adUrl.UrlText;
                }
                lblUrl.ToolTip = adUrl.UrlText;

                //Start date
                var lblStartDate = e.Row.FindControl("lblStartDate") as Label;
                lblStartDate.Text = rowData.StartDate.ToString(dateFormat, CultureInfo.CurrentCulture);

                //End date
                var lblEndDate = e.Row.FindControl("lblEndDate") as Label;
                // A slot with no end date shows a blank end date.
                if (!rowData.EndDate.HasValue)
                {
                    lblEndDate.Text = String.Empty;
                }
                else
                {
                    lblEndDate.Text = rowData.EndDate.Value.ToString(dateFormat, CultureInfo.CurrentCulture);
                }

                //Navigation
                var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    // The edit link carries the slot id, its type id and its URL id to the popup.
                    var navDictionary = new Dictionary<string, string>
                                            {
                                                {"adsid", rowData.Id.ToString(CultureInfo.InvariantCulture)},
                                                {"adtid", rowData.AdvertisementTypeId.ToString(CultureInfo.InvariantCulture)},
                                                {"aduid", rowData.UrlId.ToString(CultureInfo.InvariantCulture)}
                                            };
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdvertisementSlotPopup, navDictionary);
                }

                var deleteButton = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (deleteButton != null)
                {
                    // On confirm, the row's slot and URL ids go into hidden fields that
                    // gvAdSlot_RowCommand parses on the postback; on cancel, returning false stops
                    // the postback.
                    string script = "if(confirm('Are you sure to delete ad slot?'))" +
                                    "{" +
                                    "$get('" + hdnAdSlotId.ClientID + "').value = '" + rowData.Id + "';" +
                                    "$get('" + hdnUrlId.ClientID + "').value = '" + adUrl.Id + "';" +
                                    "}" +
                                    "else{return false;}";

                    deleteButton.Attributes.Add("onclick", script);
                }
            }
        }

        protected void ddlAdvertisementType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayAddSlotList();
        }

        protected void gvAdSlot_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteAdSlot")
            {
                // Both ids come from the hidden fields set by the row's confirm script, not from
                // the command argument.
                int advertisementSlotId = Int32.Parse(hdnAdSlotId.Value, CultureInfo.InvariantCulture);
                int urlId = Int32.Parse(hdnUrlId.Value, CultureInfo.InvariantCulture);

                // Both deletes share one ambient transaction. If either call throws, Complete is
                // skipped and disposing the scope rolls back.
                using (var ts = new TransactionScope())
                {
                    _adService.DeleteAdSlot(advertisementSlotId);
                    _urlService.DeleteUrl(urlId);
                    ts.Complete();
                }

                // Rebinds so the removed slot disappears from the grid.
                DisplayAddSlotList();
            }
        }

        #region Private Methods

        /// <summary>
        /// Binds the grid to the slots of the selected type, or to null when the dropdown has no
        /// items, which gives an empty grid.
        /// </summary>
        private void DisplayAddSlotList()
        {
            AdvertisementSlotCollection addSlotCollection = null;

            if (ddlAdvertisementType.Items.Count > 0)
            {
                addSlotCollection =
                    _adService.GetAdvertisementSlotByAdvertisementType(Convert.ToInt32(ddlAdvertisementType.SelectedValue,
                                                                                      CultureInfo.InvariantCulture));
            }

            gvAdSlot.DataSource = addSlotCollection;
            gvAdSlot.DataBind();
        }

        #endregion
    }
}
