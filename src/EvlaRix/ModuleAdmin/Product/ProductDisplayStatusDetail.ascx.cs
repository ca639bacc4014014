/*
 * Shows an admin control listing a product's display statuses in a grid, together with a note
 * giving the product's default rank and default search rank. OnInit fills the note from
 * ProductTabInformationModel.Product. OnLoad binds the grid from ProductTabInformationModel's
 * display status list and points the add link at the add/edit popup. As each row binds, it gets an
 * edit link to that popup for its own id, a remove button carrying its row index, and its rank
 * text. The remove command drops the item at that index from the same list and then rebinds the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Globalization;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductDisplayStatusDetail : ControlBase
    {
        #region Private Properties

        /// <summary>
        /// Reads ProductTabInformationModel's list on every access, so binding, lookups and
        /// removals all act on that one list.
        /// </summary>
        private ProductDisplayStatusCollection ProductDisplayStatusList
        { 
            get 
            {
                return ProductTabInformationModel.ProductDisplayStatusList;
            }
        }

        #endregion
        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string descp = "Product rank and search rank change to it's default values when it doesn't \r\n" +
                "fall in to any date range. Default values can be set in Product Detail tab. Current Values are,";

            ltlDescription.Text = descp;

            // DefaultRank is cast to Rank and turned into a display name for the current site.
            string defaultRank = VerticalPlatform.Core.Helpers.EnumHelper.GetRankDisplayName((Rank)ProductTabInformationModel.Product.DefaultRank, AdminContext.Current.Site.Id);
            string text = "Default Product Rank: " + defaultRank;
            ltlDefaultRank.Text = text;
            
            // A zero default is written out as "0", and any other value is formatted with the
            // invariant culture, so 7 gives "Default Search Rank: 7".
            if(ProductTabInformationModel.Product.DefaultSearchRank == 0)
            {
                ltlDefaultSearchRank.Text = "Default Search Rank: 0";
            }
            else
            {
                string text1 = "Default Search Rank: " + ProductTabInformationModel.Product.DefaultSearchRank.ToString(CultureInfo.InvariantCulture);
                ltlDefaultSearchRank.Text = text1;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            PopulateProductDisplayStatusList();

            // Passing no id leaves out the pdsid parameter, so this link opens the popup to add a
            // new status.
            SetAddEditProductDisplayStatusPopupUrl(lnkAddDisplayStatus, null);
        }

        #endregion
        #region Private Methods

         
        private void PopulateProductDisplayStatusList()
        {
            gvProductDisplayStatus.DataSource = ProductDisplayStatusList as ProductDisplayStatusCollection;
            gvProductDisplayStatus.DataBind();
        }

        #endregion

        protected void gvProductDisplayStatus_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "Remove")
            {
                // The argument is the row index stored on the button in RowDataBound, and it is
                // used directly as a position in the list.
                int index = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

                ProductDisplayStatus productDisplayStatus = ProductDisplayStatusList[index];
                ProductDisplayStatusList.Remove(productDisplayStatus);

                // Rebinding after removal renumbers the rows to match the shorter list. Removing
                // row 1 of three moves the old row 2 to index 1, so later remove commands still
                // point at the right item.
                PopulateProductDisplayStatusList();
            }
        }

        protected void gvProductDisplayStatus_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ProductDisplayStatus item = e.Row.DataItem as ProductDisplayStatus;
            // Header and footer rows have no ProductDisplayStatus as their DataItem, so only data
            // rows reach this block.
            if (item != null)
            {
                //Edit link for product display status
                HyperLink lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                if (lnkEdit != null)
                {
                    SetAddEditProductDisplayStatusPopupUrl(lnkEdit, item.Id);
                }

                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
                Literal ltlNewRank = e.Row.FindControl("ltlNewRank") as Literal;
                if (ltlNewRank != null)
                {
                    // A status with no NewRank shows a blank cell instead of a rank name.
                    if (item.NewRank.HasValue)
                    {
                        ltlNewRank.Text = VerticalPlatform.Core.Helpers.EnumHelper.GetRankDisplayName(item.NewRank.Value, AdminContext.Current.Site.Id);
                    }
                    else
                    {
                        ltlNewRank.Text = string.Empty;
                    }
                }
                Literal ltlNewSearchRank = e.Row.FindControl("ltlNewSearchRank") as Literal;
                if (ltlNewSearchRank != null)
                {
                    // A SearchRank of zero or less shows a blank cell, whereas the default search
                    // rank above shows a zero as "0".
                    if (item.SearchRank > 0)
                    {
                        ltlNewSearchRank.Text = item.SearchRank.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        ltlNewSearchRank.Text = string.Empty;
                    }
                }
            }
        }

        private void SetAddEditProductDisplayStatusPopupUrl(HyperLink lnkDisplayStatus, int? productDisplayStatusId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // An id of 42 adds pdsid=42. A null id adds no parameters.
            if (productDisplayStatusId != null)
            {
                parameters.Add("pdsid", productDisplayStatusId.Value.ToString(CultureInfo.InvariantCulture));
            }

            // The link's URL is built for the AddEditProductDisplayStatus popup from the
            // parameters gathered above.
            lnkDisplayStatus.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditProductDisplayStatus, parameters);
        }
    }
}
