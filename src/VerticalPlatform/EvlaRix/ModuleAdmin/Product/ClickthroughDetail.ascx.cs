/*
 * Shows each content action and its clickthrough URLs in a grid bound to the list held by
 * ProductTabInformationModel, and lets the user remove a URL from that list. OnLoad binds the grid
 * on every request. RowDataBound fills in each row's title and builds, per URL, its location
 * names, an edit popup link and a remove button. RowCommand reads the row index and ActionUrl id
 * back from the remove button, removes the matching entry from the model's list in place, and
 * rebinds. The popup links pass the same row index, plus the URL id for edits, so the popup can
 * address the same list entry.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ClickthroughDetail : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        /// <summary>
        /// Reads through to the model on every access, so a rebind after RowCommand shows the list
        /// as it now stands.
        /// </summary>
        private ContentActionUrlInformationCollection ContentActionUrlInformationList
        {
            get { return ProductTabInformationModel.ContentActionUrlInformationList; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding on postbacks too recreates the dynamic remove buttons before control events
            // are raised, which lets their clicks reach gvClickthrough_RowCommand.
            DisplayActionUrls();
        }

        private void DisplayActionUrls()
        {
            gvClickthrough.DataSource = ContentActionUrlInformationList;
            gvClickthrough.DataBind();
        }

        /// <summary>
        /// Adds one div per ActionUrlInformation to the row's placeholder: the bold location list,
        /// the encoded URL, an edit link and a remove button.
        /// </summary>
        private void RenderActionUrlColumn(ContentActionUrlInformation contentActionUrlInformation, GridViewRowEventArgs e)
        {
            var lnkAddLocation = e.Row.FindControl("lnkAddLocation") as HyperLink;
            if (lnkAddLocation != null)
            {
                var queryStrings = new System.Collections.Generic.Dictionary<string, string>();
                // The grid row index is used as the position in ContentActionUrlInformationList,
                // which is also how RowCommand finds the entry.
                queryStrings.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                lnkAddLocation.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ClickthroughUrlLocation,
                                                                              queryStrings);
            }

            var phUrlLocations = e.Row.FindControl("phUrlLocations") as PlaceHolder;

            var index = 0;
            foreach (ActionUrlInformation actionUrlInformation in contentActionUrlInformation.ActionUrlInformationList)
            {
                phUrlLocations.Controls.Add(new LiteralControl("<div><strong>"));
                phUrlLocations.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(GetLocationsString(actionUrlInformation.UpdatedLocations))));
                phUrlLocations.Controls.Add(new LiteralControl("</strong> "));
                phUrlLocations.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(actionUrlInformation.ActionUrl.Url)));

                var lnkEdit = new HyperLink();
                // The counter keeps IDs unique within the row (lnkEdit0, lnkEdit1, …), so each
                // remove button's postback maps back to its own control.
                lnkEdit.ID = "lnkEdit" + index;
                lnkEdit.CssClass = "aDialog grid_icon_link no_float edit_content";
                lnkEdit.Text = "Edit";
                lnkEdit.ToolTip = "Edit";

                var queryStrings = new System.Collections.Generic.Dictionary<string, string>();
                queryStrings.Add("index", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                queryStrings.Add("auid", actionUrlInformation.ActionUrl.Id.ToString(CultureInfo.InvariantCulture));
                lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ClickthroughUrlLocation,
                                                                       queryStrings);
                phUrlLocations.Controls.Add(lnkEdit);

                var lbtnRemoveActionUrl = new LinkButton();
                lbtnRemoveActionUrl.ID = "lbtnRemoveActionUrl" + index;
                lbtnRemoveActionUrl.CssClass = "grid_icon_link no_float delete_content";
                lbtnRemoveActionUrl.Text = "Remove";
                lbtnRemoveActionUrl.ToolTip = "Remove";
                lbtnRemoveActionUrl.CommandName = "RemoveActionUrl";
                // The argument takes the form "rowIndex_actionUrlId". For example, "2_57" means
                // row 2 and action URL id 57, and RowCommand splits it on the underscore.
                lbtnRemoveActionUrl.CommandArgument = e.Row.RowIndex + "_" + actionUrlInformation.ActionUrl.Id;
                lbtnRemoveActionUrl.OnClientClick = "return confirm('Are you sure to delete the location?');";
                phUrlLocations.Controls.Add(lbtnRemoveActionUrl);

                phUrlLocations.Controls.Add(new LiteralControl("</div>"));

                index++;
            }
        }

        /// <summary>
        /// Looks up each location through LocationService and joins the names with ", " inside
        /// parentheses. Types other than Country and Region, and ids with no match, are skipped.
        /// For example, a country and a region give "(Canada, Ontario)", and an empty collection
        /// gives "()".
        /// </summary>
        private string GetLocationsString(ContentLocationCollection contentLocations)
        {
            var locationList = new System.Text.StringBuilder();

            var locationService = ServiceFactory.CreateService<LocationService>();
            foreach (var contentLocation in contentLocations)
            {
                switch (contentLocation.LocationType)
                {
                    case LocationType.Country:
                        var country = locationService.GetCountry(contentLocation.LocationId);
                        if (country != null)
                        {
                            locationList.Append(country.Name + ", ");
                        }
                        break;
                    case LocationType.Region:
                        var region = locationService.GetRegion(contentLocation.LocationId);
                        if (region != null)
                        {
                            locationList.Append(region.Name + ", ");
                        }
                        break;
                }
            }

            // Removes the trailing ", " that the loop leaves after the last name.
            if (locationList.Length > 2)
            {
                locationList.Remove(locationList.Length - 2, 2);
            }

            return string.Format(CultureInfo.InvariantCulture, "({0})", locationList.ToString());
        }

        protected void gvClickthrough_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no ContentActionUrlInformation, so the type check skips
            // them.
            var rowDataSource = e.Row.DataItem as ContentActionUrlInformation;
            if (rowDataSource != null)
            {
                var ltlActionTitle = (Literal)e.Row.FindControl("ltlActionTitle");
                if (ltlActionTitle != null)
                {
                    ltlActionTitle.Text = HttpUtility.HtmlEncode(rowDataSource.Action.Title);
                }

                RenderActionUrlColumn(rowDataSource, e);
            }
        }

        protected void gvClickthrough_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "RemoveActionUrl")
            {
                // For "2_57", arguments[0] is "2" (the row) and arguments[1] is "57" (the
                // ActionUrl id).
                var arguments = e.CommandArgument.ToString().Split('_');
                int rowIndex = int.Parse(arguments[0], CultureInfo.InvariantCulture);
                int actionUrlId = int.Parse(arguments[1], CultureInfo.InvariantCulture);

                var contentActionUrlInformation = ProductTabInformationModel.ContentActionUrlInformationList[rowIndex];
                // If no entry has this id, for example because it was already removed by an
                // earlier postback, the result is null and nothing is removed.
                var actionUrlInformation = contentActionUrlInformation.ActionUrlInformationList.FirstOrDefault(a => a.ActionUrl.Id == actionUrlId);
                if (actionUrlInformation != null)
                {
                    contentActionUrlInformation.ActionUrlInformationList.Remove(actionUrlInformation);
                }

                // Rebinding redraws the grid without the removed URL and recreates the dynamic
                // controls for the remaining entries.
                DisplayActionUrls();
            }
        }
    }
}
