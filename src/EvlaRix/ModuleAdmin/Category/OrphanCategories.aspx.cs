/*
 * Shows, pages and searches the current admin site's categories in a grid. It lists either the
 * site's orphaned categories or the children of the parent category named by the "pcatid" query
 * value. OnInit sizes the pager and calls LoadOrphans on every request. LoadOrphans turns the
 * view-state PageIndex into a row range, fills _categories, binds the grid and hands the total to
 * the pager. gvOrphanCategories_DataBound then reads that same _categories collection to fill each
 * row's second cell. The search, cancel and pager handlers change state and call LoadOrphans
 * again, so a postback can bind the grid twice.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using WebAdmin = VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Controls;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public class OrphanCategories : PageBase
    {
        #region private fields
        private VerticalPlatform.Core.Services.CategoryService _categoryService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.CategoryService>();
        private CategoryCollection _categories;
        /// <summary>
        /// Never changed in the shown code; passed unchanged into every drill-down link URL.
        /// </summary>
        private int _associateCategoryId = -1;
        private VerticalPlatform.Core.Data.Entities.Category _parentCategory;
        /// <summary>
        /// Only set inside LoadOrphans, from the pcatid query value, so the check in OnInit sees
        /// whatever value it holds before LoadOrphans runs.
        /// </summary>
        private int _parentCategoryId;

        /// <summary>
        /// Set by the search and cancel handlers so LoadOrphans takes the orphan branch even when
        /// pcatid names a parent; LoadOrphans resets it to false after binding.
        /// </summary>
        private bool isSearchCategory = false;

        #endregion

        protected System.Web.UI.WebControls.Label lblTitle;
        protected HtmlInputHidden hdnParentName;
        protected HtmlGenericControl divCategorySearch;
        protected TextBox orphanCategoryName;
        protected RequiredFieldValidator rfvCategoryName;
        protected TextBox orphanCategoryId;
        protected RequiredFieldValidator rfvCategoryId;
        protected Button Search;
        protected Button CancelSearch;
        protected CompareValidator categoryIdValidator;
        protected GridView gvOrphanCategories;
        protected Pager PagerOrphanCategoryList;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ModuleAdmin; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Read; }
        }

        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// One-based page number kept in view state so it survives postbacks; a missing or empty
        /// entry reads as 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!Page.IsPostBack)
            {
                Title = "Orphan Categories";
                if (_parentCategoryId != 0)
                {
                   
                    _parentCategory = _categoryService.GetById(_parentCategoryId);
                    lblTitle.Text = "Child Categories of " + _parentCategory.Name;
                }
            }

            // Uses the same configured size as the row range in LoadOrphans, so the pager's pages
            // line up with the rows fetched.
            PagerOrphanCategoryList.RecordsPerPage = PageSize;
            PagerOrphanCategoryList.PageIndexClickEvent += new Pager.PageIndexClick(PagerOrphanCategoryList_PageIndexClick);

            // Runs before postback events are handled, so the search and pager handlers rebind
            // afterwards with their updated state.
            LoadOrphans();
        }

        /// <summary>
        /// handle the databound event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvOrphanCategories_DataBound(object sender, EventArgs e)
        {
            // Assumes grid row i shows _categories[i], which holds only while the rows and the
            // collection have the same count and order.
            for (int i = 0; i < _categories.Count; i++)
            {
                // Leaf categories and CrosstabsGrid categories get plain text; any other category
                // links back to this page with its Id as the parent to list.
                if ((_categories[i].IsLeaf() || _categories[i].MatrixType == MatrixType.CrosstabsGrid))
                {
                    System.Web.UI.WebControls.Label lbl = new System.Web.UI.WebControls.Label();
                    // The row index in the ID keeps each added control's ID unique on the page.
                    lbl.ID = "lblCategory_" + i;
                    lbl.Text = _categories[i].Name;
                    gvOrphanCategories.Rows[i].Cells[1].Controls.Add(lbl);
                }
                else
                {
                    System.Web.UI.WebControls.HyperLink hl = new System.Web.UI.WebControls.HyperLink();
                    hl.ID = "lnkCategory_" + i;
                    hl.Text = _categories[i].Name;
                    hl.NavigateUrl =  Navigation.GetOrphanCategoryPageUrl(_associateCategoryId, _categories[i].Id, false);
                    gvOrphanCategories.Rows[i].Cells[1].Controls.Add(hl);
                }
            }
        }

        private void LoadOrphans()
        {
            int start;
            int end;

            int searchCategoryId = 0;
            string orphanCategoryname = null;
            // Empty boxes mean no filter: a null name and an Id of 0 are passed to the service.
            if (!string.IsNullOrEmpty(orphanCategoryName.Text))
            {
                orphanCategoryname = orphanCategoryName.Text;
            }
            if (!string.IsNullOrEmpty(orphanCategoryId.Text))
            {
                // Convert.ToInt32 throws a FormatException if the box holds non-numeric text.
                searchCategoryId = Convert.ToInt32(orphanCategoryId.Text, CultureInfo.InvariantCulture);
            }

            // Builds an inclusive one-based row range; with a page size of 20 and PageIndex 3,
            // start is 41 and end is 60.
            if (PageIndex > 1)
            {
                start = ((PageIndex - 1) * Configuration.GetDefaultPageSize()) + 1;
                end = PageIndex * Configuration.GetDefaultPageSize();
            }
            else
            {
                start = 1;
                end = Configuration.GetDefaultPageSize();
            }

            // The orphan branch is taken when pcatid is missing or 0, or when a search was just
            // requested; int.Parse throws on a non-numeric pcatid.
            if ((string.IsNullOrEmpty(Request.QueryString["pcatid"]) ||
                (int.Parse(Request.QueryString["pcatid"], CultureInfo.InvariantCulture) == 0)) || isSearchCategory)
            {
                // Without an isoc value, the orphan query can fall back to an ancestor search;
                // with one, only the plain query runs.
                if(String.IsNullOrEmpty(Request.QueryString["isoc"]))
                {
                    _categories = _categoryService.GetOrphanedCategoriesBySiteIdPagedList(AdminContext.Current.Site.Id, start, end, searchCategoryId, orphanCategoryname);
                    lblTitle.Text = "Orphan Categories";

                    //here i want to make a search on the basis of parent and search criteria
                    if (_categories.Count == 0)
                    {
                        // When the direct search finds nothing, this looks up to three levels of
                        // ancestors of searchCategoryId. At each ancestor it queries orphans by
                        // that ancestor's Id and name. If C's parent B yields no rows but B's
                        // parent A does, the result becomes the single category C.
                        CategoryCollection parentCategoryCollection = _categoryService.GetParentCategoriesByChildCategoryId(searchCategoryId);
                        if (parentCategoryCollection.Count > 0)
                        {
                            foreach (var parentCategory in parentCategoryCollection)
                            {
                                _categories = _categoryService.GetOrphanedCategoriesBySiteIdPagedList(AdminContext.Current.Site.Id, start, end, parentCategory.Id, parentCategory.Name);
                                if (_categories.Count > 0)
                                {
                                    VerticalPlatform.Core.Data.Entities.Category cat = _categoryService.GetById(searchCategoryId);
                                    if (cat != null)
                                    {
                                        // The paged result is replaced by the searched category
                                        // itself, so the grid shows just that one category.
                                        _categories.Clear();
                                        _categories.Add(cat);
                                    }
                                    break;
                                }
                                else
                                {
                                    // Emptied before going one level up, so that if this ancestor
                                    // has no parents, the count check below stays at 0 and the
                                    // outer loop moves on.
                                    _categories.Clear();
                                    CategoryCollection childParentCategoryCollection = _categoryService.GetParentCategoriesByChildCategoryId(parentCategory.Id);
                                    foreach (var chilparentCategory in childParentCategoryCollection)
                                    {
                                        _categories = _categoryService.GetOrphanedCategoriesBySiteIdPagedList(AdminContext.Current.Site.Id, start, end, chilparentCategory.Id, chilparentCategory.Name);
                                        if (_categories.Count > 0)
                                        {
                                            VerticalPlatform.Core.Data.Entities.Category cat = _categoryService.GetById(searchCategoryId);
                                            if (cat != null)
                                            {
                                                _categories.Clear();
                                                _categories.Add(cat);
                                            }


                                            break;
                                        }
                                        else
                                        {
                                            // Same one-level-up step as above, at the second
                                            // ancestor level.
                                            _categories.Clear();
                                            CategoryCollection childParentCategoryCollection1 = _categoryService.GetParentCategoriesByChildCategoryId(chilparentCategory.Id);
                                            foreach (var chilparentCategory1 in childParentCategoryCollection1)
                                            {
                                                _categories = _categoryService.GetOrphanedCategoriesBySiteIdPagedList(AdminContext.Current.Site.Id, start, end, chilparentCategory1.Id, chilparentCategory1.Name);
                                                if (_categories.Count > 0)
                                                {
                                                    VerticalPlatform.Core.Data.Entities.Category cat = _categoryService.GetById(searchCategoryId);
                                                    if (cat != null)
                                                    {
                                                        _categories.Clear();
                                                        _categories.Add(cat);
                                                    }
                                                    break;
                                                }

                                            }
                                            // Passes a match found at the deepest level out
                                            // through the enclosing loop.
                                            if (_categories.Count > 0)
                                                break;
                                        }

                                    }
                                    // Stops the outer loop once any level has produced a result.
                                    if (_categories.Count > 0)
                                        break;
                                }

                            }
                        }
                    }
                }
                else
                {
                    _categories = _categoryService.GetOrphanedCategoriesBySiteIdPagedList(AdminContext.Current.Site.Id, start, end, searchCategoryId, orphanCategoryname);
                }

                
            }
            else
            {
                // Parent branch: pages through the children of the category given in the query
                // string.
                _parentCategoryId = int.Parse(Request.QueryString["pcatid"], CultureInfo.InvariantCulture);
                _categories = _categoryService.GetAllChildCategoriesByCategoryIdPageList(_parentCategoryId, start, end);
            }
            gvOrphanCategories.DataSource = _categories;
            gvOrphanCategories.DataBind();
            // TotalCount is nullable; .Value throws an InvalidOperationException if the service
            // left it unset.
            PagerOrphanCategoryList.TotalRecords = _categories.TotalCount.Value;
            PagerOrphanCategoryList.CreatePager();

            // Cleared so that a later call in the same request, such as a pager click, honours
            // pcatid again.
            isSearchCategory = false;
        }


        #region Event Handler
        protected void PagerOrphanCategoryList_PageIndexClick()
        {
            // Stores the clicked page number in view state before reloading, so LoadOrphans
            // computes the new row range.
            PageIndex = PagerOrphanCategoryList.CurrentPageNumber;
            LoadOrphans();
        }
        #endregion

        protected void Search_Click(object sender, EventArgs e)
        {
            // PageIndex is left as it is, so the search uses the current page's row range.
            isSearchCategory = true;
            LoadOrphans();
        }

        protected void CancelSearch_Click(object sender, EventArgs e)
        {
            // Clearing both boxes makes LoadOrphans run with no name or Id filter, listing all
            // orphans again.
            orphanCategoryName.Text = string.Empty;
            orphanCategoryId.Text = string.Empty;
            isSearchCategory = true;
            LoadOrphans();
        }
    }
}
