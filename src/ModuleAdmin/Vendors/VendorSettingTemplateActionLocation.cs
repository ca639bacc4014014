/*
 * Dialog for assigning locations to each display lead action of the site for one vendor settings
 * template, whose id comes from the cid query string. The template information is taken from
 * VendorInfoModel's modified template list by that id, so the dialog works on the model's
 * in-memory entries. OnLoad binds the site's display actions. Each row shows either the action's
 * current locations or a no-locations panel, and both link to the location popup with the content
 * type, template id and action id. OnSave stamps every action-location entry of the template with
 * country flags derived from its locations and with the template's content type and id, then
 * reports success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

using StructureMap;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorSettingTemplateActionLocation : DialogBase
    {
        #region Properties
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value></value>
        public override string Title
        {
            get { return "Add/Edit Vendor Settings Template Action Locations"; }
        }

        /// <summary>
        /// Gets the Content Id.
        /// </summary>
        /// <value></value>
        public int ContentId
        {
            // A missing or empty cid gives 0.
            get
            {
                int cid = 0;
                if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    cid = int.Parse(Request.QueryString["cid"]);
                }
                return cid;
            }
        }

        /// <summary>
        /// Flag indicating whether the parent window should be refreshed when the dialog is closed.
        /// </summary>
        /// <value>True</value>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        public VendorSettingsTemplateInformation VendorSettingsTemplateInfo
        {
            get
            {
                // The list is searched again on every access; the result is null when no template
                // matches ContentId, and callers check for that.
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(vsti => vsti.VendorSettingsTemplate.Id == ContentId);
            }
        }
        #endregion

        #region SearchEngineAdminCampaignEdit

        /// <summary>
        /// Loads this instance.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The grid is bound on every load, postbacks included, so each row's location state is
            // rebuilt from the model each time.
            leadActionsGrid.DataSource = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.Display);
            leadActionsGrid.DataBind();
        }

        /// <summary>
        /// Save
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();
            // When no template matches ContentId nothing is updated, but the success event is
            // still raised below.
            if (this.VendorSettingsTemplateInfo != null)
            {
                // ToList takes a snapshot before iterating. For each entry, a geo location is
                // computed from its locations and its four country flags are copied onto the
                // entry, then the content type and id tie the entry to this template.
                this.VendorSettingsTemplateInfo.VendorSettingsTemplateActionLocationInformation.ToList().ForEach((lali) =>
                {
                    GeoLocation geoLoc = _locationService.GetGeoLocation(lali.ContentLocations);
                    lali.ContentLeadActionLocation.Flag1 = geoLoc.CountryFlag1;
                    lali.ContentLeadActionLocation.Flag2 = geoLoc.CountryFlag2;
                    lali.ContentLeadActionLocation.Flag3 = geoLoc.CountryFlag3;
                    lali.ContentLeadActionLocation.Flag4 = geoLoc.CountryFlag4;

                    lali.ContentLeadActionLocation.ContentType = ContentType.VendorSettingsTemplate;
                    lali.ContentLeadActionLocation.ContentId = this.ContentId;
                });
            }

            OnDialogEvent(this, DialogEventResult.Success, "Vendor Settings Template Action Locations Saved.");
        }

        /// <summary>
        /// Fired when data-bound values for a row are placed within the gridview.
        /// </summary>
        protected void leadActionsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are handled, and a row is left as the markup defines it when the
            // action or the template is missing.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.Action action = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Action;

                if (action != null && this.VendorSettingsTemplateInfo != null)
                {
                    Literal locationsStringLiteral = (Literal)e.Row.FindControl("actionTitleLiteral");
                    if (locationsStringLiteral != null)
                    {
                        locationsStringLiteral.Text = action.Title;
                    }

                    // The first entry whose ActionId equals this row's action decides which panel
                    // is shown.
                    ContentLeadActionLocationInformation leadActionLI = this.VendorSettingsTemplateInfo.VendorSettingsTemplateActionLocationInformation.FirstOrDefault(ali => ali.ContentLeadActionLocation.ActionId == action.Id);
                    Dictionary<string, string> popupValues = new Dictionary<string, string>();
                    // Popup query values: the content type as its integer value, the template id
                    // and the action id.
                    popupValues.Add("ctid", ((int)ContentType.VendorSettingsTemplate).ToString(CultureInfo.InvariantCulture));
                    popupValues.Add("cid", this.ContentId.ToString(CultureInfo.InvariantCulture));
                    popupValues.Add("actid", action.Id.ToString());

                    var locationUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentLeadActionLocation, popupValues);

                    // An action with no entry, or with an entry whose location list is empty,
                    // shows the no-locations panel with an add link. Otherwise the locations panel
                    // shows the locations as a string with an edit link. Both links open the same
                    // popup URL.
                    if (leadActionLI == null || !leadActionLI.ContentLocations.Any())
                    {
                        System.Web.UI.Control noLocationsControl = e.Row.FindControl("noLocations");
                        noLocationsControl.Visible = true;

                        HyperLink addLocationsLink = (e.Row.FindControl("addLocationsLink") as HyperLink);

                        addLocationsLink.NavigateUrl = locationUrl;
                    }
                    else
                    {
                        System.Web.UI.Control locationsControl = e.Row.FindControl("locations");
                        locationsControl.Visible = true;

                        Label locationsStringLabel = (e.Row.FindControl("locationsString") as Label);
                        locationsStringLabel.Text = this._locationService.GetLocationsString(leadActionLI.ContentLocations);

                        HyperLink modifyLocationsLink = (e.Row.FindControl("editLink") as HyperLink);
                        modifyLocationsLink.NavigateUrl = locationUrl;
                    }
                }
            }
        }
        #endregion
    }
}
