/*
 * Shows an admin user control that lists the current site's products in a paged, sortable grid,
 * filtered by category, vendor, product id, name and catalog number. On each request OnInit reads
 * the filters and sort settings from the query string, sets up the pager and, on the first
 * request, the heading. It then applies permissions and calls LoadProducts, which fetches one page
 * of products and then fills vendor and quantity-specification lookups for those rows before
 * binding. gvProducts_RowDataBound reads those lookups for each row, so they must be filled before
 * DataBind. Search and sorting do not rebind in place: they redirect to a URL built from the text
 * boxes, and the next OnInit rebuilds state from that URL.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    using Product = VerticalPlatform.Core.Data.Entities.Product;
    using Category = VerticalPlatform.Core.Data.Entities.Category;

    /// <summary>
    ///     ProductListTab class.
    /// </summary>
    public partial class ProductListTab : ControlBase
    {
        /// <summary>
        /// The disable button       
        /// </summary>
        private const string DisableButton = "~/Images/disable.png";

        /// <summary>
        /// The enable button    
        /// </summary>
        private const string EnableButton = "~/Images/enable.png";

        /// <summary>
        /// The sort expression
        /// </summary>
        private const string SortExpressionKey = "SortExpression";

        /// <summary>
        /// The ascending sort order
        /// </summary>
        private const string AscendingSortOrderKey = "asc";

        /// <summary>
        /// The descending sort order
        /// </summary>
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// The product service
        /// </summary>
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// The category service
        /// </summary>
        private readonly CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        /// <summary>
        /// The site id.
        /// </summary>
        public int _siteId;

        /// <summary>
        /// gets page size.
        /// </summary>
        private int PageSize
        {
            // Reads ProductListingPageSize from app settings on every access. A missing, empty or
            // non-integer value falls back to 50, while any parsed integer, including zero or a
            // negative one, is returned unchanged. For example, "25" gives 25 and "abc" gives 50.
            // Both the pager and the first-page range of a search use this value.
            get
            {
                string pageSizeValue = ConfigurationManager.AppSettings["ProductListingPageSize"];
                if (!string.IsNullOrEmpty(pageSizeValue))
                {
                    int size = 0;
                    if (int.TryParse(pageSizeValue, out size))
                    {
                        return size;
                    }
                }
                
                return 50;
            }
        }

        /// <summary>
        /// sortBy
        /// </summary>
        private string _sortBy = "Id";

        /// <summary>
        /// The sort order
        /// </summary>
        private string _sortOrder = "asc";

        /// <summary>
        /// The category id.
        /// </summary>
        private int _categoryId;

        /// <summary>
        /// The vendor Id
        /// </summary>
        private int _vendorId;

        /// <summary>
        /// The product id.
        /// </summary>
        private int _productId;

        /// <summary>
        /// The name of the product.
        /// </summary>
        private string _productName;

        /// <summary>
        /// The catalog number.
        /// </summary>
        private string _catalogNumber;

        /// <summary>
        /// hasSearched
        /// </summary>
        private bool _hasSearched;

        /// <summary>
        /// The product vendors.
        /// </summary>
        private ProductVendorCollection _productVendors;

        /// <summary>
        /// The vendors
        /// </summary>
        private Dictionary<int, Vendor> _vendors;

        /// <summary>
        /// The quantity specifications.
        /// </summary>
        private Dictionary<int, Specification> _quantitySpecifications;
        
        /// <summary>
        /// key for Quantity specification type.
        /// </summary>
        private const string QuantitySpecificationType = "Quantity";

        /// <summary>
        /// The Current Sort Expression
        /// </summary>
        private string CurrentSortExpression
        {
            // Backed by ViewState and returns an empty string when nothing is stored, so callers
            // never receive null.
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return string.Empty;
                }
                
                return (string)ViewState[SortExpressionKey];
            }

            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// restricts the user 
        /// from performing unauthorized actions.
        /// </summary>
        private void SetPermitedActions()
        {
            if (AdminContext.IsAuthorized(AdminSubsystem.ContentAdmin, AdminOperation.Add))
            {
                this.btnAddProduct.Visible = true;
                Category category = _categoryService.GetById(_categoryId);
                if (category != null && category.AutoGenerated)
                {
                    this.btnAddProduct.Visible = false;
                }
            }
            else
            {
                this.btnAddProduct.Visible = false;
            }

            // Column index 5 follows the Delete permission, so this index must move with it if the
            // grid's columns are reordered in markup.
            if (!AdminContext.IsAuthorized(AdminSubsystem.ContentAdmin, AdminOperation.Delete))
            {
                this.gvProducts.Columns[5].Visible = false;
            }
            else
            {
                this.gvProducts.Columns[5].Visible = true;               
            }
        }

        /// <summary>
        /// Raises initialization event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // _siteId scopes both the product query in GetProducts and the quantity-specification
            // lookup.
            _siteId = AdminContext.Current.Site.Id;

            // Convert.ToInt32 throws FormatException on a non-numeric value, so a malformed id in
            // any of these parameters fails the request.
            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                this._categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                this._vendorId = Convert.ToInt32(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }

            // A nonzero schpid marks the request as a search, which makes LoadProducts read rows 1
            // to PageSize instead of the pager's range.
            if (!string.IsNullOrEmpty(Request.QueryString["schpid"]))
            {
                this._productId = Convert.ToInt32(Request.QueryString["schpid"], CultureInfo.InvariantCulture);
                if (this._productId != 0)
                {
                    this._hasSearched = true;
                }
            }

            // scatid is read after catid, so the search category wins when both are present;
            // schvenid overrides vid the same way below.
            if (!string.IsNullOrEmpty(Request.QueryString["scatid"]))
            {
                this._categoryId = Convert.ToInt32(Request.QueryString["scatid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["schvenid"]))
            {
                this._vendorId = Convert.ToInt32(Request.QueryString["schvenid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["schpname"]))
            {
                this._productName = Server.UrlDecode(Request.QueryString["schpname"]);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["catnum"]))
            {
                this._catalogNumber = Server.UrlDecode(Request.QueryString["catnum"]);
            }

            // Only asc or desc, matched case-insensitively, is accepted, and anything else leaves
            // the default asc. For example, "DESC" becomes desc while "down" stays asc.
            if (!string.IsNullOrEmpty(Request.QueryString["sortorder"]))
            {
                string sortOrder = Request.QueryString["sortorder"].ToString();
                if (string.Equals(sortOrder, AscendingSortOrderKey, StringComparison.OrdinalIgnoreCase))
                {
                    this._sortOrder = AscendingSortOrderKey;
                }
                else if (string.Equals(sortOrder, DescendingSortOrderKey, StringComparison.OrdinalIgnoreCase))
                {
                    this._sortOrder = DescendingSortOrderKey;
                }
            }

            // sortby is kept only if it equals the current Id ignoring case or exactly matches a
            // grid column's sort expression, so unknown names never reach the query. For example,
            // "id" is stored as given, and "Price" is kept only if a column declares that
            // expression.
            if (!string.IsNullOrEmpty(Request.QueryString["sortby"]))
            {
                string sortBy = Request.QueryString["sortby"].ToString();
                if (string.Equals(sortBy, this._sortBy, StringComparison.OrdinalIgnoreCase) || this.IsSortableColumn(sortBy))
                {
                    this._sortBy = sortBy;
                }
            }

            // The pager handler is attached on every request because event subscriptions are not
            // carried between postbacks.
            Pager1.PostBackPager = true;
            Pager1.RecordsPerPage = PageSize;
            Pager1.PageIndexClickEvent += new Pager.PageIndexClick(this.pageIndex_Click);

            // The heading and the category-based Add-button hiding are set only on the first
            // request; postbacks keep whatever state the controls already hold.
            if (!this.Page.IsPostBack)
            {
                if (this._categoryId != 0)
                {
                    var category = this._categoryService.GetById(this._categoryId);
                    if (category != null)
                    {
                        // For a non-leaf category the method returns here, so neither
                        // SetPermitedActions nor LoadProducts runs and the grid stays unbound on
                        // that request.
                        if (!category.IsLeaf())
                        {
                            this.btnAddProduct.Visible = false;
                            return;
                        }

                        this.DisplayHeading(category.Name);
                    }
                    else
                    {
                        // An unknown category id hides the Add button and clears the heading.
                        this.btnAddProduct.Visible = false;
                        this.DisplayHeading(string.Empty);
                    }
                }
                else if (this._vendorId != 0)
                {
                    var vendor = this._productService.GetVendor(this._vendorId);
                    if (vendor != null)
                    {
                        this.DisplayHeading(vendor.Name);
                    }
                    else
                    {
                        this.DisplayHeading(string.Empty);
                    }
                }
                else
                {
                    this.DisplayHeading(string.Empty);
                }
            }
            // Runs on every request, postbacks included. LoadProducts then binds the current page,
            // so the rows exist before postback events such as an enable toggle or a pager click
            // are handled.
            SetPermitedActions();
            this.LoadProducts();
        }

        /// <summary>
        /// Raises PreRender event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // Runs after the event handlers, so the search boxes show the filters that were in
            // effect for this request.
            this.SetContentListControlValues();
        }

        /// <summary>
        /// Set ContentListControl values.
        /// </summary>
        private void SetContentListControlValues()
        {
            // Only positive ids are written back; a zero id leaves the box as it was.
            if (this._categoryId > 0)
            {
                this.txtCategoryId.Text = this._categoryId.ToString(CultureInfo.CurrentCulture);
            }

            if (this._vendorId > 0)
            {
                this.txtVendorId.Text = this._vendorId.ToString(CultureInfo.CurrentCulture);
            }

            if (this._hasSearched)
            {
                this.txtProductId.Text = this._productId.ToString(CultureInfo.CurrentCulture);
            }

            if (!string.IsNullOrEmpty(this._productName))
            {
                this.txtProductName.Text = this._productName;
            }

            if (!string.IsNullOrEmpty(this._catalogNumber))
            {
                this.txtCatalogNumber.Text = this._catalogNumber;
            }
        }

        /// <summary>
        /// This method displays the heading of the page
        /// </summary>
        /// <param name="text">Category Name</param>
        private void DisplayHeading(string text)
        {
            // For example, "Pumps" gives "Products of Pumps", while a null or empty text clears
            // the label.
            if (string.IsNullOrEmpty(text))
            {
                this.lblTitle.Text = string.Empty;
            }
            else
            {
                StringBuilder headingText = new StringBuilder();
                headingText.Append(string.Format(CultureInfo.CurrentCulture, "Products of {0}", text));
                this.lblTitle.Text = headingText.ToString();
            }
        }

        /// <summary>
        /// This method is called Add Product button is clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void btnAddProduct_Click(object sender, EventArgs e)
        {
            // Only catid and vid are read here, not scatid or schvenid, so the plain ids replace
            // the search ids whenever they are present. The edit page is opened with product id 0
            // and page 1.
            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                this._categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                this._vendorId = Convert.ToInt32(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }

            Response.Redirect(Navigation.GetProductEditPageUrl(0, this._categoryId, this._vendorId, 1));
        }

        /// <summary>
        /// This method is called each time a row in the product list is
        /// bound to data.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvProducts_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no product and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Product product = e.Row.DataItem as Product;
                ImageButton ibtnEnable = (ImageButton)e.Row.FindControl("ibtnProductEnable");
                // The image shows the product's current state, while the tooltip and confirm text
                // name the opposite action. Declining the confirm dialog returns false and cancels
                // the postback. The id is written with the current culture, and
                // ibtnProductEnable_Click parses it the same way.
                if (product.Enabled)
                {
                    ibtnEnable.ImageUrl = EnableButton;
                    ibtnEnable.CommandArgument = product.Id.ToString(CultureInfo.CurrentCulture);
                    ibtnEnable.ToolTip = "Disable Product";
                    ibtnEnable.Attributes.Add("onclick", "return confirm('Are you sure you want to disable the product')");
                }
                else
                {
                    ibtnEnable.ImageUrl = DisableButton;
                    ibtnEnable.CommandArgument = product.Id.ToString(CultureInfo.CurrentCulture);
                    ibtnEnable.ToolTip = "Enable Product";
                    ibtnEnable.Attributes.Add("onclick", "return confirm('Are you sure you want to enable the product')");
                }

                int productId = product.Id;             
                HyperLink hlk = (HyperLink)e.Row.FindControl("lnkEdit");
                StringBuilder sbUrl = new StringBuilder();
                int schpid = 0;
                // The search values come from the text boxes as they stand at bind time. An
                // unparseable id counts as 0, because TryParse outputs 0 when it fails.
                if (!string.IsNullOrEmpty(this.txtProductId.Text))
                {
                    int.TryParse(this.txtProductId.Text, out schpid);
                }

                int scatid = 0;
                if (!string.IsNullOrEmpty(this.txtCategoryId.Text))
                {
                    int.TryParse(this.txtCategoryId.Text, out scatid);
                }

                int schvenid = 0;
                if (!string.IsNullOrEmpty(this.txtVendorId.Text))
                {
                    int.TryParse(this.txtVendorId.Text, out schvenid);
                }

                string schpname = string.Empty;
                if (!string.IsNullOrEmpty(this.txtProductName.Text))
                {
                    schpname = Server.UrlEncode(this.txtProductName.Text);
                }

                string catnum = string.Empty;
                if (!string.IsNullOrEmpty(this.txtCatalogNumber.Text))
                {
                    catnum = Server.UrlEncode(this.txtCatalogNumber.Text);
                }

                string url = string.Empty;
                // When no search value is set, the plain edit URL is used; otherwise the search
                // values travel with it. Both carry the pager's current page number.
                if (schpid == 0 && scatid == 0 && schvenid == 0 && string.IsNullOrEmpty(schpname) && string.IsNullOrEmpty(catnum))
                {
                    url = Navigation.GetProductEditPageUrl(productId, 0, 0, this.Pager1.CurrentPageNumber);
                }
                else
                {
                    url = Navigation.GetProductEditPageUrlWithSearch(productId, 0, 0, schpid, scatid, schvenid, schpname, catnum, this.Pager1.CurrentPageNumber);
                }
                
                sbUrl.Append(url);
                hlk.NavigateUrl= sbUrl.ToString();

                // Only the first vendor link found for the product is shown. The dictionary
                // indexer requires that link's VendorId to be a key of _vendors, which
                // LoadManufacturers fills from the same links.
                ProductVendor productVendor = _productVendors.Where(p => p.ProductId == product.Id).FirstOrDefault();
                if (productVendor != null)
                {
                    Vendor vendor = _vendors[productVendor.VendorId];
                    Literal ltlVendorId = (e.Row.FindControl("ltlVendorId")) as Literal;
                    if (ltlVendorId != null)
                    {
                        ltlVendorId.Text = vendor.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    Literal ltlVendorName = (e.Row.FindControl("ltlVendorName")) as Literal;
                    if (ltlVendorName != null)
                    {
                        string vendorName = vendor.Name;
                        // For example, a name of "North" with internal name "N1" is shown as
                        // "North (N1)".
                        if (!string.IsNullOrEmpty(vendor.InternalName))
                        {
                            vendorName = vendorName + " (" + vendor.InternalName + ")";
                        }
                        ltlVendorName.Text = vendorName;
                    }
                }

                Specification specification;
                // A row without a quantity specification keeps the literal's markup text.
                if (this._quantitySpecifications.TryGetValue(product.Id, out specification) && specification != null)
                {
                    Literal ltlQuantity = (e.Row.FindControl("ltlQuantity")) as Literal;
                    ltlQuantity.Text = specification.SpecificationValue;
                }

                HyperLink lnkLeadSetting = e.Row.FindControl("lnkLeadForm") as HyperLink;
                if (lnkLeadSetting != null)
                {
                    lnkLeadSetting.NavigateUrl = Navigation.GetLeadTypePageUrl(ContentType.Product, product.Id);
                }

                HyperLink lnkMultimediaItem = e.Row.FindControl("lnkMultimediaItem") as HyperLink;
                if (lnkMultimediaItem != null)
                {
                    // prid carries the product id to the multimedia popup.
                    Dictionary<string, string> queryStrings = new Dictionary<string, string>();
                    queryStrings.Add("prid", product.Id.ToString(CultureInfo.InvariantCulture));
                    lnkMultimediaItem.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddMultimediaItem, queryStrings);
                }
            }
        }

        /// <summary>
        /// This method is called when enable property of a product
        /// is changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void ibtnProductEnable_Click(object sender, ImageClickEventArgs e)
        {
            // Walks from the ImageButton to its cell and then to its row, so the button must sit
            // directly in a grid cell; any container in between makes the cast throw.
            GridViewRow gvRow = (GridViewRow)((DataControlFieldCell)((ImageButton)sender).Parent).Parent;
            ImageButton ibtn = sender as ImageButton;
            Product product = null;

            if (ibtn != null)
            {
                // int.Parse throws on an empty or non-numeric argument; the value is the id
                // written by gvProducts_RowDataBound.
                int productId = int.Parse(ibtn.CommandArgument.Trim(), CultureInfo.CurrentCulture);
                product = _productService.GetProduct(productId);
            }

            if (product != null)
            {
                ImageButton ibtnEnable = (ImageButton)gvRow.FindControl("ibtnProductEnable");
                // Flips the stored flag and swaps the image and tooltip so they match the new
                // state.
                if (product.Enabled)
                {
                    product.Enabled = false;
                    ibtnEnable.ImageUrl = DisableButton;
                    ibtnEnable.ToolTip = "Enable Product";
                }
                else
                {
                    product.Enabled = true;
                    ibtnEnable.ImageUrl = EnableButton;
                    ibtnEnable.ToolTip = "Disable Product";
                }

                // The save comes before the reload so that the rebound grid shows the new state;
                // LoadProducts rebuilds every row from the service.
                _productService.SaveProduct(product);
                LoadProducts();
            }
        }

        /// <summary>
        /// This method is called when search button is clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // SetParameters reads the filters from the text boxes. The redirect carries category
            // and vendor as both plain and search values, page 1 and the current sort, so the next
            // OnInit rebuilds state from the URL alone.
            this.SetParameters();
            string schpname = Server.UrlEncode(this._productName);
            string catnum = Server.UrlEncode(this._catalogNumber);
            Response.Redirect(Navigation.GetProductsListPageUrlWithSearch(this._categoryId, this._vendorId, this._productId, this._categoryId, this._vendorId, schpname, catnum, 1, this._sortBy, this._sortOrder, 0));
        }

        /// <summary>
        /// This method is called when show all button is clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            // Redirects with every filter and sort parameter dropped, at page 1.
            Response.Redirect(Navigation.GetProductsListPageUrl(0, 0, 1, 0));
        }

        #region Grid Sorting
        /// <summary>
        /// This method sorts the Grid based on selected column
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvProducts_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The order flips relative to the order in the URL, whichever column is clicked. For
            // example, sortorder=desc redirects with asc, while asc or no value redirects with
            // desc.
            this.SetParameters();

            this.CurrentSortExpression = e.SortExpression;
            if (this._sortOrder == DescendingSortOrderKey)
            {
                this._sortOrder = AscendingSortOrderKey;
            }
            else
            {
                this._sortOrder = DescendingSortOrderKey;
            }

            string schpname = Server.UrlEncode(this._productName);
            string catnum = Server.UrlEncode(this._catalogNumber);
            // Unlike the search redirect, the plain category and vendor are passed as 0, and only
            // the search values carry them.
            Response.Redirect(Navigation.GetProductsListPageUrlWithSearch(0, 0,this._productId, this._categoryId, this._vendorId, schpname, catnum, 1, this.CurrentSortExpression, this._sortOrder, 0));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether a sort expression belongs to a column of the product grid.
        /// </summary>
        /// <param name="sortExpression">Sort expression to look up.</param>
        /// <returns>True if a grid column uses the sort expression.</returns>
        private bool IsSortableColumn(string sortExpression)
        {
            // Uses an ordinal, case-sensitive comparison. Columns without a sort expression are
            // skipped, so an empty expression never matches.
            foreach (DataControlField column in this.gvProducts.Columns)
            {
                if (!string.IsNullOrEmpty(column.SortExpression) && string.Equals(column.SortExpression, sortExpression, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method sets the values.
        /// </summary>
        private void SetParameters()
        {
            // Each field is reset before reading, so a cleared box clears its filter. A failed
            // TryParse also leaves 0, so "12a" gives 0.
            this._productId = 0;
            if (!string.IsNullOrEmpty(this.txtProductId.Text.Trim()))
            {
                int.TryParse(this.txtProductId.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out this._productId);
            }

            this._productName = string.Empty;
            if (!string.IsNullOrEmpty(this.txtProductName.Text.Trim()))
            {
                this._productName = this.txtProductName.Text.Trim();
            }

            this._catalogNumber = string.Empty;
            if (!string.IsNullOrEmpty(this.txtCatalogNumber.Text.Trim()))
            {
                this._catalogNumber = this.txtCatalogNumber.Text.Trim();
            }

            int categoryId = 0;
            int vendorId = 0;
            this._categoryId = 0;
            this._vendorId = 0;
            // Category and vendor are parsed with the current culture. Any non-integer gives 0,
            // which GetProducts treats as no filter.
            if (int.TryParse(this.txtCategoryId.Text.Trim(), out categoryId))
            {
                this._categoryId = categoryId;
            }
            
            if (int.TryParse(this.txtVendorId.Text.Trim(), out vendorId))
            {
                this._vendorId = vendorId;
            }
        }

        /// <summary>
        /// This method loads the products.
        /// </summary>
        private void LoadProducts()
        {
            // For a search the first page is loaded and the flag is cleared, so later loads in the
            // same request, such as after a toggle or a pager click, use the pager's range. With
            // PageSize 50 a search reads rows 1 to 50.
            int startIndex = 1;
            int endIndex = PageSize;
            if (!_hasSearched)
            {
                startIndex = Pager1.StartingRowNumber;
                endIndex = Pager1.EndingRowNumber;
            }
            else
            {
                _hasSearched = false;
            }

            ProductCollection sortedList = this.GetProducts(startIndex, endIndex);
            // Both lookups are filled before DataBind because gvProducts_RowDataBound reads them
            // for each row.
            this.LoadManufacturers(sortedList);
            this.LoadQuantitySpecifications(sortedList);
            this.gvProducts.DataSource = sortedList;
            this.gvProducts.DataBind();

            // TotalCount must hold a value whenever rows come back. An empty result leaves the
            // pager as it was.
            if (sortedList.Count != 0)
            {
                Pager1.TotalRecords = sortedList.TotalCount.Value;
                this.Pager1.CreatePager();
            }
        }

        /// <summary>
        /// This method retrieves specification values for a given specification
        /// type.
        /// </summary>
        /// <param name="products">Collection of Products</param>
        private void LoadQuantitySpecifications(ProductCollection products)
        {
            // Sends the page's product ids as one comma-separated string and stores the current
            // site's quantity specifications, keyed by product id, for row binding.
            if (products != null)
            {
                string productIds = StringHelper.GetCommaSeparatedString(products, x => x.Id);
                _quantitySpecifications = _productService.GetSpecificationsBySpecificationType(productIds, QuantitySpecificationType, _siteId);
            }
        }

        /// <summary>
        /// This method returns collection of filtered products.
        /// </summary>
        /// <param name="startIndex">Starting record index</param>
        /// <param name="endIndex">Last record index</param>
        /// <returns>Collection of products</returns>
        private ProductCollection GetProducts(int startIndex, int endIndex)
        {
            ProductListQueryParameter productListQueryParameter = new ProductListQueryParameter();
            productListQueryParameter.SiteId = _siteId;
            // Only positive ids and non-empty strings become filters; everything else stays at the
            // parameter object's defaults.
            if (_categoryId > 0)
            {
                productListQueryParameter.CategoryId = _categoryId;
            }

            if (_productId > 0)
            {
                productListQueryParameter.ProductId = _productId;
            }

            if (_vendorId > 0)
            {
                productListQueryParameter.VendorId = _vendorId;
            }

            productListQueryParameter.StartIndex = startIndex;
            productListQueryParameter.EndIndex = endIndex;
            productListQueryParameter.SortColumn = this._sortBy;
            productListQueryParameter.SortOrder = this._sortOrder;

            if (!string.IsNullOrEmpty(_productName))
            {
                productListQueryParameter.ProductName = _productName;
            }

            if (!string.IsNullOrEmpty(_catalogNumber))
            {
                productListQueryParameter.CatalogNumber = _catalogNumber;
            }

            return _productService.GetProducts(productListQueryParameter);
        }

        /// <summary>
        /// This method loads manufacturers.
        /// </summary>
        /// <param name="products">Collection of Products</param>
        private void LoadManufacturers(ProductCollection products)
        {
            // Works in two steps: first the product-vendor links for this page's products, then
            // the vendors those links name. The vendors are keyed by vendor id for the lookup in
            // each row.
            string productIds = StringHelper.GetCommaSeparatedString(products, x => x.Id);
            _productVendors = _productService.GetManufacturers(productIds);
            string vendorIds = StringHelper.GetCommaSeparatedString(_productVendors, x => x.VendorId);
            _vendors = _productService.GetVendors(vendorIds);
        }
        #endregion

        #region Pager Methods

        /// <summary>
        /// This method is called each time a new page index is clicked.
        /// </summary>
        protected void pageIndex_Click()
        {
            // OnInit has already loaded the grid on this postback; this second load rebinds using
            // the pager's newly selected row range.
            this.LoadProducts();
        }
        #endregion
    }
}
