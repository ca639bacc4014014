/*
 * Code-behind for a dialog that adds or edits an advertisement slot. On first load it binds the
 * vendor list and, when a slot id is known, fills the form from the stored slot. Validate checks
 * the text fields and reports every problem in one error event. OnSave first saves the entered
 * address as an external Url record, then saves the slot with that Url id. After a save, the slot
 * and Url ids are written into hidden fields, so later postbacks in the same dialog update those
 * records instead of creating new ones.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementSlotPopup : DialogBase
    {
        /// <summary>
        /// One pattern is used both to format dates for display and to parse them on save and
        /// validation, so a date shown by LoadAdvertisementSlot parses back unchanged.
        /// </summary>
        private readonly string dateFormat = "MM/dd/yyyy";
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private UrlService _urlService = ServiceFactory.CreateService<UrlService>();
        private AdvertisementService _adService = ServiceFactory.CreateService<AdvertisementService>();
        private string _title;

        #region Private Properties

        /// <summary>
        /// Read only from the "adtid" query value; it is 0 when the value is absent, and
        /// Int32.Parse throws if the value is not an integer.
        /// </summary>
        private int AdvertisementTypeId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["adtid"]))
                {
                    return Int32.Parse(Request.QueryString["adtid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
        }

        /// <summary>
        /// Advertisement slot Id
        /// </summary>
        private int AdvertisementSlotId
        {
            // The hidden field is checked before the "adsid" query value. After a new slot is
            // saved, its id comes from the hidden field even though the query string still has no
            // id.
            get
            {
                if (!String.IsNullOrEmpty(hdnAdSlotId.Value))
                {
                    return Int32.Parse(hdnAdSlotId.Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty(Request.QueryString["adsid"]))
                {
                    return Int32.Parse(Request.QueryString["adsid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                hdnAdSlotId.Value = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Same lookup order as AdvertisementSlotId: the hidden field first, then the "aduid" query
        /// value, and 0 when neither is set. GetAdvertisementUrlId passes this value as the Url
        /// record id.
        /// </summary>
        private int AdvertisementUrlId
        {
            get
            {
                if (!String.IsNullOrEmpty(hdnUrlId.Value))
                {
                    return Int32.Parse(hdnUrlId.Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty(Request.QueryString["aduid"]))
                {
                    return Int32.Parse(Request.QueryString["aduid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                hdnUrlId.Value = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Page events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The title is worked out again on every request, so a dialog that has just saved a
            // new slot shows the edit title on its next postback.
            if (AdvertisementSlotId > 0)
            {
                _title = "Edit advertisement Slot";
            }
            else
            {
                // Saving new ad slot.
                _title = "Add advertisement slot";
            }
            // Vendors must be bound before LoadAdvertisementSlot, because that method selects the
            // slot's vendor by finding it among these items.
            if (!IsPostBack)
            {
                //Vendor drop down list
                ddlVendor.DataSource = _productService.GetVendorsBySiteId(AdminContext.Current.Site.Id, String.Empty);
                ddlVendor.DataTextField = "Name";
                ddlVendor.DataValueField = "Id";
                ddlVendor.DataBind();

                if (AdvertisementSlotId > 0)
                {
                    LoadAdvertisementSlot();
                }
            }
            // Added on every request. Clicking the clear image empties the end date box in the
            // browser without a postback.
            imgClearEndDate.Attributes.Add("onclick", "$get('" + txtEndDate.ClientID + "').value = ''");
        }

        /// <summary>
        /// Private method to Load details of edited advertisement slot
        /// </summary>
        private void LoadAdvertisementSlot()
        {
            // Also called after a successful save, so the form shows the values as they were
            // stored.
            VerticalPlatform.Core.Data.Entities.AdvertisementSlot addSlot = _adService.GetAdvertisementSlot(AdvertisementSlotId);

            txtDescription.Text = addSlot.Description;
            txtStartDate.Text = addSlot.StartDate.ToString(dateFormat, CultureInfo.CurrentCulture);
            chkEnable.Checked = addSlot.Enabled;

            if (!addSlot.EndDate.HasValue)
            {
                txtEndDate.Text = String.Empty;
            }
            else
            {
                txtEndDate.Text = addSlot.EndDate.Value.ToString(dateFormat, CultureInfo.CurrentCulture);
            }

            if (!addSlot.ImpressionTarget.HasValue)
            {
                txtImpressionTarget.Text = String.Empty;
            }
            else
            {
                txtImpressionTarget.Text = addSlot.ImpressionTarget.ToString();
            }

            //set value in drop down list
            ListItem vendorItem = ddlVendor.Items.FindByValue(addSlot.VendorId.ToString(CultureInfo.InvariantCulture));
            // If the stored vendor is not in the bound list, the current selection is left as it
            // is.
            if (vendorItem != null)
            {
                ddlVendor.ClearSelection();
                vendorItem.Selected = true;
            }
            txtUrl.Text = _urlService.GetUrlByUrlId(addSlot.UrlId).UrlText;
        }

        #endregion Page events

        public override void OnSave()
        {
            var advertisementSlot = new VerticalPlatform.Core.Data.Entities.AdvertisementSlot();

            try
            {
                // Blank or whitespace-only text fails here. The ArgumentException thrown below is
                // caught at the end of this method and reported as a missing description or url.
                if (String.IsNullOrEmpty(txtDescription.Text.Trim()) || String.IsNullOrEmpty(txtUrl.Text.Trim()))
                {
                    throw new ArgumentException("Description Cannot be Null or Empty");
                }
                advertisementSlot.Id = AdvertisementSlotId;
                advertisementSlot.AdvertisementTypeId = AdvertisementTypeId;
                advertisementSlot.VendorId = Convert.ToInt32(ddlVendor.SelectedValue.ToString(), CultureInfo.InvariantCulture);
                // The Url record is saved before the slot, so the slot gets the id of the address
                // just entered or updated.
                advertisementSlot.UrlId = GetAdvertisementUrlId();
                advertisementSlot.Description = txtDescription.Text;
                // The date is read from the raw posted form value under the control's UniqueID,
                // parsed with the same pattern used for display.
                advertisementSlot.StartDate = DateTime.ParseExact(Request[txtStartDate.UniqueID], dateFormat, null);
                advertisementSlot.Enabled = chkEnable.Checked;

                // EndDate is set only when an end date was posted. With an empty box the new
                // entity keeps its default end date.
                if (!String.IsNullOrEmpty(Request[txtEndDate.UniqueID]))
                {
                    advertisementSlot.EndDate = DateTime.ParseExact(Request[txtEndDate.UniqueID], dateFormat, null);
                }

                if (!String.IsNullOrEmpty(txtImpressionTarget.Text))
                {
                    advertisementSlot.ImpressionTarget = Convert.ToInt32(txtImpressionTarget.Text,
                                                                         CultureInfo.InvariantCulture);
                }

                this._adService.SaveAdvertisementSlot(advertisementSlot);
                // Stores the ids read back from the saved entity in the hidden fields, so the next
                // save updates the same slot and Url.
                AdvertisementSlotId = advertisementSlot.Id;
                AdvertisementUrlId = advertisementSlot.UrlId;
                LoadAdvertisementSlot();
                OnDialogEvent(this, DialogEventResult.SaveClick, "Advertisement slot saved. ", true);
            }
            catch (VerticalPlatform.Core.Data.DataException)
            {
                OnDialogEvent(this, DialogEventResult.Error, "Advertisement slot save failed. ");
            }
            catch (ArgumentException)
            {
                OnDialogEvent(this, DialogEventResult.Error, "Description or Url was not entered.");
            }
        }

        private int GetAdvertisementUrlId()
        {
            // The Url is named after the selected vendor's display text. When AdvertisementUrlId
            // is 0, this describes a new record.
            var addUrl = new Url
                             {
                                 Id = AdvertisementUrlId,
                                 UrlTypeId = UrlType.External,
                                 UrlName = ddlVendor.SelectedItem.Text,
                                 UrlText = txtUrl.Text
                             };

            _urlService.SaveUrl(addUrl);

            // The id is read from the same object after SaveUrl, so whatever id the service sets
            // on it is the id the slot stores.
            return addUrl.Id;
        }

        public override string Title
        {
            get { return _title; }
        }

        public override bool Validate()
        {
            var str = new StringBuilder();
            var regexUrl = new Regex(@"^https?://[A-Za-z0-9.-]{3,}.[A-Za-z]{3}");

            //Perform Null and Empty Validation.
            if (String.IsNullOrEmpty(txtDescription.Text))
            {
                str.Append("Please enter description. ");
            }
            if (String.IsNullOrEmpty(txtUrl.Text))
            {
                str.Append("Please enter url. ");
            }
            else
            {
                //Validate Url
                if (!regexUrl.IsMatch(txtUrl.Text))
                {
                    str.Append("Please enter a valid url. ");
                }
            }
            // This value is only used when TryParseExact below succeeds and replaces it.
            var sDate = DateTime.Now;
            bool isSDateValid = false;

            // Handling start date.
            if (String.IsNullOrEmpty(txtStartDate.Text))
            {
                str.Append("Please enter start date. ");
            }
            else
            {
                isSDateValid = DateTime.TryParseExact(txtStartDate.Text, dateFormat, null, DateTimeStyles.None, out sDate);
                if (!isSDateValid)
                {
                    str.Append("Please provide a valid start date. ");
                }
            }

            var eDate = DateTime.Now;
            bool isEDateValid = false;

            // End date and impression target are checked only when the start date parsed, because
            // the end date is compared with it.
            if (isSDateValid)
            {
                // Handling End date and Impression target.
                // Do validation only if above if condition is true.
                if (String.IsNullOrEmpty(txtEndDate.Text) &&
                    String.IsNullOrEmpty(txtImpressionTarget.Text))
                {
                    // Exactly one of end date or impression target must be given. Both empty and
                    // both filled produce the same message.
                    str.Append("Please enter end date or impression target. ");
                }
                else if (!String.IsNullOrEmpty(txtEndDate.Text) &&
                         !String.IsNullOrEmpty(txtImpressionTarget.Text))
                {
                    str.Append("Please enter end date or impression target. ");
                }
                else
                {
                    if (!String.IsNullOrEmpty(txtEndDate.Text))
                    {
                        isEDateValid = DateTime.TryParseExact(txtEndDate.Text, dateFormat, null, DateTimeStyles.None,

                                                              out eDate);
                        if (!isEDateValid)
                        {
                            str.Append("Please provide a valid end date. ");
                        }
                        else
                        {
                            // Only a start date later than the end date is rejected, so a slot may
                            // start and end on the same day.
                            if (sDate > eDate)
                            {
                                str.Append("End date must be grater then start date. ");
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(txtImpressionTarget.Text))
                    {
                        int impTarget = 0;
                        // Non-numeric text and values below 1 get the same message. For example,
                        // "0" parses but is rejected.
                        if (int.TryParse(txtImpressionTarget.Text, out impTarget))
                        {
                            if (impTarget < 1)
                            {
                                str.Append("Please provide a valid impression target. ");
                            }
                        }
                        else
                        {
                            str.Append("Please provide a valid impression target. ");
                        }
                    }
                }
            }
            // All messages are joined into a single error event, so the user sees every problem at
            // once.
            if (str.Length > 0)
            {
                OnDialogEvent(this, DialogEventResult.Error, str.ToString());
                return false;
            }
            return true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Registered under the key "UiJs", so the page emits the script include only once.
            Page.ClientScript.RegisterClientScriptInclude("UiJs", ResolveUrl("~/Js/JQuery/jquery-ui-1.8.13.custom.min.js"));
        }
    }
}
