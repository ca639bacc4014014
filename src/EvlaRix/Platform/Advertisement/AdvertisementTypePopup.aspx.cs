/*
 * A dialog for adding or editing one advertisement type. The id comes from a hidden field or from
 * the adtid query value, and a positive id loads that type into the form on first load. OnSave
 * builds an entity from the form and saves it through the advertisement service. After a save the
 * entity's id is kept in the hidden field, so later saves in the same dialog reuse that id.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementTypePopup : DialogBase
    {
        private AdvertisementService _adService = ServiceFactory.CreateService<AdvertisementService>();
        private string _title;

        #region Private Properties

        /// <summary>
        /// Advertisement type Id
        /// </summary>
        private int AdvertisementTypeId
        {
            get
            {
                // The hidden field wins over the query string, so after a save the stored id is
                // used even when the dialog was opened without adtid. With neither value set, the
                // result is 0.
                if (!String.IsNullOrEmpty(hdnAdTypeId.Value))
                {
                    return Int32.Parse(hdnAdTypeId.Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty(Request.QueryString["adtid"]))
                {
                    return Int32.Parse(Request.QueryString["adtid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Zero means no type was named, so the form starts blank.
                if (AdvertisementTypeId > 0)
                {
                    LoadAdvetisementType();
                }
                else
                {
                    // Saving new advertisement type.
                    _title = "Add Advertisement type";
                }
            }
        }

        private void LoadAdvetisementType()
        {
            _title = "Edit Advetisement type";
            VerticalPlatform.Core.Data.Entities.AdvertisementType advType = _adService.GetAdvertisementType(AdvertisementTypeId);
            txtAdTypeName.Text = advType.AdvertisementTypeName;
            txtHeight.Text = advType.Height.ToString(CultureInfo.InvariantCulture);
            txtWidth.Text = advType.Width.ToString(CultureInfo.InvariantCulture);
            chkEnabled.Checked = advType.Enabled;
        }

        public override string Title
        {
            get { return _title; }
        }

        public override void OnSave()
        {
            var advertisementType = new VerticalPlatform.Core.Data.Entities.AdvertisementType();

            try
            {
                advertisementType.SiteId = AdminContext.Current.Site.Id;
                advertisementType.AdvertisementTypeName = txtAdTypeName.Text;
                // Width and height are parsed with the invariant culture, matching how
                // LoadAdvetisementType writes them into the text boxes.
                advertisementType.Width = Int32.Parse(txtWidth.Text, CultureInfo.InvariantCulture);
                advertisementType.Height = Int32.Parse(txtHeight.Text, CultureInfo.InvariantCulture);
                advertisementType.Enabled = chkEnabled.Checked;
                // This is 0 when the dialog was opened for a new type and nothing has been saved
                // yet.
                advertisementType.Id = AdvertisementTypeId;
                _adService.SaveAdvertisementType(advertisementType);
                hdnAdTypeId.Value = advertisementType.Id.ToString(CultureInfo.InvariantCulture);
                // Reloads the form from the stored type, which also switches the title to the edit
                // wording.
                LoadAdvetisementType();
                OnDialogEvent(this, DialogEventResult.SaveClick, "Advertisement type '" + txtAdTypeName.Text + "' saved.", true);
            }
            catch (VerticalPlatform.Core.Data.DataException e)
            {
                // Only the data layer's DataException is logged here and reported to the dialog as
                // a failed save.
                Log.Error(e.Message);
                OnDialogEvent(this, DialogEventResult.Error, "Advertisement type '" + txtAdTypeName.Text + "' save failed.");
            }
        }
    }
}
