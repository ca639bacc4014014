/*
 * Shows a product's search options in a grid and lets an admin remove options, sort them by option
 * or group name, and set each option's Locked flag. Every handler works on the one collection
 * exposed by ProductTabInformationModel, and grid row indexes are used directly as positions in
 * that collection. Sorting therefore rewrites that collection in display order. OnInit binds the
 * grid on each request, before postback handlers run, and each handler that changes the collection
 * rebinds afterwards. Option and group names are looked up through SearchCategoryService for each
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using VerticalPlatform;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class SearchOptions : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Private Member Varaible

        /// <summary>
        /// Filled only by the sort handler; a new empty collection is created with each control
        /// instance.
        /// </summary>
        private ProductSearchOptionCollection _sortedSearchOptions = new ProductSearchOptionCollection();
        /// <summary>
        /// These flags are static, so they are shared by every instance of this control in the
        /// application domain rather than kept per user or per page; true means the next sort on
        /// that column is descending.
        /// </summary>
        private static bool _groupDesc = true;
        private static bool _optionDesc = true;

        #endregion
        #region Private Properties

        // Get the product's search options
        private ProductSearchOptionCollection ProductSearchOptions
        {
            get
            {
                return ProductTabInformationModel.ProductTabInformation.SearchOptions;
            }
        }

        #endregion

        #region Services

        private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        private readonly SearchService _searchService = ServiceFactory.CreateService<SearchService>();
        #endregion

        #region Event Handlers

        #region Page Event Handler
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            BindProductSearchOptionsToGrid();
            // The add link opens a popup; options added there appear when this control binds the
            // shared collection again.
            lnkAddSearchOption.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddProductSearchOptions, null);
        }

        private void BindProductSearchOptionsToGrid()
        {
            gvSearchOption.DataSource = ProductSearchOptions;
            gvSearchOption.DataBind();
        }

        #endregion

        #region GridView Event Handlers

        protected void gvSearchOption_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows carry no DataItem, so the cast yields null and only data rows
            // are filled.
            ProductSearchOption productSearchOption = e.Row.DataItem as ProductSearchOption;
            if (productSearchOption != null)
            {
                SearchOption searchOption = _searchCategoryService.GetSearchOption(productSearchOption.SearchOptionId);
                SearchGroup searchGroup = _searchCategoryService.GetSearchGroup(searchOption.SearchGroupId);
                // Search Option Name
                Literal ltlOptionName = e.Row.FindControl("ltlOptionName") as Literal;
                if (ltlOptionName != null)
                {
                    // A 130-character name, for example, shows its first 100 characters followed
                    // by "...".
                    if (searchOption.Name.Length > 100)
                        ltlOptionName.Text = searchOption.Name.Substring(0, 100) + "...";
                    else
                        ltlOptionName.Text = searchOption.Name;
                }

                // Search Group Id
                Literal ltlOptionGroupId = e.Row.FindControl("ltlOptionGroupid") as Literal;

                if (ltlOptionGroupId != null)
                    ltlOptionGroupId.Text = searchGroup.Id.ToString(System.Globalization.CultureInfo.CurrentCulture);
                // Search Group Name
                Literal ltlOptionGroup = e.Row.FindControl("ltlOptionGroup") as Literal;
                if (ltlOptionGroup != null)
                    ltlOptionGroup.Text = searchGroup.Name;

                // Locked CheckBox Name
                CheckBox lockedCheckBox = e.Row.FindControl("lockedCheckBox") as CheckBox;
                if (lockedCheckBox != null)
                    lockedCheckBox.Checked = productSearchOption.Locked;


            }
        }
        #endregion

        #region Delete Option Event
        protected void gvSearchOption_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // RowIndex is used as the collection position; this holds because the grid is bound
            // straight to the collection and sorting keeps the collection in the displayed order.
            ProductSearchOptions.RemoveAt(e.RowIndex);
            BindProductSearchOptionsToGrid();
        }
        #endregion

        #region Sorting Option Event Handler

        /// <summary>
        /// This method is used to Sort in the Search Options Grid View
        /// </summary>
        protected void gvSearchOption_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortingColumn = e.SortExpression;
            // Keyed by ProductSearchOption.Id, so two options with the same Id make Add throw; the
            // catch below then shows the save-first warning.
            IDictionary<int, string> nameList = new Dictionary<int, string>();

            try
            {
                // Get the Name and Id for each search option
                foreach (ProductSearchOption x in ProductSearchOptions)
                {
                    // The group lookup is needed only for the "Group" column, but it runs for
                    // every option either way.
                    SearchOption option = _searchCategoryService.GetSearchOption(x.SearchOptionId);
                    SearchGroup group = _searchCategoryService.GetSearchGroup(option.SearchGroupId);
                    //Searcch option columns to sort are Options and Group
                    if (sortingColumn == "Group")
                        nameList.Add(x.Id, group.Name);
                    else
                        nameList.Add(x.Id, option.Name);

                }
                //Orderby 
                IOrderedEnumerable<KeyValuePair<int, string>> vendorSort;
                // Any sort expression other than "Group" sorts by option name. With _groupDesc
                // true, the first Group click sorts Z to A and clears the flag, so the next click
                // sorts A to Z.
                if (sortingColumn == "Group")
                {
                    if (_groupDesc)
                    {
                        vendorSort = nameList.OrderByDescending(o => o.Value);
                        _groupDesc = false;

                    }
                    else
                    {
                        vendorSort = nameList.OrderBy(o => o.Value);
                        _groupDesc = true;

                    }

                }
                else
                {
                    if (_optionDesc)
                    {
                        vendorSort = nameList.OrderByDescending(o => o.Value);
                        _optionDesc = false;

                    }
                    else
                    {
                        vendorSort = nameList.OrderBy(o => o.Value);
                        _optionDesc = true;

                    }

                }

                //put the sorted option into the _sortedSearchOption, which is the datasource for the searchoption grid
                foreach (KeyValuePair<int, string> option in vendorSort)
                    _sortedSearchOptions.Add(ProductSearchOptions.FirstOrDefault(x => x.Id == option.Key));

                // keep the product's collection in the displayed order so row indexes match
                ProductSearchOptions.Clear();
                // _sortedSearchOptions holds the same option objects found in the loop above, so
                // the product's collection keeps its entries and changes only their order.
                foreach (ProductSearchOption sortedOption in _sortedSearchOptions)
                    ProductSearchOptions.Add(sortedOption);

                // Binding to the sorted copy shows the same sequence as the rewritten product
                // collection.
                gvSearchOption.DataSource = _sortedSearchOptions;
                gvSearchOption.DataBind();
            }
            catch (Exception)
            {

                // Any failure while building or applying the sort ends here, and the grid keeps
                // its previous binding.
                Helpers.NotifyHelper.SetMessage("Please save product with newly added options before sorting", "warning");
            }
        }
        #endregion
        protected void applyChanges_Click(object sender, EventArgs e)
        {
            // Each row's RowIndex picks the option at the same position, so the grid order must
            // match the collection order.
            foreach (GridViewRow row in gvSearchOption.Rows)
            {
                CheckBox lockedCheckBox = row.FindControl("lockedCheckBox") as CheckBox;
                ProductSearchOptions[row.RowIndex].Locked = lockedCheckBox.Checked;
            }
            Helpers.NotifyHelper.SetMessage("Changes applied successfully", "ok");
            // Rebinding shows the applied Locked values straight from the collection.
            BindProductSearchOptionsToGrid();
        }

        #endregion

    }
}
