/*
 * Shows the categories linked above and below the category named by the catid query value in two
 * grids, and lets an admin enable, disable or delete each child link. The child grid is read one
 * page at a time, and its page index, sort column and sort direction are kept in view state so
 * they survive postbacks. Row commands change a CategoryBranch through the category service and
 * then rebind the child list. Each child row looks up its own branch to choose its link icon,
 * hidden flag and jump page name. The pager is wired in OnInit, before OnLoad binds it.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using VerticalPlatform.Core.Data;
using EvlaRix;
using EvlaRix.ModuleAdmin;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public class CategoryRelationshipControl : ControlBase
    {
        #region Constants
        /// <summary>
        /// These are the values stored in view state for SortOrder and passed to the service as the
        /// sort direction; the sorting handler switches between exactly these two.
        /// </summary>
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        #endregion

        #region Controls

        protected GridView gvRelatedParentCategories;
        protected GridView gvRelatedChildCategories;
        protected Pager PagerChildCategoryList;
        protected HtmlInputHidden hdnDisableSubcategoryId;
        protected HtmlInputHidden hdnCategoryBranchId;
        protected LinkButton lbtnDeleteLink;

        #endregion

        #region Services

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        #endregion

        #region Properties
        /// <summary>
        /// Id of the category being shown, read from catid; a missing or non-numeric value gives 0
        /// instead of an error. It is the parent side of every child branch lookup.
        /// </summary>
        private int CategoryId
        {
            get
            {
                int id = 0;
                int temp;
                if (int.TryParse(Request.QueryString["catid"], out temp))
                {
                    id = temp;
                }
                return id;
            }
        }
        /// <summary>
        /// Read from pcatid and defaults to 0 in the same way; it is only passed on in the child
        /// row links.
        /// </summary>
        private int ParentCategoryId
        {
            get
            {
                int id = 0;
                int temp;
                if (int.TryParse(Request.QueryString["pcatid"], out temp))
                {
                    id = temp;
                }
                return id;
            }
        }
        /// <summary>
        /// Read from gpcatid and defaults to 0; the parent row binding treats 0 as meaning no
        /// grandparent was given.
        /// </summary>
        private int GrandParentCategoryId
        {
            get
            {
                int id = 0;
                int temp;
                if (int.TryParse(Request.QueryString["gpcatid"], out temp))
                {
                    id = temp;
                }
                return id;
            }
            set
            {
                Request.QueryString["gpcatid"] = value.ToString(CultureInfo.InvariantCulture);
            }
        }
        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }
        /// <summary>
        /// The child grid's page number, kept in view state; it stays 1 until the pager sets it, so
        /// a first load shows the first page.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !String.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                return pageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }
        /// <summary>
        /// Sort direction for the child grid; the first read stores asc in view state, so later
        /// toggles start from a known value.
        /// </summary>
        private string SortOrder
        {
            get
            {
                if (ViewState["SortOrder"] == null)
                {
                    ViewState["SortOrder"] = AscendingSortOrderKey;
                    return AscendingSortOrderKey;
                }
                else
                    return (String)ViewState["SortOrder"];
            }
            set
            {
                ViewState["SortOrder"] = value;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// OnLoad has already bound the old page on this postback, so the list is read again with
        /// the newly clicked page index.
        /// </summary>
        protected void PagerChildCategoryList_PageIndexClick()
        {
            PageIndex = PagerChildCategoryList.CurrentPageNumber;
            DisplayChildCategories();
        }

        #endregion

        #region base method overrides

        /// <summary>
        /// The page size and click handler are set here, before OnLoad, so the pager's event is
        /// hooked up in time for postback event handling.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PagerChildCategoryList.RecordsPerPage = PageSize;
            PagerChildCategoryList.PageIndexClickEvent += new Pager.PageIndexClick(PagerChildCategoryList_PageIndexClick);
        }

        /// <summary>
        /// Both grids are rebound on every request, postbacks included, so any handler that changes
        /// data afterwards must rebind again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DisplayParentCategories();
            DisplayChildCategories();
        }

        #endregion

        private void DisplayParentCategories()
        {
            // Parents come from the category held in CategoryInfoModel, not from the catid value
            // used by the child grid.
            var parentCategories = _categoryService.GetParentCategories(CategoryInfoModel.CategoryTabInfo.Category.Id);
            gvRelatedParentCategories.DataSource = parentCategories;
            gvRelatedParentCategories.DataBind();
        }

        private void DisplayChildCategories()
        {
            // Sorting is by name until the sorting handler stores a column.
            string sortBy = ViewState["SortBy"] as string ?? "name";
            CategoryCollection childCategories = _categoryService.GetAllChildCategoriesByParentCategoryID(CategoryId, PageSize, PageIndex, sortBy, SortOrder);

            BindChildCategories(childCategories);
            // TotalCount holds the number of children across all pages, not only the rows bound
            // here, and the pager gets it before CreatePager builds its links.
            PagerChildCategoryList.TotalRecords = childCategories.TotalCount.Value;
            PagerChildCategoryList.CreatePager();
        }
        private void BindChildCategories(CategoryCollection childCategories)
        {
            gvRelatedChildCategories.DataSource = childCategories;
            gvRelatedChildCategories.DataBind();
        }
        #region master layout event handlers

        /// <summary>
        /// Only the two link commands are handled; any other command returns early. The argument
        /// must be the child category id, because int.Parse throws on non-numeric text.
        /// </summary>
        protected void gvRelatedChildCategories_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName != "ToggleLinkEnabled" && e.CommandName != "DeleteLink")
            {
                return;
            }
            int childCategoryId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
            CategoryBranch link = _categoryService.GetCategoryBranch(CategoryId, childCategoryId);
            if (e.CommandName == "ToggleLinkEnabled")
            {
                // Enabling a disabled link also clears Hidden so that the link comes back visible;
                // disabling leaves Hidden unchanged.
                if (link.Enabled == false)
                {
                    link.Enabled = true;
                    link.Hidden = false;
                }
                else
                {
                    link.Enabled = false;
                }
                _categoryService.SaveCategoryBranch(link);
            }
            else if (e.CommandName == "DeleteLink")
            {
                _categoryService.DeleteCategoryBranch(link);
            }
            // The grid is rebound because OnLoad bound it before this change was made.
            DisplayChildCategories();
        }
        /// <summary>
        /// Fills each parent row with the category id, its name and a link to that category's tab
        /// page.
        /// </summary>
        protected void gvRelatedParentCategories_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.Category cat = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Category;

                Literal categoryId = e.Row.FindControl("ltlCategoryId") as Literal;
                categoryId.Text = cat.Id.ToString(CultureInfo.InvariantCulture);

                HyperLink catLink = (HyperLink)e.Row.FindControl("ltlCategoryName");
                catLink.Text = cat.Name;

                //If Parent selected is for a superfamily then set the corresponding value to show the correct categoryHierarchy.
                if (GrandParentCategoryId == 0)
                {
                    // With no gpcatid, the first parent returned for this parent is used as the
                    // grandparent, or 0 when it has none.
                    var GrandCategories = _categoryService.GetParentCategoriesByChildCategoryId(cat.Id);
                    if (GrandCategories.Count > 0)
                    {
                        catLink.NavigateUrl = Navigation.GetCategoryTabPageUrlWithTab(GrandCategories[0].Id, cat.Id, 0, 0, 10);
                    }
                    else
                    {
                        catLink.NavigateUrl = Navigation.GetCategoryTabPageUrlWithTab(0, cat.Id, 0, 0, 10);
                    }
                }
                else
                {
                    catLink.NavigateUrl = Navigation.GetCategoryTabPageUrlWithTab(GrandParentCategoryId, cat.Id, 0, 0, 10);
                }
            }
        }
        /// <summary>
        /// Each child row fetches its own branch from catid to the child, so a page of N rows makes
        /// N extra service calls. The icon has three states: enabled and visible, enabled but
        /// hidden, or disabled.
        /// </summary>
        protected void gvRelatedChildCategories_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.Category cat = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Category;
                CategoryBranch link = _categoryService.GetCategoryBranch(CategoryId, cat.Id);

                Image linkStatus = (Image)e.Row.FindControl("imgLinkEnabledState");
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("catid", cat.Id.ToString(CultureInfo.InvariantCulture));
                param.Add("pcatid", CategoryId.ToString(CultureInfo.InvariantCulture));
                // The edit popup gets the child as catid and this category as pcatid, so it opens
                // on this single link.
                string popupUrl = Navigation.GetPopupNavigationUrl(PopupControl.EditCategoryRelationship, param);
                if (link.Enabled)
                {
                    if (link.Hidden == true)
                    {
                        linkStatus.ImageUrl = "~/Images/hiddenLink.png";
                    }
                    else
                    {
                        linkStatus.ImageUrl = "~/Images/link.png";
                        linkStatus.ToolTip = "Unlink category to parent category";
                    }
                }
                else
                {
                    linkStatus.ImageUrl = "~/Images/unlink.png";
                    linkStatus.ToolTip = "Link category to parent category";
                }

                Literal categoryId = e.Row.FindControl("ltlCategoryId") as Literal;
                categoryId.Text = cat.Id.ToString(CultureInfo.InvariantCulture);

                HyperLink catLink = (HyperLink)e.Row.FindControl("ltlCategoryName");
                catLink.Text = cat.Name;
                // The child link passes this category as the new parent and pcatid as the level
                // above it.
                catLink.NavigateUrl = Navigation.GetCategoryTabPageUrlWithTab(CategoryId, cat.Id, 0, ParentCategoryId, 10);

                HyperLink editLink = (HyperLink)e.Row.FindControl("editLink");
                editLink.NavigateUrl = popupUrl;

                CheckBox hidden = (CheckBox)e.Row.FindControl("hidden");
                hidden.Checked = link.Hidden;

                Literal jumpPageDisplayName = e.Row.FindControl("jumpPageDisplayName") as Literal;
                jumpPageDisplayName.Text = link.JumpPageDisplayName;
            }
        }

        /// <summary>
        /// The direction flips on every click, even when a different column is chosen. The column
        /// is stored so later rebinds keep it, and the current page is read again.
        /// </summary>
        protected void gvRelatedChildCategories_Sorting(object sender, GridViewSortEventArgs e)
        {
            if (SortOrder == AscendingSortOrderKey)
            {
                SortOrder = DescendingSortOrderKey;
            }
            else if (SortOrder == DescendingSortOrderKey)
            {
                SortOrder = AscendingSortOrderKey;
            }
            ViewState["SortBy"] = e.SortExpression;
            CategoryCollection childCategories = _categoryService.GetAllChildCategoriesByParentCategoryID(CategoryId, PageSize, PageIndex, e.SortExpression, SortOrder);
            BindChildCategories(childCategories);
        }
        #endregion
    }
}
