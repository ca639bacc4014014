namespace EvlaRix.ModuleAdmin.Category
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Transactions;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	using AjaxControlToolkit;

	using VerticalPlatform.Admin.Web;
	using VerticalPlatform.Admin.Web.UI;
	using VerticalPlatform.Core;
	using VerticalPlatform.Core.Data;
	using VerticalPlatform.Core.Data.Collections;
	using VerticalPlatform.Core.Data.CompositeEntities;
	using VerticalPlatform.Core.Data.Entities;
	using VerticalPlatform.Core.Services;
	using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
	using VerticalPlatform.Messaging;
	using EvlaRix.Helpers;
	using VP.Rapid.Application.Tasks;
	using VP.Rapid.Domain.Tasks;

	using Task = VP.Rapid.Domain.Tasks.Task;

	/// <summary>
	/// Category list.
	/// </summary>
	public class CategoryList : PageBase
	{
		/// <summary>
		/// Ascending sort order key.
		/// </summary>
		private const string AscendingSortOrderKey = "asc";

		/// <summary>
		/// Descending sort order key.
		/// </summary>
		private const string DescendingSortOrderKey = "desc";

		/// <summary>
		/// Temporary folder name
		/// </summary>
		private const string TempFolderName = "TemporaryFiles";

		/// <summary>
		/// Temp folder path
		/// </summary>
		private const string TempFolderPath = "~/ModuleAdmin/Category";

		/// <summary>
		/// Template file name
		/// </summary>
		private const string TemplateFileName = "ProductBook";

		/// <summary>
		/// URL Pattern
		/// </summary>
		private const string UrlPattern = @"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";

		/// <summary>
		/// Excel header row
		/// </summary>
		private const int ProductExcelHeaderRow = 1;

		/// <summary>
		/// Product name column
		/// </summary>
		private const string ProductNameColumn = "Product Name";

		/// <summary>
		/// Catalog number column
		/// </summary>
		private const string CatalogNumberColumn = "Catalog Number";

		/// <summary>
		/// Url name column
		/// </summary>
		private const string UrlNameColumn = "Url Name";

		/// <summary>
		/// Url column
		/// </summary>
		private const string UrlColumn = "Url";

		/// <summary>
		/// Product id column
		/// </summary>
		private const string ProductIdColumn = "Product Id";

		/// <summary>
		/// Rank column
		/// </summary>
		private const string RankColumn = "Rank";

		/// <summary>
		/// All products report key
		/// </summary>
		private const string AllProductsReportKey = "AllProducts";

		/// <summary>
		/// Live products report key
		/// </summary>
		private const string LiveProductsReportKey = "LiveProducts";

		/// <summary>
		/// The date format.
		/// </summary>
		private readonly string dateFormat = "MM/dd/yyyy";

		/// <summary>
		/// Category service
		/// </summary>
		private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

		/// <summary>
		/// Contact service
		/// </summary>
		private ContactService _contactService = ServiceFactory.CreateService<ContactService>();

		/// <summary>
		/// A reference to the parent category
		/// </summary>
		private VerticalPlatform.Core.Data.Entities.Category _parentCategory;

		/// <summary>
		/// Label control reference.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblTitle;

		/// <summary>
		/// Hidden field for holding parent category name
		/// </summary>
		protected HtmlInputHidden hdnParentName;

		/// <summary>
		/// Panel reference.
		/// </summary>
		protected Panel pnlcategoryList;

		/// <summary>
		/// Category search div reference
		/// </summary>
		protected HtmlGenericControl divCategorySearch;

		/// <summary>
		/// Category name reference
		/// </summary>
		protected TextBox txtCategoryName;

		/// <summary>
		/// Category id reference
		/// </summary>
		protected TextBox txtCategoryId;

		/// <summary>
		/// Search button reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnSearch;

		/// <summary>
		/// Cancel search reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnCancelSearch;

		/// <summary>
		/// Add category button reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnAddCategory;

		/// <summary>
		/// Category list grid reference.
		/// </summary>
		protected GridView gvCategoryList;

		/// <summary>
		/// Pager reference.
		/// </summary>
		protected Pager PagerCategoryList;

		/// <summary>
		/// Message label reference
		/// </summary>
		protected System.Web.UI.WebControls.Label lblMessage;

		/// <summary>
		/// Back button reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnBack;

		/// <summary>
		/// Associate subcategory button reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnAssociate;

		/// <summary>
		/// Associate orphaned category button reference.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnAssociateOrphaned;

		/// <summary>
		/// disable subcategory reference.
		/// </summary>
		protected HtmlInputHidden hdnDisableSubcategoryId;

		/// <summary>
		/// Hidden category link id.
		/// </summary>
		protected HtmlInputHidden hdnCategoryBranchId;

		/// <summary>
		/// Delete link reference.
		/// </summary>
		protected LinkButton lbtnDeleteLink;

		/// <summary>
		/// Product Panel
		/// </summary>
		protected Panel pnlProduct;

		/// <summary>
		/// Hidden field for holding category id for excel functionalities
		/// </summary>
		protected HtmlInputHidden hdnExcelCategoryId;

		/// <summary>
		/// Download tab link
		/// </summary>
		protected HtmlAnchor downloadTabLink;

		/// <summary>
		/// Upload tab link
		/// </summary>
		protected HtmlAnchor uploadTabLink;

		/// <summary>
		/// Download tab
		/// </summary>
		protected HtmlGenericControl downloadTab;

		/// <summary>
		/// Download excel
		/// </summary>
		protected HtmlTableRow DownloadExcelRow1;

		/// <summary>
		/// Excel format file can be downloaded
		/// </summary>
		protected RadioButton rdbXlsx;

		/// <summary>
		/// Excel format file can be downloaded
		/// </summary>
		protected RadioButton rdbXls;

		/// <summary>
		/// Product download header
		/// </summary>
		protected HtmlGenericControl ProductDownloadHeader;

		/// <summary>
		/// Download product table
		/// </summary>
		protected HtmlTable ProductDownload;

		/// <summary>
		/// Excel report row
		/// </summary>
		protected HtmlTableRow DownloadExcelRow2;

		/// <summary>
		/// Download All Products button
		/// </summary>
		protected System.Web.UI.WebControls.Button btnDownloadExcelReportAllProducts;

		/// <summary>
		/// Download All Live Products button
		/// </summary>
		protected System.Web.UI.WebControls.Button btnDownloadExcelReportAllLiveProducts;

		/// <summary>
		/// Label to place message
		/// </summary>
		protected Literal ltlSuccessUpload;

		/// <summary>
		/// Template download header
		/// </summary>
		protected HtmlGenericControl TemplateDownloadHeader;

		/// <summary>
		/// Download template table
		/// </summary>
		protected HtmlTable TemplateDownload;

		/// <summary>
		/// Template download row
		/// </summary>
		protected HtmlTableRow DownloadExcelRow3;

		/// <summary>
		/// Product status group
		/// </summary>
		protected RadioButtonList productStatusGroup;

		/// <summary>
		/// Download simplified row
		/// </summary>
		protected HtmlTableRow DownloadExcelRow4;

		/// <summary>
		/// Download simplified excel file
		/// </summary>
		protected CheckBox downloadSimplified;

		/// <summary>
		/// Download excel row
		/// </summary>
		protected HtmlTableRow DownloadExcelRow5;

		/// <summary>
		/// Button to download the product book
		/// </summary>
		protected System.Web.UI.WebControls.Button btnDownloadExcel;

		/// <summary>
		/// Upload tab
		/// </summary>
		protected HtmlGenericControl uploadTab;

		/// <summary>
		/// Table row to hold upload row
		/// </summary>
		protected HtmlTableCell UploadExcelRow;

		/// <summary>
		/// File upload
		/// </summary>
		protected FileUpload fuProductExcel;

		/// <summary>
		/// Upload excel button
		/// </summary>
		protected System.Web.UI.WebControls.Button btnUploadExcel;

		/// <summary>
		/// Product save cancel
		/// </summary>
		protected System.Web.UI.WebControls.Button btnCancelProduct;

		/// <summary>
		/// The subsystem might not be null
		/// </summary>
		protected override VerticalPlatform.Core.Data.Entities.AdminSubsystem Subsystem
		{
			get { return VerticalPlatform.Core.Data.Entities.AdminSubsystem.Catalog; }
		}

		/// <summary>
		/// The operation might not be null.
		/// </summary>
		protected override VerticalPlatform.Core.Data.Entities.AdminOperation Operation
		{
			get { return VerticalPlatform.Core.Data.Entities.AdminOperation.List; }
		}

		/// <summary>
		/// Gets sort order.
		/// </summary>
		/// <value>Sort order to be maintained in view state.</value>
		private string SortOrder
		{
			get
			{
				// The default is written back to ViewState, so later reads return the stored key.
				if (this.ViewState["SortOrder"] == null)
				{
					this.ViewState["SortOrder"] = AscendingSortOrderKey;
					return AscendingSortOrderKey;
				}

				return (string)this.ViewState["SortOrder"];
			}

			set { this.ViewState["SortOrder"] = value; }
		}

		/// <summary>
		/// CategoryId.
		/// </summary>
		/// <value>CategoryId to be maintained in view state.</value>
		private int CategoryId
		{
			// 0 means the trunk level. Any other value is the parent category whose children are
			// listed.
			get
			{
				if (this.ViewState["CategoryId"] == null)
				{
					return 0;
				}

				return (int)this.ViewState["CategoryId"];
			}

			set { this.ViewState["CategoryId"] = value; }
		}

		/// <summary>
		/// Search CategoryId.
		/// </summary>
		/// <value>Search CategoryId to be maintained in view state.</value>
		private int SearchCategoryId
		{
			// A value above 0 switches DisplayCategoryList into search mode, which shows only that
			// single category.
			get
			{
				if (this.ViewState["SearchCategoryId"] == null)
				{
					return 0;
				}

				return (int)this.ViewState["SearchCategoryId"];
			}

			set { this.ViewState["SearchCategoryId"] = value; }
		}

		/// <summary>
		/// Gets or sets parent category id list
		/// When a parent category is selected it's id should be maintained in a stack in this property.
		/// </summary>
		private Stack<int> ParentCategoryIdList
		{
			// The stack lives in Session, unlike the ViewState properties, so the drill-down path
			// survives redirects between category list pages. Each level pushes its id, and the
			// bottom entry is the trunk.
			get
			{
				if (this.Session["CategoryList.ParentCategoryIdList"] != null)
				{
					return (Stack<int>)this.Session["CategoryList.ParentCategoryIdList"];
				}

				this.Session["CategoryList.ParentCategoryIdList"] = new Stack<int>();
				return (Stack<int>)this.Session["CategoryList.ParentCategoryIdList"];
			}

			set { this.Session["CategoryList.ParentCategoryIdList"] = value; }
		}

		/// <summary>
		/// Gets PageSize value to be used in pager.
		/// </summary>
		/// <value>PageSize to be to be used in pager.</value>
		private int PageSize
		{
			get { return Configuration.GetDefaultPageSize(); }
		}

		/// <summary>
		/// Gets PageIndex value to be used in pager.
		/// </summary>
		/// <value>PageIndex to be to be used in pager.</value>
		private int PageIndex
		{
			// The page index is one-based and defaults to 1 when nothing has been stored.
			get
			{
				int pageIndex = 1;
				if (this.ViewState["PageIndex"] != null && !string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
				{
					pageIndex = Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
				}

				return pageIndex;
			}

			set { this.ViewState["PageIndex"] = value; }
		}

		/// <summary>
		/// Initialize Add button visibility.
		/// </summary>
		/// <param name="e">
		/// The event arguments.
		/// </param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Create permission is checked separately from the List operation that this page
			// declares.
			if (!AdminContext.IsAuthorized(this.Subsystem, AdminOperation.Create))
			{
				this.btnAddCategory.Visible = false;
			}
		}

		/// <summary>
		/// Loads Category list.
		/// </summary>
		/// <param name="e">
		/// The event arguments.
		/// </param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!this.Page.IsPostBack)
			{
				this.Title = "Category List";

				// Invoked from Parent Category Tab.
				if (!string.IsNullOrEmpty(this.Request.QueryString["catid"]))
				{
					// int.Parse throws on a non-numeric catid. An empty or missing catid leaves
					// CategoryId at its ViewState value, which is 0 on a first load.
					this.CategoryId = int.Parse(this.Request.QueryString["catid"], CultureInfo.InvariantCulture);
				}

				// if 0, it is invoked from category module's Category List
				if (this.CategoryId == 0)
				{
					// The setter stores null, and the next read of ParentCategoryIdList creates a
					// fresh empty stack. Opening the trunk list therefore drops any earlier
					// drill-down path kept in session.
					this.ParentCategoryIdList = null;
				}

				// if child node, set parent category id list
				if ((this.ParentCategoryIdList.Count == 0 || this.ParentCategoryIdList.Peek() != this.CategoryId) && this.CategoryId != 0)
				{
					this.ParentCategoryIdList.Push(this.CategoryId);
				}

				// Display download/upload tab
				this.DisplayUploadDownloadPanel(false);
			}

			// Bind grid
			this.PagerCategoryList.RecordsPerPage = this.PageSize;
			// Event wiring is not kept between requests, so the handler is attached on every load,
			// including postbacks. Without it, pager clicks would not update PageIndex or rebind.
			this.PagerCategoryList.PageIndexClickEvent += this.PagerCategoryList_PageIndexClick;
			// The grid is rebound on every request, before the postback event handlers run. This
			// recreates the per-row ConfirmButtonExtender controls added in
			// gvCategoryList_RowDataBound. Handlers that change data call DisplayCategoryList
			// again to show the result.
			this.DisplayCategoryList();

			this.RegisterClientScriptForUploadProduct();
		}

		/// <summary>
		/// Base on page clicks data grid will be binded.
		/// </summary>
		protected void PagerCategoryList_PageIndexClick()
		{
			this.PageIndex = this.PagerCategoryList.CurrentPageNumber;
			this.DisplayCategoryList();
		}

		/// <summary>
		/// This method will return the catid of the grandpa of a node
		/// </summary>
		/// <returns>
		/// Integer value
		/// </returns>
		private int GetGrandParentCategoryId()
		{
			if (this.ParentCategoryIdList.Count > 0)
			{
				// Stack<int>.ToArray lists the top of the stack first. After pushes of 10, 20 and
				// 30 the array is [30, 20, 10], so index 1 is 20, the entry just below the current
				// category. With fewer than two entries the result is 0.
				int[] tempArray = this.ParentCategoryIdList.ToArray();
				if (tempArray.Length > 1)
				{
					return tempArray[1];
				}
			}
			return 0;
		}

		/// <summary>
		/// This method will give the trunk category id of any node
		/// </summary>
		/// <returns>
		/// Integer Value
		/// </returns>
		private int GetTrunkCategoryId()
		{
			if (this.ParentCategoryIdList.Count > 0)
			{
				// The bottom of the stack is the last array element, and it is the first id
				// pushed. After pushes of 10, 20 and 30 the trunk id is 10. An empty stack gives
				// 0.
				int[] tempArr = this.ParentCategoryIdList.ToArray();
				return tempArr[tempArr.Length - 1];
			}
			else
				return 0;
		}

		/// <summary>
		/// Display category list in grid.
		/// </summary>
		private void DisplayCategoryList()
		{
			CategoryCollection categories = new CategoryCollection();

			// Display list of categories based on search
			if (this.SearchCategoryId > 0)
			{
				// Load the category
				VerticalPlatform.Core.Data.Entities.Category category = this._categoryService.GetById(this.SearchCategoryId);

				if (category != null)
				{
					categories.Add(category);
					categories.TotalCount = 1;

					// is child category
					if (category.IsChild())
					{
						this.btnBack.Visible = true;
					}
					else
					{
						this.btnBack.Visible = false;
					}
				}

				this.btnAddCategory.Visible = false;
				this.btnAssociate.Visible = false;
				this.btnAssociateOrphaned.Visible = false;
				this.lblTitle.Text = string.Empty;
				this.btnCancelSearch.Visible = true;
			} // Trunk level if 0
			else if (this.CategoryId == 0)
			{
				this.SortOrder = AscendingSortOrderKey;
				string orderBy = "name";
				categories = this._categoryService.GetTrunkCategoryBySiteIdPageList(AdminContext.Current.Site.Id, this.PageSize, this.PageIndex, orderBy, this.SortOrder);
				this.btnAssociate.Visible = false;
				this.btnAssociateOrphaned.Visible = false;
				this.hdnParentName.Value = string.Empty;
				this.lblTitle.Text = "Trunk Level Categories";

				this.btnBack.Visible = false;
				this.btnCancelSearch.Visible = false;
			}
			else
			{ // Parent level
				// Load parent category
				this.SortOrder = AscendingSortOrderKey;
				string orderBy = "name";
				this._parentCategory = this._categoryService.GetById(this.CategoryId);
				this.hdnParentName.Value = this._parentCategory.Name;
				this.lblTitle.Text = "Child Categories of " + this._parentCategory.Name;
				categories = this._categoryService.GetAllCategoryByParentCategoryIdPageList(this.CategoryId, this.PageSize, this.PageIndex, orderBy, this.SortOrder);

				// check if subcategories can be added to the current category
				this.btnAssociate.Visible = true;

				if (this._parentCategory.MatrixType == MatrixType.Dynamic)
				{
					this.btnAssociateOrphaned.Visible = false;
				}
				else
				{
					this.btnAssociateOrphaned.Visible = true;
				}

				this.btnCancelSearch.Visible = false;
			}

			this.BindCategoryGrid(categories);
			this.PagerCategoryList.TotalRecords = categories.TotalCount.Value;
			this.PagerCategoryList.CreatePager();

			// Check if the column is top level and hide sortOrder column and Header
			if (this.CategoryId == 0)
			{
				// Column 1 holds the sort order, which is hidden at trunk level. Column 4 is only
				// ever made visible here.
				this.gvCategoryList.Columns[1].Visible = false;
			}
			else
			{
				this.gvCategoryList.Columns[1].Visible = true;
				this.gvCategoryList.Columns[4].Visible = true;
			}
		}

		/// <summary>
		/// Data bind Category grid.
		/// </summary>
		/// <param name="categories">List of categories.</param>
		private void BindCategoryGrid(CategoryCollection categories)
		{
			this.gvCategoryList.DataSource = categories;
			this.gvCategoryList.DataBind();
		}

		/// <summary>
		/// Navigate to edit page for add.
		/// </summary>
		/// <param name="sender">An object that represents the source of the event.</param>
		/// <param name="e">Instance containing the event data.</param>
		protected void btnAddCategory_Click(object sender, EventArgs e)
		{
			this.ShowEditPage(this.CategoryId);
		}

		/// <summary>
		/// The method will redirect the page to the category tab page.
		/// </summary>
		/// <param name="parentCategoryId">The parent category Id value</param>
		private void ShowEditPage(int parentCategoryId)
		{
			// The category id 0 opens the tab page for a new category under parentCategoryId.
			// Trunk and grandparent ids come from the session stack.
			string url = Navigation.GetCategoryTabPageUrl(parentCategoryId, 0, this.GetTrunkCategoryId(), this.GetGrandParentCategoryId());

			// Redirect to edit page.
			this.Response.Redirect(url);
		}

		/// <summary>
		/// Redirects to the associate subcategory page.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event args.</param>
		protected void btnAssociate_Click(object sender, EventArgs e)
		{
			string url = Navigation.GetAssociateSubCategoryPageUrl(this.CategoryId, 0, false);

			// Redirect to Associate Subcategory page.
			this.Response.Redirect(url);
		}

		/// <summary>
		/// Adds enabled and delete confirms alerts to grid rows.
		/// </summary>
		/// <param name="sender">The grid</param>
		/// <param name="e">Grid view row event args.</param>
		protected void gvCategoryList_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				VerticalPlatform.Core.Data.Entities.Category category = (VerticalPlatform.Core.Data.Entities.Category)e.Row.DataItem;

				// link enabled/disabled state
				if (this.CategoryId != 0)
				{
					// This makes one branch lookup per row. The branch holds the per-parent sort
					// order and the link state between this parent and the row's category.
					CategoryBranch categoryBranch = this._categoryService.GetCategoryBranch(this.CategoryId, category.Id);
					Image imgLinkEnabledState = (Image)e.Row.FindControl("imgLinkEnabledState");
					Label lblSortOrder = (Label)e.Row.FindControl("lblSortOrder");

					// Populate Sort Order links
					if (categoryBranch != null)
					{
						// At child level the sort order shown belongs to the parent-child branch.
						// At trunk level, further down, the category's own SortOrder is shown and
						// the edit link is hidden.
						lblSortOrder.Text = categoryBranch.SortOrder.ToString(CultureInfo.InvariantCulture);
						Dictionary<string, string> sortOrderParameters = new Dictionary<string, string>();
						sortOrderParameters.Add("catid", this.CategoryId.ToString(CultureInfo.InvariantCulture));
						sortOrderParameters.Add("sci", category.Id.ToString(CultureInfo.InvariantCulture));
						sortOrderParameters.Add("so", categoryBranch.SortOrder.ToString(CultureInfo.InvariantCulture));
						HyperLink sortOrderLinkQueryString = (HyperLink)e.Row.FindControl("lnkEditSortOrder");
						sortOrderLinkQueryString.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CategoryToCategorySortOrder, sortOrderParameters);
					}

					if (categoryBranch != null && categoryBranch.Enabled)
					{
						if (categoryBranch.Hidden)
						{
							imgLinkEnabledState.ImageUrl = "~/Images/hiddenLink.png";
							imgLinkEnabledState.ToolTip = "Show category to parent category relationship";
						}
						else
						{
							Dictionary<string, string> parameters = new Dictionary<string, string>();
							parameters.Add("catid", category.Id.ToString(CultureInfo.InvariantCulture));
							parameters.Add("pcatid", this.CategoryId.ToString(CultureInfo.InvariantCulture));
							string categoryLinkPopupUrl = Navigation.GetPopupNavigationUrl(PopupControl.EditCategoryRelationship, parameters);
							HyperLink linkStatsLinkPopup = (HyperLink)e.Row.FindControl("lnkLinkState");
							linkStatsLinkPopup.Visible = true;
							linkStatsLinkPopup.NavigateUrl = categoryLinkPopupUrl;
							LinkButton lbtlinkEnabledState = (LinkButton)e.Row.FindControl("lbtnLinkEnabled");
							lbtlinkEnabledState.Visible = false;
						}
					}
					else
					{
						imgLinkEnabledState.ImageUrl = "~/Images/unlink.png";
						imgLinkEnabledState.ToolTip = "Link category to parent category";
					}
				}

				//// Disable/Enable category
				Image imgEnabledState = (Image)e.Row.FindControl("imgEnabledState");
				if (category.Enabled)
				{
					imgEnabledState.ImageUrl = "~/Images/enable.png";
					imgEnabledState.ToolTip = "Disable category";

					// Enabled confirm alert
					LinkButton enableLink = e.Row.FindControl("lbtnEnabled") as LinkButton;
					ConfirmButtonExtender cbe = new ConfirmButtonExtender();
					// The extender ID includes the row index, so each row gets its own extender in
					// the first cell.
					cbe.ID = "cbe_" + e.Row.RowIndex;
					cbe.TargetControlID = enableLink.ID;
					cbe.ConfirmText = "Are you sure you want to disable the category";
					e.Row.Cells[0].Controls.Add(cbe);
				}
				else
				{
					imgEnabledState.ImageUrl = "~/Images/disable.png";
					imgEnabledState.ToolTip = "Enable category";

					// Enabled confirm alert
					string message = "To enable the category, at least one of the following conditions should be met." + "\n" + "\n" + "1) Category has enabled products" + "\n" + "2) Category has enabled associated vendors" + "\n" + "3) Category has an external URL" + "\n" + "4) Category has enabled fixed guided browse";
					LinkButton enableLink = e.Row.FindControl("lbtnEnabled") as LinkButton;
					ConfirmButtonExtender cbe = new ConfirmButtonExtender();
					cbe.ID = "cbe_" + e.Row.RowIndex;
					cbe.TargetControlID = enableLink.ID;
					cbe.ConfirmText = message;
					e.Row.Cells[0].Controls.Add(cbe);
				}

				// Populate category id and name
				Literal ltlCategoryId = (Literal)e.Row.FindControl("ltlCategoryId");
				ltlCategoryId.Text = category.Id.ToString(CultureInfo.InvariantCulture);
				Literal ltlCategoryName = (Literal)e.Row.FindControl("ltlCategoryName");
				if (category.IsLeaf())
				{
					// Literal text is rendered without encoding, so the name is HTML-encoded here.
					// Non-leaf categories link to their own child list instead of showing plain
					// text.
					ltlCategoryName.Text = this.Server.HtmlEncode(category.Name);
				}
				else
				{
					string categoryListUrl = this.ResolveUrl(Navigation.GetCategoryListUrl(category.Id));
					ltlCategoryName.Text = string.Format(CultureInfo.InvariantCulture, "<a href=\"{0}\">{1}</a>", categoryListUrl, this.Server.HtmlEncode(category.Name));
				}

				// SortOrder label
				if (category.IsTrunk())
				{
					Label lblSortOrder = (Label)e.Row.FindControl("lblSortOrder");
					lblSortOrder.Text = category.SortOrder.ToString(CultureInfo.InvariantCulture);
					HyperLink sortOrderLinkQueryString = (HyperLink)e.Row.FindControl("lnkEditSortOrder");
					sortOrderLinkQueryString.Visible = false;
				}

				// Products link
				HyperLink lnkProducts = (HyperLink)e.Row.FindControl("lnkProducts");

				// Vendor link
				HyperLink lnkVendor = (HyperLink)e.Row.FindControl("lnkAssociateVendor");

				// Lead Form link
				HyperLink lnkLeadForm = (HyperLink)e.Row.FindControl("lnkLeadForm");

				// Action List
				HyperLink lnkActionList = (HyperLink)e.Row.FindControl("lnkActionList");

				// Set these nodes only when the node is a leaf node
				if (category.IsLeaf())
				{
					// _parentCategory has not been loaded yet at trunk level or in search mode, so
					// it is fetched by CategoryId. Product and lead-form links are enabled only
					// when a parent is found and its matrix type is not Dynamic.
					if (this._parentCategory == null)
					{
						// Get category to check the matrix type
						this._parentCategory = this._categoryService.GetById(this.CategoryId);
					}

					// Set Product Url
					if (this._parentCategory != null && this._parentCategory.MatrixType != MatrixType.Dynamic)
					{
						lnkProducts.Enabled = true;
						lnkProducts.NavigateUrl = Navigation.GetProductsListPageUrl(category.Id, 0, 0, 0);

						// Set lead type link
						lnkLeadForm.Enabled = true;
						lnkLeadForm.NavigateUrl = Navigation.GetLeadTypePageUrl(ContentType.Catalog, category.Id);
						lnkLeadForm.ToolTip = "Design lead form at category level.";
					}

					// Tool tip for associate vendor
					lnkVendor.ToolTip = "Associate Vendor";

					// Set vendor url
					this.SetAssociateVendorPopupUrl(lnkVendor, category.Id);

					// Set action list popup link
					this.SetActionListPopupUrl(lnkActionList, category.Id);
					lnkActionList.ToolTip = "Set Actions at Category Level";
				}
				else
				{  // Disable not to navigate
					lnkProducts.Enabled = false;
					lnkVendor.Enabled = false;
					lnkLeadForm.Enabled = false;
					lnkActionList.Enabled = false;
				}

				// Edit link
				HyperLink lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
				lnkEdit.NavigateUrl = Navigation.GetCategoryTabPageUrl(this.CategoryId, category.Id, 0, 0);

				// Format and populate date
				Label lblCreatedDate = e.Row.FindControl("lblCreatedDate") as Label;
				// Under CurrentCulture, the '/' in "MM/dd/yyyy" is replaced by the culture's date
				// separator.
				lblCreatedDate.Text = category.Created.ToString(this.dateFormat, CultureInfo.CurrentCulture);
				Label lblModifiedDate = e.Row.FindControl("lblModifiedDate") as Label;
				lblModifiedDate.Text = category.Modified.ToString(this.dateFormat, CultureInfo.CurrentCulture);

				// Show Upload/Download product in excel
				if (category.IsLeaf())
				{
					Image imgUploadDownload = (Image)e.Row.FindControl("imgUploadDownload");
					imgUploadDownload.ToolTip = "Download/Upload products in excel file";
				}
				else
				{
					LinkButton lbtnDownload = (LinkButton)e.Row.FindControl("lbtnDownload");
					lbtnDownload.Visible = false;
				}
			}
		}

		/// <summary>
		/// Category list grid row command event to perform enabled/disable and delete operations.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Grid view command event args.</param>
		protected void gvCategoryList_RowCommand(object sender, CommandEventArgs e)
		{
			if (e.CommandName == "ToggleEnabled")
			{
				int id = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
				VerticalPlatform.Core.Data.Entities.Category category = this._categoryService.GetById(id);
				category.Enabled = !category.Enabled;
				this._categoryService.SaveCategory(category);
				MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
				ModifiedSearchContentDataInformation modifiedContentInfo = new ModifiedSearchContentDataInformation()
				{
					AffectedContentType = ContentType.Category,
					ChangedContentType = ContentType.Catalog,
					ChangedContentId = category.Id,
				};
				// The messaging call runs after SaveCategory, so the search update is queued for
				// the saved state, with the category as the affected content type.
				messagingService.QueueSearchableDataModifiedContent(modifiedContentInfo);

				this.DisplayCategoryList();
			} // link state enabled / disabled
			else if (e.CommandName == "ToggleLinkEnabled")
			{
				int categoryId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
				CategoryBranch categoryBranch = this._categoryService.GetCategoryBranch(this.CategoryId, categoryId);

				// change the link state for enabled categories
				if (categoryBranch.Enabled)
				{
					if (categoryBranch.Hidden)
					{
						categoryBranch.Hidden = !categoryBranch.Hidden;
						this._categoryService.SaveCategoryBranch(categoryBranch);
						this.DisplayCategoryList();
					}
				}
				else
				{ // change link state for disabled categories
					categoryBranch.Enabled = !categoryBranch.Enabled;
					this._categoryService.SaveCategoryBranch(categoryBranch);
					this.DisplayCategoryList();
				}
			}
			else if (e.CommandName == "Download")
			{
				// The id is kept in a hidden field so that the download and upload handlers on
				// later postbacks know which category to use.
				this.hdnExcelCategoryId.Value = e.CommandArgument.ToString();
				this.DisplayUploadDownloadPanel(true);
			}
		}

		/// <summary>
		/// Associates the orphaned categories to a selected category
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnAssociateOrphaned_Click(object sender, EventArgs e)
		{
			string url = Navigation.GetAssociateSubCategoryPageUrl(this.CategoryId, 0, true);

			// Redirect to Associate Subcategory page.
			this.Response.Redirect(url);
		}

		/// <summary>
		/// Grid view sort event
		/// </summary>
		/// <param name="sender">A reference to the control that invoked this method.</param>
		/// <param name="e">Reference to the event arguments.</param>
		protected void gvCategoryList_Sorting(object sender, GridViewSortEventArgs e)
		{
			// Sorting order display
			if (this.SortOrder == AscendingSortOrderKey)
			{
				this.SortOrder = DescendingSortOrderKey;
			}
			else if (this.SortOrder == DescendingSortOrderKey)
			{
				this.SortOrder = AscendingSortOrderKey;
			}

			if (this.SearchCategoryId <= 0)
			{
				// Get sorted categories and bind.
				CategoryCollection categories = null;
				if (this.CategoryId == 0)
				{
					categories = this._categoryService.GetTrunkCategoryBySiteIdPageList(AdminContext.Current.Site.Id, this.PageSize, this.PageIndex, e.SortExpression, this.SortOrder);
					this.BindCategoryGrid(categories);
				}
				else
				{
					categories = this._categoryService.GetChildCategoriesByCategoryId(this.CategoryId, e.SortExpression, this.SortOrder);
					this.BindCategoryGrid(categories);
				}
			}
		}

		/// <summary>
		/// Back button click event to redirect to page url with parent category id in url.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		protected void btnBack_Click(object sender, EventArgs e)
		{
			// With fewer than two entries there is no parent to return to, so the trunk list is
			// shown. Otherwise the current id is popped and the new top is shown.
			if (this.ParentCategoryIdList.Count < 2)
			{
				Navigation.ShowCategoryList(0);
			}
			else
			{
				this.ParentCategoryIdList.Pop();
				Navigation.ShowCategoryList(this.ParentCategoryIdList.Peek());
			}
		}

		/// <summary>
		/// Method to display the upload/download panel
		/// </summary>
		/// <param name="visible">
		/// Whether to display upload/download panel
		/// </param>
		private void DisplayUploadDownloadPanel(bool visible)
		{
			if (visible)
			{
				this.pnlProduct.Visible = true;
				this.pnlcategoryList.Visible = false;
				this.divCategorySearch.Visible = false;
				this.lblTitle.Text = "Download/Upload product list";

				int existingCategory = 0;

				// When the hidden id is empty or not numeric, the live-products button keeps its
				// previous visibility. It is hidden only for a category that exists and is
				// disabled.
				if (!string.IsNullOrEmpty(this.hdnExcelCategoryId.Value) && int.TryParse(this.hdnExcelCategoryId.Value, out existingCategory))
				{
					VerticalPlatform.Core.Data.Entities.Category categories = this._categoryService.GetById(existingCategory);

					if (null != categories && !categories.Enabled)
					{
						this.btnDownloadExcelReportAllLiveProducts.Visible = false;
					}
					else
					{
						this.btnDownloadExcelReportAllLiveProducts.Visible = true;
					}
				}

				this.rdbXls.Checked = false;
				// The download format defaults to .xlsx each time the panel is shown.
				this.rdbXlsx.Checked = true;
			}
			else
			{
				this.pnlProduct.Visible = false;
				this.pnlcategoryList.Visible = true;
				this.divCategorySearch.Visible = true;

				// Display Title
				if (string.IsNullOrEmpty(this.hdnParentName.Value))
				{
					this.lblTitle.Text = "Trunk Level Categories";
				}
				else
				{
					this.lblTitle.Text = "Child Categories of " + this.hdnParentName.Value;
				}
			}
		}

		/// <summary>
		/// Method to attch the javascript code with the functions.
		/// </summary>
		private void RegisterClientScriptForUploadProduct()
		{
			string jsFunctionValidateUpload;

			// upload validation
			jsFunctionValidateUpload = "<script language='JavaScript'>" + "function ValidateUpload()" + "{" + "if(document.getElementById('" + this.fuProductExcel.ClientID + "').value == '')" + "{alert('Browse a file to upload.'); return false;}" + "else{return true;}" + "}" + "</script>";
			// This is a client-side check only, and it blocks just an empty file input. The server
			// still checks HasFile and the extension.
			this.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "validationFunctions", jsFunctionValidateUpload);
			this.btnUploadExcel.Attributes.Add("onclick", "return ValidateUpload()");
		}

		/// <summary>
		/// Method to download the excel file from the specified URL
		/// </summary>
		/// <param name="filePath">The file path</param>
		/// <param name="fileName">The file name</param>
		private void DownLoadProductExcelFile(string filePath, string fileName)
		{
			if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileName))
			{
				this.Response.ContentType = "application/octet-stream";
				// The file name goes into the header as it is.
				this.Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
				this.Response.WriteFile(filePath);
				// Response.End stops the page, so nothing after this call renders. With an empty
				// path or name nothing is written and the page renders normally.
				this.Response.End();
			}
		}

		/// <summary>
		/// Button event to upload the product excel file.
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnUploadExcel_Click(object sender, EventArgs e)
		{
			Syncfusion.XlsIO.ExcelEngine excelEngine = null;
			Syncfusion.XlsIO.IWorkbook workbook = null;
			try
			{
				bool isXlsx = false;
				string fileExt = string.Empty;

				// To check whether file is available
				if (!this.fuProductExcel.HasFile)
				{
					return;
				}

				bool fileTypeCheck = this.CheckforFileType(out fileExt);
				if (!fileTypeCheck)
				{
					NotifyHelper.SetMessage("Invalid file type", "error");
					return;
				}

				if (fileExt == "xlsx")
				{
					isXlsx = true;
				}

				// The name uses a 12-hour clock with AM/PM and second resolution, so two uploads
				// in the same second get the same name.
				string newFileName = "postFinalTemplate_" + System.DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture) + "_" + System.DateTime.Now.ToString("hh_mm_ss_tt", CultureInfo.InvariantCulture) + "." + fileExt;
				string tempFolderPath = System.Configuration.ConfigurationManager.AppSettings["ProductUploadFolder"];
				if (!Directory.Exists(tempFolderPath))
				{
					Directory.CreateDirectory(tempFolderPath);
				}

				// Instantiate the spreadsheet creation engine.
				excelEngine = new Syncfusion.XlsIO.ExcelEngine();

				// Instantiate the excel application object.
				Syncfusion.XlsIO.IApplication application = excelEngine.Excel;

				// The path is a plain string concatenation, so the ProductUploadFolder setting
				// must end with a path separator.
				string newFilePath = tempFolderPath + newFileName;
				// The uploaded file is saved to disk before it is opened, and the queued task
				// refers to this saved file by name.
				this.fuProductExcel.SaveAs(newFilePath);
				if (isXlsx)
				{
					// Opening the excel file for updation    
					workbook = application.Workbooks.Open(newFilePath, Syncfusion.XlsIO.ExcelOpenType.Automatic);
					workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel2007;
				}
				else
				{
					workbook = application.Workbooks.Open(newFilePath);
				}

				this.SaveWorkBook(workbook, newFileName);
			}
			catch (UnauthorizedAccessException ex)
			{
				// Notify failure to save the file(no access to save the file).
				NotifyHelper.SetMessage("File cannot be saved. Unauthorized access.", "error");
				Log.Error(ex);
			}
			catch (NotImplementedException ex)
			{
				// Notify failure to save the file due NotImplementedException (avoid from finding workable exception).
				NotifyHelper.SetMessage("Invalid content exists.", "error");
				Log.Error(ex);
			}
			catch (Syncfusion.XlsIO.ExcelWorkbookNotSavedException ex)
			{
				// Notify Failure to update the uploaded file. 
				NotifyHelper.SetMessage("Template upload failed.", "error");
				Log.Error(ex);
			}
			catch (OutOfMemoryException ex)
			{
				// Notify Failure to load the file due insufficient resource.
				NotifyHelper.SetMessage("Template upload failed.", "error");
				Log.Error(ex);
			}
			catch (NotSupportedException ex)
			{
				// Notify Failure to save the file, when file saving function could not be performed.
				NotifyHelper.SetMessage("Template upload failed.", "error");
				Log.Error(ex);
			}
			catch (NullReferenceException ex)
			{
				// Notify Failure to update the uploaded file and encountered a NullReferenceExeption.
				NotifyHelper.SetMessage("Template upload failed.", "error");
				Log.Error(ex);
			}
			catch (InvalidDataException ex)
			{
				// Notify Failure to update the details because of invalid data.
				NotifyHelper.SetMessage("Template upload failed.", "error");
				Log.Error(ex);
			}
			catch (ArgumentException ex)
			{
				// Notify Failure to update the details because of duplicate field(s).
				NotifyHelper.SetMessage("Duplicate Fields Exists in the Excel File. !", "error");
				Log.Error(ex);
			}
			finally
			{
				// Close and Dispose run only when a workbook was opened.
				if (workbook != null)
				{
					// Close() - will close the workbook object.
					workbook.Close();

					// Dispose() - Will dispose the excel engine object.
					excelEngine.Dispose();
				}
			}
		}

		/// <summary>
		/// Saves the work book with new file name.
		/// </summary>
		/// <param name="workbook">The work book to be saved.</param>
		/// <param name="newFileName">New file name to save with.</param>
		private void SaveWorkBook(Syncfusion.XlsIO.IWorkbook workbook, string newFileName)
		{
			Syncfusion.XlsIO.IWorksheet worksheet = workbook.Worksheets[0];
			StringBuilder exceptionMessageBuilder = new StringBuilder();
			string[] mandatoryFields = VerticalPlatform.Core.Services.ProductService.ProductUploadTemplateMandatoryFields.ToLowerInvariant().Split(',');

			int rowCount = 1;
			int maxArrayCount = 0;

			ArrayList resultArray = new ArrayList();
			// Worksheet.Range[row, column] is used, so this walks the header cells of row 1 from
			// left to right, starting at column 1. The first blank header cell ends the scan, and
			// any column after a gap is never checked against the mandatory list.
			while (!string.IsNullOrEmpty(worksheet.Range[1, rowCount].Value))
			{
				// Headers are trimmed and lower-cased, and the mandatory list was lower-cased
				// above, so " Product Name " matches "product name". Any header not in the
				// mandatory list is ignored.
				string columnValue = worksheet.Range[1, rowCount].Value.Trim().ToLowerInvariant();
				var result = mandatoryFields.Where(items => items == columnValue);
				if (result.Count() != 0)
				{
					maxArrayCount++;
					resultArray.Add(columnValue);
				}

				rowCount++;
			}

			if (maxArrayCount != mandatoryFields.Length)
			{
				exceptionMessageBuilder.Append("Mandatory field(s) missing from the excel are :");
				foreach (var items in mandatoryFields)
				{
					if (!resultArray.Contains(items))
					{
						exceptionMessageBuilder.AppendFormat("{0}, ", items);
					}
				}

				// This removes the comma left by the last AppendFormat. For example, "...are :a,
				// b, " becomes "...are :a, b " and keeps the trailing space.
				exceptionMessageBuilder.Remove(exceptionMessageBuilder.Length - 2, 1);

				NotifyHelper.SetMessage(exceptionMessageBuilder.ToString(), "error");
			}
			else
			{
				try
				{
					Task task = new Task();
					ITaskService taskService = StructureMap.ObjectFactory.GetInstance<ITaskService>();
					ContactInformation contactInfo = this._contactService.GetContactInformation(ContactEntityType.UserProfile, AdminContext.Current.LoggedUser.Id);

					if (null == AdminContext.Current.LoggedUser)
					{
						NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
						Log.Error("Logged in User is null in Product Template Upload.");
						return;
					}
					else if (!contactInfo.Emails.Any() || string.IsNullOrEmpty(contactInfo.Emails.First().Email.EmailAddress))
					{
						NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
						Log.Error("Email is Empty for Logged in User.");
						return;
					}
					else
					{
						// The task name is the saved file name. Only task.Id is put on the queue,
						// so the task record carries the file name and the notification email.
						task.Name = newFileName;
						task.Status = (int)VerticalPlatform.Core.Data.Entities.TaskStatus.Pending;
						task.VendorId = null;
						task.Created = DateTime.Now;
						task.SiteId = AdminContext.Current.Site.Id;
						task.UserId = AdminContext.Current.LoggedUser.Id;
						task.Email = contactInfo.Emails.First().Email.EmailAddress;
						taskService.Save(task);
						MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
						// The task is saved first so that it has an Id to queue.
						messagingService.QueueProductStagingUpload(task.Id);
						NotifyHelper.SetMessage("File scheduled to upload.", "ok");
					}
				}
				catch (TransactionAbortedException)
				{
					string errorMessage = "Products not saved.";
					NotifyHelper.SetMessage(errorMessage, "error");
				}
				catch (DataException dataException)
				{
					NotifyHelper.SetMessage(dataException.Message.ToString(), "error");
				}
			}
		}

		/// <summary>
		/// Method to check for the file type extensions
		/// </summary>
		/// <param name="fileExt">File extension of the file</param>
		/// <returns>
		/// Boolean specifying whether the file type extensions are valid or not
		/// </returns>
		private bool CheckforFileType(out string fileExt)
		{
			// The extension is the text after the last dot and is compared case-sensitively.
			// "Book.XLSX" is rejected, and a name with no dot is compared as a whole and rejected.
			string[] fileNamesplit = this.fuProductExcel.PostedFile.FileName.Split('.');
			fileExt = fileNamesplit[fileNamesplit.Length - 1].ToString();
			if (fileExt == "xlsx" || fileExt == "xls")
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Button event to download the product template excel file.
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnDownloadExcel_Click(object sender, EventArgs e)
		{
			int categoryId = 0;
			if (!string.IsNullOrEmpty(this.hdnExcelCategoryId.Value))
			{
				// Convert.ToInt32 throws on a non-numeric value. 0 means no category was chosen,
				// and in that case nothing is created.
				categoryId = Convert.ToInt32(this.hdnExcelCategoryId.Value, CultureInfo.InvariantCulture);
			}

			if (categoryId != 0)
			{
				this.CreateExcelFile(categoryId);
			}
		}

		/// <summary>
		/// Method to create the excel file and download
		/// </summary>
		/// <param name="categoryId">The category Id value</param>
		private void CreateExcelFile(int categoryId)
		{
			ExcelFormat excelFormat = ExcelFormat.Excel2003;
			ProductStatus productStatus = ProductStatus.Enabled;

			if (this.rdbXlsx.Checked)
			{
				excelFormat = ExcelFormat.Excel2007;
			}

			int status = 0;
			// If no status is selected, the parse fails and the download keeps
			// ProductStatus.Enabled.
			if (int.TryParse(this.productStatusGroup.SelectedValue, out status))
			{
				productStatus = (ProductStatus)status;
			}

			try
			{
				ProductService productService = ServiceFactory.CreateService<ProductService>();

				// count of products based on the product type selected
				int productCount = productService.GetAllProductCountByCategoryId(categoryId, productStatus);

				ExcelDownloadInformation downloadInformation = new ExcelDownloadInformation()
				{
					ExcelFormat = excelFormat,
					SiteId = this.SiteId,
					ContentId = categoryId,
					UserId = AdminContext.Current.LoggedUser.Id,
					ContentType = ContentType.Catalog,
					IsProductTemplate = true,
					ProductStatus = productStatus,
					IsSimplified = this.downloadSimplified.Checked
				};
				// The template is built inline only when the count is below the limit. At exactly
				// the limit it is queued and emailed. CreateProductExcelFile queues only above the
				// limit.
				if (productCount < Configuration.GetExcelReportGenarateProductLimit)
				{
					string path = productService.CreateProductExcelForCategory(downloadInformation);
					string name = Path.GetFileName(path);
					this.DownLoadProductExcelFile(path, name);
				}
				else
				{
					var contactService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.ContactService>();
					var loggedContactInformation = contactService.GetContactInformation(ContactEntityType.UserProfile, AdminContext.Current.LoggedUser.Id);

					if (loggedContactInformation.Emails.Count > 0 && !string.IsNullOrEmpty(loggedContactInformation.Emails[0].Email.EmailAddress))
					{
						MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
						messagingService.QueueExcelDownloadInformation(downloadInformation);
						NotifyHelper.SetMessage("Exceed the maximum limit [" + Configuration.GetExcelReportGenarateProductLimit.ToString() + "] products. Template will be created offline and path will be emailed to " + loggedContactInformation.Emails[0].Email.EmailAddress + ".", "info");
					}
					else
					{
						NotifyHelper.SetMessage("User profile do not have an email address assign.", "error");
					}
				}
			}
			catch (MessagingException ex)
			{
				string errorMessage = "Failed to send the request information to template download queue error : " + ex.InnerException.Message;
				Log.Error(errorMessage);
				NotifyHelper.SetMessage(errorMessage, "error");
			}
			catch (VerticalPlatform.Core.VerticalPlatformException vex)
			{
				Log.Error(vex);
				NotifyHelper.SetMessage(vex.Message, "error");
			}
		}

		/// <summary>
		/// Radio view event to display download form view
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void rdbDownloadProduct_CheckedChanged(object sender, EventArgs e)
		{
			this.DisplayUploadDownloadPanel(true);
		}

		/// <summary>
		/// Radio view event to display upload view
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void rdbUploadProduct_CheckedChanged(object sender, EventArgs e)
		{
			this.DisplayUploadDownloadPanel(true);
		}

		/// <summary>
		/// Product download/upload cancel button event.
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnCancelProduct_Click(object sender, EventArgs e)
		{
			this.DisplayUploadDownloadPanel(false);
		}

		/// <summary>
		/// Method invoked for button event to search the categories
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnSearch_Click(object sender, EventArgs e)
		{
			int categoryId = 0;
			if (int.TryParse(this.txtCategoryId.Text, out categoryId) && categoryId > 0)
			{
				VerticalPlatform.Core.Data.Entities.Category category = this._categoryService.GetById(categoryId);
				if (category != null)
				{
					// A category from another site is reported the same way as an unknown id.
					if (category.SiteId != AdminContext.Current.Site.Id)
					{
						NotifyHelper.SetMessage("Invalid category id.", "error");
					}
					else
					{
						// Initialize the stack
						this.ParentCategoryIdList = new Stack<int>();
						ArrayList categoryArray = new ArrayList();
						this.SearchCategoryId = categoryId;

						// get the category list
						CategoryCollection categoryCollection = this._categoryService.GetParentCategoriesByChildCategoryId(this.SearchCategoryId);
						if (categoryCollection.Count > 0)
						{
							// The first parent found becomes the category whose children are
							// listed, so the searched category shows up among its siblings. Only
							// element [0] is followed at each level, so a category with several
							// parents gets a single path.
							int categoryIdVariable = categoryCollection[0].Id;
							this.CategoryId = categoryIdVariable;

							// Push the trunk category to the array
							categoryArray.Add(categoryIdVariable);

							// This walks upward while the first parent is still a child and stops
							// at a trunk or when no parent is returned. categoryArray ends up
							// ordered from the nearest parent to the trunk.
							while (categoryCollection.Count > 0 && categoryCollection[0].IsChild())
							{
								// Get the parent categories for the child categories
								categoryCollection = this._categoryService.GetParentCategoriesByChildCategoryId(categoryIdVariable);
								if (categoryCollection.Count > 0)
								{
									// Get the category id of the category
									categoryIdVariable = categoryCollection[0].Id;

									// Push the category to the array
									categoryArray.Add(categoryIdVariable);
								}
							}

							// Reorder the elements in the array and push it to the stack
							for (int categoryStackIndex = categoryArray.Count - 1; categoryStackIndex >= 0; categoryStackIndex--)
							{
								// Pushing in reverse puts the trunk at the bottom and the nearest
								// parent on top. This is the order that OnLoad and btnBack_Click
								// build and read.
								this.ParentCategoryIdList.Push((int)categoryArray[categoryStackIndex]);
							}
						}
						else
						{
							// If no category to be found at parent level then load trunk level category
							this.CategoryId = 0;
						}

						this.DisplayCategoryList();
					}
				}
				else
				{
					NotifyHelper.SetMessage("Invalid category id.", "error");
				}
			}
			else
			{
				NotifyHelper.SetMessage("Invalid category id.", "error");
			}
		}

		/// <summary>
		/// Method to set the associate vendor url
		/// </summary>
		/// <param name="lnkVendor">Hyperling reference control</param>
		/// <param name="categgoryId">The category Id value</param>
		private void SetAssociateVendorPopupUrl(HyperLink lnkVendor, int categgoryId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("catid", categgoryId.ToString(CultureInfo.InvariantCulture));

			lnkVendor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateVendorsToCategory, parameters);
		}

		/// <summary>
		/// Invoked method on cancel button event
		/// </summary>
		/// <param name="sender">A reference to the object that brings this method call.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnCancelSearch_Click(object sender, EventArgs e)
		{
			this.CategoryId = 0;
			this.SearchCategoryId = 0;

			this.txtCategoryId.Text = string.Empty;
			this.txtCategoryName.Text = string.Empty;

			this.DisplayCategoryList();
		}

		/// <summary>
		/// Method to set the action list pop up url
		/// </summary>
		/// <param name="lnkActionList">Hyperlink reference control</param>
		/// <param name="categoryId">The category Id value</param>
		private void SetActionListPopupUrl(HyperLink lnkActionList, int categoryId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("ctid", ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture));
			parameters.Add("cid", categoryId.ToString(CultureInfo.InvariantCulture));

			lnkActionList.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ActionList, parameters);
		}

		/// <summary>
		/// Method invoked on the button event to download All products excel report
		/// </summary>
		/// <param name="sender">A reference to the control that invoked the method.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnDownloadExcelReportAllProducts_Click(object sender, EventArgs e)
		{
			string requestedReport = AllProductsReportKey;

			// Create the product excel report
			this.CreateProductExcelFile(requestedReport);
		}

		/// <summary>
		/// Method invoked on the button event to download All Live products excel report
		/// </summary>
		/// <param name="sender">A reference to the control that invoked the method.</param>
		/// <param name="e">A reference to the arguments</param>
		protected void btnDownloadExcelReportAllLiveProducts_Click(object sender, EventArgs e)
		{
			string requestedReport = LiveProductsReportKey;

			// Create the product excel report
			this.CreateProductExcelFile(requestedReport);
		}

		/// <summary>
		/// Method invoked to create the product excel report page
		/// </summary>
		/// <param name="requestedReport">The report requested key</param>
		private void CreateProductExcelFile(string requestedReport)
		{
			ProductService productService = ServiceFactory.CreateService<ProductService>();
			ExcelFormat excelFormat = ExcelFormat.Excel2003;
			if (this.rdbXlsx.Checked)
			{
				excelFormat = ExcelFormat.Excel2007;
			}

			int categoryId = 0;
			if (!string.IsNullOrEmpty(this.hdnExcelCategoryId.Value))
			{
				categoryId = Convert.ToInt32(this.hdnExcelCategoryId.Value, CultureInfo.InvariantCulture);
			}

			if (categoryId != 0)
			{
				ExcelDownloadInformation downloadInformation = new ExcelDownloadInformation()
				{
					ExcelFormat = excelFormat,
					SiteId = this.SiteId,
					ContentId = categoryId,
					UserId = AdminContext.Current.LoggedUser.Id,
					ContentType = ContentType.Catalog,
					RequestedReport = requestedReport,
					IsProductTemplate = false,
					IsSimplified = false
				};

				int productCount = 0;
				// The live report passes false and the all-products report passes true to the
				// count call.
				if (requestedReport == LiveProductsReportKey)
				{
					productCount = productService.GetProductCountByCategoryId(false, categoryId);
				}
				else
				{
					productCount = productService.GetProductCountByCategoryId(true, categoryId);
				}

				// The report is queued only when the count is above the limit, so a count equal to
				// the limit is still built inline.
				if (productCount > Configuration.GetExcelReportGenarateProductLimit)
				{
					var contactService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.ContactService>();
					var loggedContactInformation = contactService.GetContactInformation(ContactEntityType.UserProfile, AdminContext.Current.LoggedUser.Id);
					if (loggedContactInformation.Emails.Count > 0 && !string.IsNullOrEmpty(loggedContactInformation.Emails[0].Email.EmailAddress))
					{
						MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
						messagingService.QueueExcelDownloadInformation(downloadInformation);
						NotifyHelper.SetMessage("Exceed the maximum limit [" + Configuration.GetExcelReportGenarateProductLimit.ToString() + "] products. Excel file will be created offline and path will be emailed to " + loggedContactInformation.Emails[0].Email.EmailAddress + ".", "info");
					}
					else
					{
						NotifyHelper.SetMessage("User profile do not have a email address assign.", "error");
					}
				}
				else
				{
					string path = productService.CreateProductExcelReportForCategory(downloadInformation);
					string name = Path.GetFileName(path);
					this.DownLoadProductExcelFile(path, name);
				}
			}
		}
	}
}
