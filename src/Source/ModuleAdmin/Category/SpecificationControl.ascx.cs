/*
 * Shows the specification types attached to a category in a grid, with links to attach, edit and
 * remove them and a separate link to the specification type popup. On every load it sets both
 * links and binds the grid to CategoryInfoModel.Specifications. Each row shows the specification
 * type's name and id together with the category's own settings for that type. The row index goes
 * into the edit link and the remove command. Removal deletes that index from the list and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvlaRix.ModuleAdmin;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SpecificationControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Event Handling

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs on every load, postbacks included. A delete command is raised after this
            // binding, so that handler binds again.
            InitializeButtons();
            SetControlData();
        }

        #endregion
                
        #region Helper Methods

        /// <summary>
        /// Initialize page buttons.
        /// </summary>
        private void InitializeButtons()
        {
            var queryString = new Dictionary<string, string>();
            queryString.Add("colIndx", "-1");
            // -1 means no existing row, so the AddSpecificationType popup attaches a new
            // specification type to the category.
            lnkAddSpecType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSpecificationType, queryString);
            // This opens the SpecificationType popup instead of AddSpecificationType, and passes
            // no query string at all.
            lnkAddNewSpecType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SpecificationType, null);
        }

        /// <summary>
        /// Set control data.
        /// </summary>
        private void SetControlData()
        {
            // Binding straight to the list keeps each grid row index equal to the item's position
            // in Specifications, which the edit link and delete command rely on.
            gvSpecTypeList.DataSource = CategoryInfoModel.Specifications;
            gvSpecTypeList.DataBind();            
        }

        #endregion

        #region Event Handling

        protected void gvSpecTypeList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteSpecType")
            {
                // Parses the invariant row index set during binding; "3" removes the fourth
                // specification.
                var colIndx = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CategoryInfoModel.Specifications.RemoveAt(colIndx);
                // Rebinds so the grid matches the shortened list, because the binding in OnLoad
                // ran before this command.
                SetControlData();
            }
        }

        /// <summary>
        /// Sets column values for the table after row has been bound to grid view.
        /// </summary>
        protected void gvSpecTypeList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a SpecificationInformation; header and footer rows give null
            // and are skipped.
            var dataSource = e.Row.DataItem as SpecificationInformation;
            
            if (dataSource != null)
            {
                //Find and set column enabled.
                var enabled = e.Row.FindControl("chkEnabled") as CheckBox;
                if (enabled != null)
                {
                    // The enabled, matrix, sort order, length, display name, width and compare
                    // page values come from the category's own link to the type. Name and id come
                    // from the specification type itself.
                    enabled.Checked = dataSource.CategorySpecificationType.Enabled;
                }

                //Find and set column 'ShowInMatrix'
                var showInMatrix = e.Row.FindControl("chkShowInMatrix") as CheckBox;
                if (showInMatrix != null)
                {
                    showInMatrix.Checked = dataSource.CategorySpecificationType.ShowInMatrix;
                }

                //Find and set column specification name
                var specName = e.Row.FindControl("lblSpecName") as Label;
                if (specName != null)
                {
                    specName.Text = dataSource.SpecificationType.SpecType;
                }

                //Find and set column specification type Id
                var specTypeId = e.Row.FindControl("lblSpecTypeId") as Label;
                if (specTypeId != null)
                {
                    specTypeId.Text = dataSource.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set column specification sort order.
                var specSortOrder = e.Row.FindControl("lblSpecSortOrder") as Label;
                if (specSortOrder != null)
                {
                    specSortOrder.Text = dataSource.CategorySpecificationType.SortOrder.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set column specification length.
                var specLength = e.Row.FindControl("lblSpecLength") as Label;
                if (specLength != null)
                {
                    specLength.Text = dataSource.CategorySpecificationType.SpecDisplayLength.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set column edit item link
                var editItem = e.Row.FindControl("lnkEdit") as HyperLink;
                if (editItem != null)
                {
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("colIndx", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    // Opens the same popup as the attach link, but with this row's index instead
                    // of -1, so an existing entry is edited.
                    editItem.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSpecificationType, queryString);
                }

                //Find and set column delete button
                var deleteButton = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (deleteButton != null)
                {
                    deleteButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set column display name
                var displayName = e.Row.FindControl("lblDisplayName") as Label;
                // The label is only written when a display name exists. An empty or null name
                // leaves whatever text the label already has.
                if (displayName != null && !String.IsNullOrEmpty(dataSource.CategorySpecificationType.DisplayName))
                {
                    displayName.Text = dataSource.CategorySpecificationType.DisplayName;
                }
                
                var cssWidth = e.Row.FindControl("columnWidth") as Label;
                if (cssWidth!=null)
                {
                    // CssWidth is shown as a percentage, for example 30 becomes "30%".
                    cssWidth.Text = String.Format("{0}%", dataSource.CategorySpecificationType.CssWidth);
                }

                var showInComparePage = e.Row.FindControl("chkShowInComparePage") as CheckBox;
                if (showInComparePage != null)
                {
                    // The compare page checkbox is driven by ShowInHorizontalMatrix.
                    showInComparePage.Checked = dataSource.CategorySpecificationType.ShowInHorizontalMatrix;
                }
            }
        }

        #endregion
    }
}
