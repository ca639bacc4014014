/*
 * Edits a module instance's advertisement type setting through a dropdown. OnInit fills the
 * dropdown with the current site's advertisement types. It then pre-selects the stored value and
 * copies the stored setting's Id into a hidden field. OnSave hands that Id, the setting name and
 * the chosen type Id to the base class's collection before the base save runs.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class AdvertisementSettings : DialogSettingBase
    {
        private AdvertisementService _advertisementService = ServiceFactory.CreateService<AdvertisementService>();

        protected Literal ltlAdvertisementType;
        protected DropDownList ddlAdvertisementType;
        protected HiddenField hdnAdvertisementType;

        #region Page Methods

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            // The list is bound on every request, postback included, so the dropdown always shows
            // this site's types. It must be bound before the stored value is applied below.
            AdvertisementTypeCollection advertisementTypes = _advertisementService.GetAdvertisementTypeList(AdminContext.Current.Site.Id);
            ddlAdvertisementType.DataTextField = "AdvertisementTypeName";
            ddlAdvertisementType.DataValueField = "Id";
            ddlAdvertisementType.DataSource = advertisementTypes;
            ddlAdvertisementType.DataBind();

            // Settings can be null, for example when nothing has been stored for this instance
            // yet. In that case the dropdown keeps its default first item and the hidden Id stays
            // empty.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    if (setting.Name == "AdvertisementType")
                    {
                        ddlAdvertisementType.SelectedValue = setting.Value;
                        // The Id is kept in a hidden field so that OnSave, on a later postback,
                        // can pass the existing setting's identity along with the new value.
                        hdnAdvertisementType.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        #endregion

        #region Methods

        public override string Title
        {
            get { return "Advertisement"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnAdvertisementType.Value, "AdvertisementType", ddlAdvertisementType.SelectedValue);

            base.OnSave();
        }

        #endregion
    }
}
