/*
 * Edits the link between a category and one of its parents, both taken from the "catid" and
 * "pcatid" query-string values. On the first request it builds an HTML notice naming the category,
 * every descendant and the parent. It then fills the form from the branch record for that pair. On
 * save it reloads the branch, copies the display name and hidden flag from the form, saves it and
 * raises the dialog's save event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class EditCategoryRelationship : DialogBase
    {
        /// <summary>
        /// One service instance is shared by loading, message building, recursion and saving.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        private int CategoryId
        {
            get
            {
                // A missing or non-numeric "catid" yields 0; for example "?catid=abc" returns 0.
                // The value is re-parsed from the query string on every access.
                int categoryId = 0;
                int tryCategoryId;
                if (int.TryParse(Request.QueryString["catid"], out tryCategoryId))
                {
                    categoryId = tryCategoryId;
                }
                return categoryId;
            }
        }

        private int ParentCategoryId
        {
            get
            {
                // Parsed the same way as CategoryId, so a bad or absent "pcatid" gives 0.
                int parentCategoryId = 0;
                int tryParentCategoryId;
                if (int.TryParse(Request.QueryString["pcatid"], out tryParentCategoryId))
                {
                    parentCategoryId = tryParentCategoryId;
                }
                return parentCategoryId;
            }
        }

        public override string Title
        {
            get { return "Edit category to parent category link"; }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Controls are filled only on the first request, so on postback they keep the user's
            // edits for OnSave to read.
            if (!Page.IsPostBack)
            {
                ltlMessage.Text = GetCategoryDisableMessage();
                CategoryBranch categoryBranch = _categoryService.GetCategoryBranch(ParentCategoryId, CategoryId);
                jumpPageDisplayName.Text = categoryBranch.JumpPageDisplayName;
                hidden.Checked = categoryBranch.Hidden;
            }
        }

        private string GetCategoryDisableMessage()
        {
            StringBuilder message = new StringBuilder();
            // If either id is 0 no lookups happen and the message is an empty string.
            if (CategoryId != 0 && ParentCategoryId != 0)
            {
                VerticalPlatform.Core.Data.Entities.Category category = _categoryService.GetById(CategoryId);
                VerticalPlatform.Core.Data.Entities.Category parentCategory = _categoryService.GetById(ParentCategoryId);
                var childCategories = _categoryService.GetAllChildCategoriesByCategoryId(CategoryId);

                // Keyed by id, so a descendant reached through more than one path is listed only
                // once.
                var childCategoryIdMap = new Dictionary<int, string>();

                //each child category can have child categories, so its important to iterate through each depth
                // to ensure that their child categories are also collected.
                foreach (var childCategory in childCategories)
                {
                    PopulateCategories(childCategoryIdMap, childCategory);
                }

                message.Append("The change you are making will impact the relationship between ");
                message.AppendFormat("<b>{0} [{1}] </b>", HttpUtility.HtmlEncode(category.Name), category.Id);

                // A nonzero direct-child count guarantees at least one map entry, so trimming two
                // characters removes exactly the trailing ", ". For example, children A and B give
                // "A, B, ", which becomes "A, B".
                if (childCategories.Count > 0)
                {
                    message.Append("(and its children - ");
                    foreach (KeyValuePair<int, string> categoryName in childCategoryIdMap)
                    {
                        message.Append(HttpUtility.HtmlEncode(categoryName.Value) + ", ");
                    }
                    message.Remove(message.Length - 2, 2); // remove comma
                    message.Append(")");
                }
                message.AppendFormat(" and its parent, <b>{0} [{1}]</b>.", HttpUtility.HtmlEncode(parentCategory.Name), parentCategory.Id);
            }

            return message.ToString();
        }

        /// <summary>
        /// Walks depth first. It records the category, then recurses into its children only when
        /// IsLeaf reports false, so the map ends up holding the whole subtree.
        /// </summary>
        private void PopulateCategories(Dictionary<int, string> categories, VerticalPlatform.Core.Data.Entities.Category category)
        {
            categories[category.Id] = category.Name;
            if (!category.IsLeaf())
            {
                var childCategories = _categoryService.GetAllChildCategoriesByCategoryId(category.Id);

                foreach (VerticalPlatform.Core.Data.Entities.Category childCategory in childCategories)
                {
                    PopulateCategories(categories, childCategory);
                }
            }
        }

        public override void OnSave()
        {
            // The branch is fetched again because nothing from the load request is kept on the
            // page between requests.
            var categoryBranch = _categoryService.GetCategoryBranch(ParentCategoryId, CategoryId);
            categoryBranch.JumpPageDisplayName = jumpPageDisplayName.Text;
            categoryBranch.Hidden = hidden.Checked;
            _categoryService.SaveCategoryBranch(categoryBranch);
            OnDialogEvent(this, DialogEventResult.Save, string.Empty, true);
        }
    }
}
