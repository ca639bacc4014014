/*
 * Copies the specifications and parameters of a chosen category into the category model being
 * edited. The choice is limited to the child categories of the category named by the pcatid query
 * value. On save, the model's current specifications and parameters are replaced by those of the
 * selected category. Their ids and category ids are then reset to zero, and the model is marked as
 * cloned.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Category
{
    public class CloneCategory : DialogBase
    {
        protected DropDownList ddlCloneCategory;

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private int ParentCategoryId
        {
            get
            {
                // A missing or non-numeric pcatid gives 0, and the list is then left empty.
                int id = 0;
                int temp;
                if (int.TryParse(Request.QueryString["pcatid"], out temp))
                {
                    id = temp;
                }
                return id;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadChildCategories();
        }

        private void LoadChildCategories()
        {
            // This runs on every load, so binding only while the list is empty keeps the items and
            // the user's selection that the page restores on postback.
            if (ParentCategoryId > 0 && ddlCloneCategory.Items.Count == 0)
            {
                CategoryCollection children = _categoryService.GetAllChildCategoriesByCategoryId(ParentCategoryId);
                ddlCloneCategory.DataSource = children;
                ddlCloneCategory.DataTextField = "Name";
                ddlCloneCategory.DataValueField = "Id";
                ddlCloneCategory.DataBind();
            }
        }

        public override void OnSave()
        {
            base.OnSave();
            int id;
            if (int.TryParse(ddlCloneCategory.SelectedValue, out id))
            {
                var cat = _categoryService.GetById(id);
                if (cat != null)
                {
                    // Clearing first makes the clone replace what the model already held rather
                    // than merge with it.
                    CategoryInfoModel.Specifications.Clear();
                    CategoryInfoModel.Parameters.Clear();
                    CategoryInfoModel.Specifications.AddRange(_productService.GetSpecificationInformation(new int[] { cat.Id }));
                    CategoryInfoModel.Parameters.AddRange(_categoryService.GetCategoryParametersByCategoryId(cat.Id));
                    foreach (SpecificationInformation spec in CategoryInfoModel.Specifications)
                    {
                        // Resetting ids detaches the copies from the source category's records.
                        // For example, a specification type with Id 42 and CategoryId 7 becomes Id
                        // 0 and CategoryId 0. Parameters below are reset the same way.
                        spec.CategorySpecificationType.Id = 0;
                        spec.CategorySpecificationType.CategoryId = 0;
                    }
                    foreach (var parameter in CategoryInfoModel.Parameters)
                    {
                        parameter.Id = 0;
                        parameter.CategoryId = 0;
                    }
                    CategoryInfoModel.Cloned = true;
                }
                OnDialogEvent(this, DialogEventResult.Success, "Category cloned successfully.", true);
            }
        }

        public override string Title
        {
            get
            {
                return "Clone category";
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }
    }
}
