/*
 * Manages which categories a product belongs to in the admin product tabs, working directly on the
 * category list held by ProductTabInformationModel. The grid is bound from that list when the
 * control initialises, and each handler edits the list and then refreshes the grid or the clicked
 * row. Adding a category requires the typed id to parse, to be absent from the list, to exist
 * through CategoryService and not to be auto generated. Removing a category from an unsaved
 * product also clears the model's locations and action content and marks the actions and locations
 * tabs as unvisited.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    using Category = VerticalPlatform.Core.Data.Entities.Category;

    public partial class CategoryDetail : ControlBase
    {
        // Constants
        private const string DisableButton = "~/Images/Disabled.gif";
        private const string EnableButton = "~/Images/Enabled.gif";
        /// <summary>
        /// The tooltips name what a click will do, not the current state: a disabled row offers to
        /// link, and an enabled row offers to unlink.
        /// </summary>
        private const string DisableButtonToolTip = "Link product to category";
        private const string EnableButtonToolTip = "Unlink product from category";

        // Services
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        // Page Events
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // This runs in OnInit, so the actions and locations tabs are flagged as unvisited each
            // time the control initialises, postbacks included.
            resetVendorTemplateSettingsValues();
            // Binding here rebuilds the grid rows from the model before the delete and enable
            // handlers run, and those handlers rely on the grid rows lining up with the list.
            BindCategoryInformationToGrid();
        }

        // Page Functions

        private VerticalPlatform.Core.Data.Entities.Product Product
        {
            get { return ProductTabInformationModel.Product; }
        }

        /// <summary>
        /// Every add, remove and toggle in this control goes through this property, so the grid and
        /// these edits share one list.
        /// </summary>
        private ProductCategoryInformationCollection ProductCategoryInformationList
        {
            get
            {
                return ProductTabInformationModel.ProductCategoryInformationList; 
            }
        }

        private void BindCategoryInformationToGrid()
        {
            gvCategory.DataSource = ProductCategoryInformationList;
            gvCategory.DataBind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!Page.ClientScript.IsStartupScriptRegistered("SetClientSideIds"))
            {
                // The picker is attached when the document is ready and attached again after each
                // partial-page update through the endRequest hook. Its options ask for Leaf
                // categories of the product's type, ten per page, starting at page 1.
                string script = "<script>" + "$(document).ready(function(){" +
                                "var productType = '" + this.Product.ProductType.ToString() + "';"+
                                "var options = {siteId : VP.SiteId," +
                                "currentPage : '1' , " +
                                "pageSize : '10', type:'Category'\t, categoryType:'Leaf', productType:productType};"+
                                "$(\"#" + txtCategoryId.ClientID + "\").contentPicker(options);" +
                                "Sys.WebForms.PageRequestManager.getInstance().add_endRequest(function() {" +
                                "$(\"#" + txtCategoryId.ClientID + "\").contentPicker(options);" +
                                "});});" + 
                                "</script>";

                Page.ClientScript.RegisterStartupScript(
                    typeof(string),
                    "SetClientSideIds",
                    script);
            }
        }        

        protected void gvCategory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each data item is a ProductCategoryInformation, and its ProductCategory supplies
                // the Enabled flag that picks the row's image and tooltip.
                ProductCategory productCategory = (ProductCategory)DataBinder.Eval(e.Row.DataItem, "ProductCategory");
                ImageButton ibEnabel = (ImageButton)e.Row.FindControl("ibtnEnable");

                if (productCategory.Enabled)
                {
                    ibEnabel.ImageUrl = EnableButton;
                    ibEnabel.ToolTip = EnableButtonToolTip;
                }
                else
                {
                    ibEnabel.ImageUrl = DisableButton;
                    ibEnabel.ToolTip = DisableButtonToolTip;
                }
            }
        }

        protected void gvCategory_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row index is used as the list index, which holds because the grid is bound
            // straight from this list in list order.
            ProductCategoryInformationList.RemoveAt(e.RowIndex);

            // Removing locations for new product
            if (ProductTabInformationModel.Product.Id == 0)
            {
                // An Id of 0 marks a product that has not been saved yet. Only in that case are
                // its modified locations and action content discarded and both tabs reset.
                ProductTabInformationModel.ModifiedLocations.Clear();
                ProductTabInformationModel.ProductActionContentInformationCollection.Clear();
                resetVendorTemplateSettingsValues();
            }

            gvCategory.DataSource = ProductCategoryInformationList;
            gvCategory.DataBind();
        }

        protected void ibtnEnable_Click(object sender, ImageClickEventArgs e)
        {
            // The button's parent is its cell and the cell's parent is the row, so the cast
            // depends on the button sitting directly in a grid cell.
            GridViewRow gridViewRow = (GridViewRow)((ImageButton)sender).Parent.Parent;
            // Toggling changes the list entry itself and updates only this row's button, so the
            // grid is not rebound.
            ProductCategory productCategory = ProductCategoryInformationList[gridViewRow.RowIndex].ProductCategory;
            ImageButton ibEnabel = (ImageButton)gridViewRow.FindControl("ibtnEnable");

            if (productCategory.Enabled)
            {
                productCategory.Enabled = false;
                ibEnabel.ImageUrl = DisableButton;
                ibEnabel.ToolTip = DisableButtonToolTip;
            }
            else
            {
                productCategory.Enabled = true;
                ibEnabel.ImageUrl = EnableButton;
                ibEnabel.ToolTip = EnableButtonToolTip;
            }
        }

        protected void btnAssociateCategory_Click(object sender, EventArgs e)
        {
            // Blank or non-numeric input returns without any message. Only an id that parses is
            // checked further.
            if (!string.IsNullOrEmpty(txtCategoryId.Text.Trim()))
            {
                int categoryId;
                bool isValidInt = int.TryParse(txtCategoryId.Text.Trim(), out categoryId);

                if (isValidInt)
                {
                    // The duplicate check uses the list in memory, so it runs before the service
                    // lookup.
                    if (!IsCategoryAdded(categoryId))
                    {
                        Category findCategory = _categoryService.GetById(categoryId);
                        if (findCategory == null)
                        {
                            DisplayCategoryError("The selected category does not exist.");
                        }
                        else if (!findCategory.AutoGenerated)
                        {
                            // On success the grid is rebound and the textbox is cleared. After
                            // each error path the typed id stays in the box.
                            AddCategory(findCategory);
                            gvCategory.DataSource = ProductCategoryInformationList;
                            gvCategory.DataBind();
                            txtCategoryId.Text = string.Empty;
                        }
                        else
                        {
                            DisplayCategoryError("Cannot associate auto generated categories.");
                        }
                    }
                    else
                    {
                        DisplayCategoryError("The selected category is already associated.");
                    }
                }
            }
        }

        private bool IsCategoryAdded(int categoryId)
        {
            foreach (ProductCategoryInformation productCategoryInformation in ProductCategoryInformationList)
            {
                // This compares the loaded Category's Id, not the CategoryId stored on the link
                // entity.
                if (productCategoryInformation.Category.Id == categoryId)
                {
                    return true;
                }
            }
            return false;
        }

        private void DisplayCategoryError(string errorMessage)
        {            
            // The "error" argument sets the kind of notification that NotifyHelper shows.
            NotifyHelper.SetMessage(errorMessage, "error");
        }

        private void AddCategory(Category category)
        {
            // A null category is ignored and nothing is added.
            if (category != null)
            {
                ProductCategory relatedProductCategory = new ProductCategory();
                relatedProductCategory.CategoryId = category.Id;
                // A new link starts enabled and is given only a CategoryId here, with no product
                // id.
                relatedProductCategory.Enabled = true;
                ProductCategoryInformation relatedProductCategoryInformation = new ProductCategoryInformation();
                relatedProductCategoryInformation.Category = category;
                relatedProductCategoryInformation.ProductCategory = relatedProductCategory;

                ProductCategoryInformationList.Add(relatedProductCategoryInformation);
            }
        }

        private void resetVendorTemplateSettingsValues()
        {
            ProductTabInformationModel.ProductTabInformation.VisitedActionsTab = false;
            ProductTabInformationModel.ProductTabInformation.VisitedLocationsTab = false;
        }

    }
}
