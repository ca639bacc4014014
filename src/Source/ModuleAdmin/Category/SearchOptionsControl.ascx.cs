using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchOptionsControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Private Members

        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of category search options for a category.
        /// </summary>
        /// <value>
        /// The category search options.
        /// </value>
        private CategorySearchOptionCollection CategorySearchOptions
        {
            // Adds and removes change this collection in place; this control never saves it.
            get { return CategoryInfoModel.CategoryTabInfo.CategorySearchOptions; }
        }

        /// <summary>
        /// Gets the current category.
        /// </summary>
        /// <value>
        /// The current category.
        /// </value>
        private VerticalPlatform.Core.Data.Entities.Category Category
        {
            get { return CategoryInfoModel.Category; }
        }

        #endregion

        #region Event handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Binds on every request, postbacks included, so the grid rows exist before the row
            // and click events run; those events rebind after changing the collection.
            BindCategorySearchOptionsToGrid();
        }

        #endregion Event handlers

        #region Helper Methods

        /// <summary>
        /// Binds the category search options to the grid.
        /// </summary>
        private void BindCategorySearchOptionsToGrid()
        {
            searchOptionsGrid.DataSource = CategorySearchOptions;
            searchOptionsGrid.DataBind();
        }

        #endregion

        #region GridView events

        /// <summary>
        /// Event fired when a row is bound to gridview control.
        /// </summary>
        protected void searchOptionsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var categorySearchOption = e.Row.DataItem as CategorySearchOption;
            if (categorySearchOption != null)
            {
                //Fetch the corresponding search option with the search option id.
                var searchOption = _searchCategoryService.GetSearchOption(categorySearchOption.SearchOptionId);

                //Initialize categorysearchoptions name.
                var optionName = e.Row.FindControl("optionName") as Literal;
                // If the search option is not found, the literal keeps whatever text the markup
                // gives it.
                if (optionName != null && searchOption != null)
                {
                    // Names over 100 characters show the first 100 plus "...", so a 150-character
                    // name displays as 103 characters.
                    if (searchOption.Name.Length > 100)
                    {
                        optionName.Text = searchOption.Name.Substring(0, 100) + "...";
                    }
                    else
                    {
                        optionName.Text = searchOption.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Event fired when a row is getting deleted from gridview control.
        /// </summary>
        protected void searchOptionsGrid_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Row index is used as the collection index, which holds only because the grid is
            // bound straight to this collection in the same order. Rebinding afterwards keeps row
            // indexes in step for the next delete.
            CategorySearchOptions.RemoveAt(e.RowIndex);
            BindCategorySearchOptionsToGrid();
        }

        #endregion GridView events

        #region Page events

        /// <summary>
        /// Event fired when 'Add' button is clicked on the page.
        /// </summary>
        protected void addSearchOption_Click(object sender, EventArgs e)
        {
            var searchOptionId = 0;

            // Non-numeric input is ignored and nothing is added.
            if (int.TryParse(searchOptionIdText.Text, out searchOptionId))
            {
                //Checking whether a searchoption with the given search option Id already exists.
                if (_searchCategoryService.GetSearchOption(searchOptionId) != null)
                {
                    //Creating a Xwalk object.
                    var categorySearchOption = new VerticalPlatform.Core.Data.Entities.CategorySearchOption();
                    categorySearchOption.CategoryId = Category.Id;
                    categorySearchOption.SearchOptionId = searchOptionId;

                    // The collection is not checked for this id, so adding the same id twice adds
                    // a second entry.
                    CategorySearchOptions.Add(categorySearchOption);

                    BindCategorySearchOptionsToGrid();
                }
            }
        }

        #endregion Page events
    }
}
