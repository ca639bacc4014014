/*
 * Shows a category's search aspects in a grid, with links to add an aspect, edit it, edit its
 * content and remove it. On every load it sets the add link and binds the grid to
 * CategoryInfoModel.SearchAspects. Each bound row gets its labels filled, and its row index is
 * written into the popup links and the remove command. The remove command deletes that index from
 * the same list and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvlaRix.ModuleAdmin;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchAspectControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {

        #region Event Handling

        protected override void OnLoad(EventArgs e)
        {
            // Runs on first load and on every postback. A remove command arrives after this
            // binding has already happened, which is why the command handler binds again.
            base.OnLoad(e);

            InitializeLinks();
            SetControlData();
        }

        #endregion
                
        #region Helper Methods

        /// <summary>
        /// Initialize page links.
        /// </summary>
        private void InitializeLinks()
        {
            var queryString = new Dictionary<string, string>();
            // -1 means no existing row, so the AddCategorySearchAspect popup opens for a new
            // aspect rather than editing one.
            queryString.Add("colIndx", "-1");
            lnkAddSearchAspect.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchAspect,
                                                                               queryString);
        }

        /// <summary>
        /// Set control data.
        /// </summary>
        private void SetControlData()
        {
            // Binding directly to the list makes each row index equal to the aspect's position in
            // SearchAspects, which the links and the remove command depend on.
            gvSearchAspect.DataSource = CategoryInfoModel.SearchAspects;
            gvSearchAspect.DataBind();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Sets column values for the table after row has been bound to grid view.
        /// </summary>
        protected void gvSearchAspect_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a CategorySearchAspectInformation. Header and footer rows give
            // null here and are skipped.
            var dataSource = e.Row.DataItem as CategorySearchAspectInformation;

            if (dataSource != null)
            {
                
                //Find and set column id
                var searchAspectId = e.Row.FindControl("lblId") as Label;

                if (searchAspectId != null)
                {
                    // The id is only displayed, so it is formatted for the current culture.
                    searchAspectId.Text = dataSource.CategorySearchAspect.Id.ToString(CultureInfo.CurrentCulture);
                }

                //Initialize search aspect name.
                var searchAspectName = e.Row.FindControl("lblName") as Label;
                if (searchAspectName != null)
                {
                    searchAspectName.Text = dataSource.CategorySearchAspect.AspectName;
                }

                //Initialize prefix.
                var prefix = e.Row.FindControl("lblPrefix") as Label;
                if (prefix != null)
                {
                    prefix.Text = dataSource.CategorySearchAspect.PrefixText;
                }

                //Initialize suffix.
                var suffix = e.Row.FindControl("lblSuffix") as Label;
                if (suffix != null)
                {
                    suffix.Text = dataSource.CategorySearchAspect.SuffixText;
                }

                // Two popups get the same row index. This link opens
                // AddCategorySearchAspectContent for the aspect's content. The edit link below
                // opens AddCategorySearchAspect, the popup the add link uses, but with a real
                // index instead of -1.
                var editContentLink = e.Row.FindControl("lnkContent") as HyperLink;
                if (editContentLink != null)
                {
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("colIndx", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    editContentLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchAspectContent, queryString);
                }

                var editSearchAspectLink = e.Row.FindControl("lnkEdit") as HyperLink;
                if (editSearchAspectLink != null)
                {
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("colIndx", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    editSearchAspectLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchAspect, queryString);
                }

                var removeSearchAspectButton = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (removeSearchAspectButton != null)
                {
                    // Invariant text, so RowCommand can turn it back into the same index.
                    removeSearchAspectButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Used to execute various commands from grid row.
        /// </summary>
        protected void gvSearchAspect_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveSearchAspect")
            {
                // For an argument of "1" the second aspect in the list is removed.
                var colIndx = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CategoryInfoModel.SearchAspects.RemoveAt(colIndx);
                // Rebinds so the grid no longer shows the removed aspect; the earlier binding in
                // OnLoad still reflected the old list.
                SetControlData();
            }
        }
        #endregion
    }
}
