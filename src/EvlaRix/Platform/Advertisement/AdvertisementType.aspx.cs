/*
 * Shows the current site's advertisement types in a grid in which each row links to the type popup
 * for editing, with a separate link to add a new type. OnLoad rebinds the grid on every request,
 * postbacks included, so each postback shows the service's current list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementType : PageBase
    {
        #region Private members
        private AdvertisementService _adService = ServiceFactory.CreateService<AdvertisementService>();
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
            Title = "Advertisement Type";

            BindAdTypeDataToGrid();

            if (!IsPostBack)
            {
                // The add link passes no parameters, so the popup opens with no adtid and treats
                // the type as new.
                lnkAddAdType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdvertisementTypePopup, null);
            }
        }

        private void BindAdTypeDataToGrid()
        {
            AdvertisementTypeCollection advertisementTypeList = _adService.GetAdvertisementTypeList(AdminContext.Current.Site.Id);
            gvAdType.DataSource = advertisementTypeList;
            gvAdType.DataBind();
        }

        protected void gvAdType_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var rowData = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.AdvertisementType;

            // Only rows whose template holds the edit link get a URL, and that URL carries the
            // row's type id as adtid.
            var editLink = e.Row.FindControl("lnkEditAdType") as HyperLink;
            if (editLink != null)
            {
                var navDictionary = new Dictionary<string, string> { { "adtid", rowData.Id.ToString(CultureInfo.InvariantCulture) } };
                editLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdvertisementTypePopup, navDictionary);
            }
        }
    }
}
