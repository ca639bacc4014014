/*
 * Lets an admin attach existing categories as subcategories of a target category whose id comes
 * from the "apcid" query value. OnInit picks which categories to list from the "pcatid" and "isoc"
 * query values and binds them to the grid. The grid's DataBound handler then sets each row's
 * checkbox and shows the name either as plain text or as a link built by Navigation for browsing
 * deeper. btnAssociate_Click checks each ticked row, saves a branch for each row that passes, and
 * then calls Navigation.ShowCategoryList. The DataBound handler reloads the target and parent
 * categories when OnInit has not loaded them, as happens on postbacks.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Text;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AssociateSubcategory : PageBase
    {
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private CategoryCollection _categories;
        /// <summary>
        /// Stays -1 when "apcid" is missing, empty or "0"; the click handler skips rows whose id is
        /// -1.
        /// </summary>
        private int _associateCategoryId= -1;
        private VerticalPlatform.Core.Data.Entities.Category _associateCategory;
        private VerticalPlatform.Core.Data.Entities.Category _parentCategory;
        /// <summary>
        /// Stays 0 when no nonzero "pcatid" is given, and the DataBound handler reads 0 as "no
        /// parent category".
        /// </summary>
        private int _parentCategoryId;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Category; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            Title = "Associate Existing Categories";
            // int.Parse throws on a non-numeric value, and an "apcid" of "0" leaves the id at -1.
            if (!string.IsNullOrEmpty(Request.QueryString["apcid"]) && int.Parse(Request.QueryString["apcid"], CultureInfo.InvariantCulture) != 0) {
                _associateCategoryId = int.Parse(Request.QueryString["apcid"], CultureInfo.InvariantCulture);
            }
            // No usable "pcatid" and no "isoc" lists trunk categories with the button disabled.
            // With "isoc" present, orphaned categories are listed and the button keeps its markup
            // state. A nonzero "pcatid" lists that category's children and enables the button.
            if (string.IsNullOrEmpty(Request.QueryString["pcatid"]) || int.Parse(Request.QueryString["pcatid"], CultureInfo.InvariantCulture) == 0) {
                if (string.IsNullOrEmpty(Request.QueryString["isoc"])) {
                    _categories = _categoryService.GetTrunkCategoriesBySiteId(AdminContext.Current.Site.Id);
                    btnAssociate.Enabled = false;
                }
                else {
                    _categories = _categoryService.GetOrphanedCategoriesBySiteId(AdminContext.Current.Site.Id);
                }
            }
            else {
                _parentCategoryId = int.Parse(Request.QueryString["pcatid"], CultureInfo.InvariantCulture);
                _categories = _categoryService.GetAllChildCategoriesByCategoryId(_parentCategoryId);
                btnAssociate.Enabled = true;
            }
            // On postbacks both categories stay null here, and gvCategories_DataBound loads them
            // instead.
            if (!Page.IsPostBack) {
                _associateCategory = _categoryService.GetById(_associateCategoryId);
                if (_parentCategoryId != 0) {
                    _parentCategory = _categoryService.GetById(_parentCategoryId);
                }
            }
            // Binding runs on every request, so the rows exist before btnAssociate_Click reads
            // them.
            gvCategories.DataSource = _categories;
            gvCategories.DataBind();
        }

        protected void btnAssociate_Click(object sender, EventArgs e) {
            foreach (GridViewRow r in gvCategories.Rows) {
                // Cell 0 must hold the category id as plain text, or the parse throws.
                int catId = int.Parse(r.Cells[0].Text, CultureInfo.InvariantCulture);
                var chkEnabled = (CheckBox)r.Cells[2].FindControl("chkEnabled");

                if (chkEnabled.Checked) {
                    if (catId != -1 && catId != _associateCategoryId) {
                        // The first failing check sets an error and returns. Branches already
                        // saved for earlier rows stay saved, and no navigation happens.
                        if (_categoryService.IsAssociatedCategory(_associateCategoryId, catId)) {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Already associated the category ");
                            sb.Append(catId);
                            DisplayErrorMessage(sb.ToString());
                            return;
                        }

                        if (_categoryService.IsParentCategory(_associateCategoryId, catId)) {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(CultureInfo.InvariantCulture, "Category {0} is a parent category in associated category hierarchy", catId);
                            DisplayErrorMessage(sb.ToString());
                            return;
                        }

                        // The target category becomes the branch's parent and the ticked category
                        // its subcategory.
                        CategoryBranch branch = new CategoryBranch();
                        branch.CategoryId = _associateCategoryId;
                        branch.SubcategoryId = catId;
                        branch.BranchType = CategoryBranchType.Branch;
                        branch.Enabled = true;

                        _categoryService.SaveCategoryBranch(branch);
                        EvlaRix.Helpers.NotifyHelper.SetMessage("Category associated", "ok");
                    }
                }
            }
            Navigation.ShowCategoryList(_associateCategoryId);
        }

        private static void DisplayErrorMessage(string message) {
            EvlaRix.Helpers.NotifyHelper.SetMessage(message, "error");
        }

        protected void gvCategories_DataBound(object sender, EventArgs e) {
            if (_associateCategory == null) {
                _associateCategory = _categoryService.GetById(_associateCategoryId);
            }
            if (_parentCategory == null && _parentCategoryId != 0) {
                _parentCategory = _categoryService.GetById(_parentCategoryId);
            }

            // Assumes grid row i shows _categories[i], so the two must stay the same length and
            // order.
            for (int i = 0; i < _categories.Count; i++) {
                var chkEnabled = (CheckBox)gvCategories.Rows[i].Cells[2].FindControl("chkEnabled");

                // Every checkbox starts unticked. It is locked for the target itself and for
                // SpecificField categories. It is also locked everywhere when the target is a
                // matrix master but the browsed parent is not.
                if ((_categories[i].Id == _associateCategoryId) || (_categories[i].Type == CategoryType.SpecificField) ||
                    (_parentCategory != null && _associateCategory.MatrixType == MatrixType.MatrixMaster && _parentCategory.MatrixType != MatrixType.MatrixMaster))
                {
                    chkEnabled.Checked = false;
                    chkEnabled.Enabled = false;
                } else {
                    chkEnabled.Checked = false;
                    chkEnabled.Enabled = true;
                }

                // Leaves, and matrix-master categories under a target that is not a master, cannot
                // be browsed into, so only their name is shown. Every other row gets a link built
                // from the target and that row's id.
                if (_categories[i].IsLeaf() ||
                    (_associateCategory.MatrixType != MatrixType.MatrixMaster && _categories[i].MatrixType == MatrixType.MatrixMaster))
                {
                    Label lbl = new Label();
                    // The row index makes each added control's ID unique within the grid.
                    lbl.ID = "lblCategory_" + i.ToString();
                    lbl.Text = _categories[i].Name;
                    gvCategories.Rows[i].Cells[1].Controls.Add(lbl);
                } else {
                    HyperLink lbl = new HyperLink();
                    lbl.ID = "lnkCategory_" + i.ToString();
                    lbl.Text = _categories[i].Name;
                    lbl.NavigateUrl = Navigation.GetAssociateSubCategoryPageUrl(_associateCategoryId, _categories[i].Id, false);

                    gvCategories.Rows[i].Cells[1].Controls.Add(lbl);
                }
            }
        }

        /// <summary>
        /// Returns to the target's category list without saving anything.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e) {
            Navigation.ShowCategoryList(_associateCategoryId);
        }
    }
}
