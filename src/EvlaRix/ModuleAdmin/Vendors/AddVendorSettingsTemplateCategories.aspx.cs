/*
 * Lists and changes the category links of one vendor settings template held in
 * `VendorInfoModel.ModifiedVendorSettingsTemplateInformationList`, with the template chosen by the
 * `cid` query value. The grid is bound on the first request and rebound after each add or delete.
 * Each row looks up its category through `CategoryService`, and deleting requires the
 * vendors-management delete permission. Adds and deletes change the shared list at once, so
 * `OnSave` only signals completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    using Category = VerticalPlatform.Core.Data.Entities.Category;

    public partial class AddVendorSettingsTemplateCategories : DialogBase
    {
        private const int CategoryIdColumn = 0;
        /// <summary>
        /// Cached template id; it stays 0 while `cid` is absent or not an integer.
        /// </summary>
        private int _settingsTemplateId = 0;
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        public override string Title
        {
            get
            {
                return "Add/Delete Categories";
            }
        }

        /// <summary>
        /// Parses `cid` once and reuses the result; an unparsable value leaves 0.
        /// </summary>
        private int VendorettingsTemplateId
        {
            get
            {
                string queryId = Request.QueryString["cid"];
                int outId = 0;

                if ((_settingsTemplateId == 0) && (!string.IsNullOrEmpty(queryId)))
                {
                    if (int.TryParse(queryId, out outId))
                    {
                        _settingsTemplateId = outId;
                    }
                }
                return _settingsTemplateId;
            }
        }

        /// <summary>
        /// The entry whose template id equals the current id, or null when none matches; every read
        /// searches the list again.
        /// </summary>
        private VendorSettingsTemplateInformation ModifiedVendorSettingsTemplateInformation
        {
            get
            {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(t => t.VendorSettingsTemplate.Id == this.VendorettingsTemplateId);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Binding happens only on the first request; after a postback the handlers below
            // rebind explicitly.
            if (!IsPostBack)
            {
                BindCategoriesToGrid();
            }
        }

        private void BindCategoriesToGrid()
        {
            // With no matching template the grid is left unbound.
            if (this.ModifiedVendorSettingsTemplateInformation != null)
            {
                gvCategory.DataSource = this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories;
                gvCategory.DataBind();
            }
        }

        protected void gvCategory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // `DataItem` is not a `VendorSettingsTemplateCategory` for header and footer rows, so
            // those rows are skipped.
            VendorSettingsTemplateCategory settingsTemplateCategory = e.Row.DataItem as VendorSettingsTemplateCategory;

            if (settingsTemplateCategory != null)
            {
                // One service lookup per row; a row whose category is not found keeps its literals
                // empty and its delete button unset.
                Category category = _categoryService.GetById(settingsTemplateCategory.CategoryId);

                if (category != null)
                {
                    Literal ltlCategoryId = e.Row.FindControl("ltlCategoryId") as Literal;
                    if (ltlCategoryId != null)
                    {
                        ltlCategoryId.Text = category.Id.ToString(CultureInfo.CurrentCulture);
                    }

                    Literal ltlName = e.Row.FindControl("ltlName") as Literal;
                    if (ltlName != null)
                    {
                        ltlName.Text = category.Name;
                    }

                    LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        if (AdminContext.IsAuthorized(AdminSubsystem.VendorsMgmt, AdminOperation.Delete))
                        {
                            // The argument is the link's own id, which may be a temporary negative
                            // one such as -2, not the category id. `gvCategory_RowCommand` parses
                            // it back with the same invariant culture.
                            lbtnDelete.CommandArgument = settingsTemplateCategory.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnDelete.Visible = false;
                        }
                    }
                }
            }
        }

        protected void gvCategory_RowCommand(object sender, CommandEventArgs e)
        {
            // Permission is checked here as well, so a removal depends on the user's rights and
            // not only on the button being hidden.
            if (e.CommandName == "DeleteAssociation" && AdminContext.IsAuthorized(AdminSubsystem.VendorsMgmt, AdminOperation.Delete))
            {
                int settingsTemplateCategoryId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

                if (this.ModifiedVendorSettingsTemplateInformation != null)
                {
                    VendorSettingsTemplateCategory vendorSettingsTemplateCategory = this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories.FirstOrDefault(c => c.Id == settingsTemplateCategoryId);

                    if (vendorSettingsTemplateCategory != null)
                    {
                        this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories.Remove(vendorSettingsTemplateCategory);
                    }

                    // Rebinding shows the removal, because `OnInit` binds only on the first
                    // request.
                    BindCategoriesToGrid();
                }
            }
        }

        protected void btnAssociateCategory_Click(object sender, EventArgs e)
        {
            int categoryId = 0;
            bool categoryExists = false;

            // Empty or non-numeric input is ignored without a message, but the grid is still
            // rebound.
            if (!string.IsNullOrEmpty(txtCategory.Text) && int.TryParse(txtCategory.Text, out categoryId))
            {
                VendorSettingsTemplateCategory vendorSettingsTemplateCategory = null;
                // Scans every template in the working list, not just this one, so a category
                // already linked to any of the vendor's templates is refused. The loop keeps
                // running after a match, but the result is the same.
                foreach (VendorSettingsTemplateInformation vendorSettingsTemplateInformation in VendorInfoModel.ModifiedVendorSettingsTemplateInformationList)
                {
                    vendorSettingsTemplateCategory = vendorSettingsTemplateInformation.ModifiedCategories.FirstOrDefault(m => m.CategoryId == categoryId);

                    if (vendorSettingsTemplateCategory != null)
                    {
                        categoryExists = true;
                    }
                }

                if (!categoryExists)
                {
                    Category category = _categoryService.GetById(categoryId);
                    // An id with no category behind it is ignored without a message, and the text
                    // box keeps the input.
                    if (category != null)
                    {
                        VendorSettingsTemplateCategory newVendorSettingsTemplateCategory = new VendorSettingsTemplateCategory();
                        newVendorSettingsTemplateCategory.CategoryId = categoryId;
                        // This may be the temporary negative id of a template added earlier in the
                        // same session.
                        newVendorSettingsTemplateCategory.VendorSettingsTemplateId = this.VendorettingsTemplateId;
                        newVendorSettingsTemplateCategory.Enabled = true;

                        // New links get ids below every existing link id. An empty list gives -1;
                        // ids {5, 9} give -5; ids {-1, -2} give -3.
                        if (this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories.Count == 0)
                        {
                            newVendorSettingsTemplateCategory.Id = -1;
                        }
                        else
                        {
                            int id = this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories.Min(l => l.Id);

                            if (id > 0)
                            {
                                newVendorSettingsTemplateCategory.Id = -1 * id;
                            }
                            else
                            {
                                newVendorSettingsTemplateCategory.Id = id - 1;
                            }
                        }

                        this.ModifiedVendorSettingsTemplateInformation.ModifiedCategories.Add(newVendorSettingsTemplateCategory);

                        // The box is cleared only after a successful add, so rejected input stays
                        // visible.
                        txtCategory.Text = string.Empty;
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("This category is already associated to the vendor.", "warning");
                }
            }
            BindCategoriesToGrid();
        }

        public override void OnSave()
        {
            // Nothing is saved here, since every add and delete has already changed the shared
            // list.
            OnDialogEvent(this, DialogEventResult.Completed, "Categories added successfully.", true);
        }
    }
}
