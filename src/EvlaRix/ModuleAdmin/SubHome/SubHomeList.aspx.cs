/*
 * Admin page that lists the current site's subhomes in a grid, with edit and delete actions gated
 * by the admin's rights. The grid is rebound on every load using the sort kept in ViewState. A
 * column-header click stores the new sort expression and flips the stored direction before
 * rebinding. Each row shows its category name and carries its order and id in the rendered markup.
 * The delete command removes the subhome, posts a notification and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.SubHome
{
    /// <summary>
    /// This page displays the list of Subhomes
    /// </summary>
    public partial class SubHomeList : PageBase
    {
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();


        #region Constants

        /// <summary>
        /// ViewState keys and sort values. With no sort expression stored, the grid falls back to
        /// Order ascending.
        /// </summary>
        private const string SortExpressionKey = "SortExpression";
        private const string DefaultSortExpressionKey = "Order";
        private const string SortByKey = "SortBy";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";

        #endregion Constants

        #region Override Properties

        /// <summary>
        /// Declares the page under the SubHome subsystem with read access; write, edit and delete
        /// rights are checked separately below.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.SubHome;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.ReadAccess;
            }
        }

        #endregion Override Properties

        #region Properties

        /// <summary>
        /// Reads the stored direction without changing it. It is empty before any sort has been
        /// requested, and only NextSortOrder writes this key.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)ViewState[SortByKey];
                }
            }
        }

        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)ViewState[SortExpressionKey];
                }
            }

            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Reading this property flips the stored direction and returns the new one. No stored
        /// value stores and returns desc, asc becomes desc, and desc becomes asc. Any other stored
        /// text returns asc and is left as is. Every read counts, so read it only when a flip is
        /// wanted.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                else
                {
                    string sortByOrder = (string)ViewState[SortByKey];
                    if (sortByOrder == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if (sortByOrder == DescendingSortOrderKey)
                    {
                        ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }

                    return AscendingSortOrderKey;
                }
            }
        }

        #endregion Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on every request, postbacks included, so the grid is rebuilt before the sort or
            // row command handlers run. Those handlers then bind again.
            LoadSubHomeData(false);

            // The add link gets its popup URL only for admins with write access.
            if (AdminContext.IsAuthorized(AdminSubsystem.SubHome, AdminOperation.WriteAccess))
            {
                lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditSubHome, null);
            }
        }

        private void LoadSubHomeData(bool isSorting)
        {
            string sortExpression = string.Empty;
            string sortOrder = string.Empty;
            // Because of short-circuiting, NextSortOrder is read in this test only when no
            // direction is stored yet, and that read stores desc. On a first column click, the
            // test stores desc, then the isSorting branch flips it to asc, so the first sort is
            // ascending. A second click finds asc stored, skips the test read and flips to desc.
            // The direction is shared by all columns, so switching column also flips it.
            if (!string.IsNullOrEmpty(CurrentSortExpression) &&
                (!string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder)))
            {
                sortExpression = CurrentSortExpression;

                if (isSorting)
                {
                    sortOrder = NextSortOrder;
                }
                else
                {
                    sortOrder = CurrentSortOrder;
                }
            }
            else
            {
                // With no column chosen yet, the list is ordered by Order ascending.
                sortExpression = DefaultSortExpressionKey;
                sortOrder = AscendingSortOrderKey;
            }

            SubHomeCollection subHomeCollection = _categoryService.GetSubHomesBySiteId(AdminContext.Current.Site.Id, sortExpression, sortOrder);
            gvSubHomes.DataSource = subHomeCollection;
            gvSubHomes.DataBind();
        }

        protected void gvSubHomes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.SubHome subHome = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.SubHome;

            if (subHome != null)
            {
                // One category lookup is made per row, and the name is HTML-encoded before
                // display.
                VerticalPlatform.Core.Data.Entities.Category category = _categoryService.GetById(subHome.CategoryId);
                Label lblCategoryName = e.Row.FindControl("lblCategoryName") as Label;
                lblCategoryName.Text = Server.HtmlEncode(category.Name);

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    // Without edit rights, this code gives the edit link no popup URL.
                    if (AdminContext.IsAuthorized(AdminSubsystem.SubHome, AdminOperation.EditAccess))
                    {
                        SetAddEditSubHomePopupUrl(lnkEdit, subHome.Id);
                    }
                }

                LinkButton lnkDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lnkDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SubHome, AdminOperation.DeleteAccess))
                    {
                        // The display name is JavaScript-string-encoded so quotes in it cannot
                        // break the confirm call. The row id goes into CommandArgument for
                        // gvSubHomes_RowCommand.
                        string onClientClick = "return confirm('Are you sure to delete {0}?');";
                        string confirmDeletion = string.Format(CultureInfo.InvariantCulture, onClientClick, HttpUtility.JavaScriptStringEncode(subHome.DisplayName));

                        lnkDelete.Attributes.Add("onclick", confirmDeletion);
                        lnkDelete.CommandArgument = subHome.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lnkDelete.Enabled = false;
                    }
                }

                // Exposes the order and id in the rendered row's attribute, class and ID.
                e.Row.Attributes.Add("sort_order", subHome.SubHomeOrder.ToString(CultureInfo.InvariantCulture));
                e.Row.CssClass = "row_" + subHome.Id.ToString(CultureInfo.InvariantCulture);
                e.Row.ID = subHome.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected void gvSubHomes_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Only records the clicked column; LoadSubHomeData(true) advances the direction.
            CurrentSortExpression = e.SortExpression;
            LoadSubHomeData(true);
        }

        protected void gvSubHomes_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSubHome")
            {
                int id = 0;
                // A non-numeric argument is ignored. The subhome is read before it is deleted, so
                // its display name is still available for the notification.
                if (int.TryParse(e.CommandArgument.ToString(), out id))
                {
                    VerticalPlatform.Core.Data.Entities.SubHome subHome = _categoryService.GetSubHomebyId(id);
                    _categoryService.DeleteSubHomeById(id);
                    NotifyHelper.SetMessage("Subhome '" + subHome.DisplayName + "' Deleted.", "ok");
                    LoadSubHomeData(false);
                }
            }
        }

        /// <summary>
        /// Adds shid, which AddEditSubHome reads to load the subhome for editing.
        /// </summary>
        private void SetAddEditSubHomePopupUrl(HyperLink lnkEdit, int subHomeId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("shid", subHomeId.ToString(CultureInfo.InvariantCulture));
            lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditSubHome, parameters); 
        }
    }
}
