/*
 * Shows the product's URL entries from ProductTabInformationModel.UrlInformationList in a grid,
 * binding again on every init, and lets the user delete entries or open a popup to add or edit
 * them. Row binding fills each row's labels, an edit link carrying the url id, and a delete
 * command argument holding the row index. Each row's locations are shown as a comma-separated list
 * of region and country names looked up through LocationService. A delete removes the entry at
 * that index from the shared list and binds again, so the argument must match the list position at
 * bind time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Globalization;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using System.Text;

namespace EvlaRix.ModuleAdmin.Product
{    
    /// <summary>
    /// Manage Product i.e. add promotion type product url to be assigne product.
    /// </summary>
    public partial class ProductUrlList : ControlBase
    {
        #region page life cycle events
        /// <summary>
        /// Binding runs on every request, postbacks included, so the grid's rows exist when
        /// RowCommand is raised for a delete.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {            
            base.OnInit(e);
            SetNavigationUrls();
            DisplayProductUrls();
        }        
        #endregion
        
        #region Private Methods
        private void SetNavigationUrls()
        {
            // Opens the same popup as each row's edit link, but with no query string and so no
            // urlid.
            lnkAddUrl.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ManageProductUrl, null);
        }

        private void DisplayProductUrls()
        {
            gvProductUrl.DataSource = ProductTabInformationModel.UrlInformationList;
            gvProductUrl.DataBind();                        
        }
        #endregion

        #region Grid events

        protected void gvProductUrl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteUrl")
            {
                /* Get index of selected row*/
                int index = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

                // The grid is bound straight to this list, so row index equals list index;
                // deleting row 1 of three removes the second entry and the third moves to index 1
                // on the rebind below.
                ProductTabInformationModel.UrlInformationList.RemoveAt(index);

                /* Refresh product url information collection. */
                DisplayProductUrls();                
            }
        }
        protected void gvProductUrl_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Rows without a ProductUrlInformation data item, such as header and footer, cast to
            // null and are skipped.
            ProductUrlInformation productUrlInfo = e.Row.DataItem as ProductUrlInformation;
            if (productUrlInfo != null)
            {
                PlaceHolder phlocations = e.Row.FindControl("phProductUrlLocation") as PlaceHolder;
                if (phlocations != null)
                {                    
                    string locations = GetLocationsString(productUrlInfo.ModifiedLocations);
                    phlocations.Controls.Add(new LiteralControl(locations));
                }

                // A row whose Url is null still shows its locations but gets no labels, edit link
                // or delete argument.
                if (productUrlInfo.Url != null)
                {
                    Label lblUrlDisplayText = e.Row.FindControl("lblUrlDisplayText") as Label;
                    if (lblUrlDisplayText != null)
                    {
                        lblUrlDisplayText.Text = productUrlInfo.Url.UrlName;
                    }

                    Label lblUrl = e.Row.FindControl("lblUrl") as Label;
                    if (lblUrl != null)
                    {
                        lblUrl.Text = productUrlInfo.Url.UrlText;
                    }

                    HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                    if (lnkEdit != null)
                    {
                        Dictionary<string, string> dictQueryString = new Dictionary<string, string>();
                        dictQueryString.Add("urlid", productUrlInfo.Url.Id.ToString(CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ManageProductUrl, dictQueryString);
                    }

                    LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        // Read back as the list index by gvProductUrl_RowCommand.
                        lbtnDelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);                        
                    }
                }
            }
        }
        
        private string GetLocationsString(ContentLocationCollection contentLocations)
        {
            StringBuilder strLocations = new StringBuilder();
            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            // Only Region and Country locations add text; other location types, and ids for which
            // the service returns null, add nothing.
            foreach (VerticalPlatform.Core.Data.Entities.ContentLocation contentLocation in contentLocations)
            {
                switch (contentLocation.LocationType)
                {
                    case LocationType.Region:
                        VerticalPlatform.Core.Data.Entities.Region region = locationService.GetRegion(contentLocation.LocationId);
                        if (region != null)
                        {
                            strLocations.Append(region.Name + ", ");
                        }
                        break;
                    case LocationType.Country:
                        Country country = locationService.GetCountry(contentLocation.LocationId);
                        if (country != null)
                        {
                            strLocations.Append(country.Name + ", ");
                        }
                        break;                   
                }
            }
            // Every name is followed by ", ", so the last two characters are dropped: "Asia,
            // France, " becomes "Asia, France". With no names the length is 0 and nothing is
            // removed.
            if (strLocations.Length > 2)
            {
                /* Remove extra comma(,) and space. */
                strLocations.Remove(strLocations.Length - 2, 2);
            }
            return strLocations.ToString();
        }
        #endregion
    }
}
