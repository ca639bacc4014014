/*
 * Shows a filterable, paged grid of archived products in the admin, where each row can be marked
 * for restore or unmarked. Filters come from the query string: LoadProducts parses them into the
 * shared fields, queries the archived product service only when at least one criterion is present,
 * and binds the grid and pager. SetContentListControlValues then copies those fields back into the
 * text boxes. A search reads the boxes through SetParameters and redirects so the next request
 * carries the filters in its URL. Restore clicks toggle the row's stored flag, save it and rebind.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public class ArchivedProductListTab : ControlBase
    {
        /// <summary>
        /// Created once per control instance and shared by the search query, the single-row lookup
        /// and the save.
        /// </summary>
        ArchivedProductService _archivedProductService = ServiceFactory.CreateService<ArchivedProductService>();
        /// <summary>
        /// Filter state shared by LoadProducts, SetParameters, SetContentListControlValues and the
        /// search redirect; a zero or empty value means that filter is not set.
        /// </summary>
        string _productName;
        int _productId;
        string _catalogNumber;
        int _vendorId;
        int _categoryId;

        protected Label lblTitle;
        protected Literal ltlProductName;
        protected TextBox txtArchivedProductName;
        protected Literal ltlProductId;
        protected TextBox txtProductId;
        protected RegularExpressionValidator revProductId;
        protected Literal ltlCatelogNumber;
        protected TextBox txtCatelogNumber;
        protected Literal ltlVendor;
        protected TextBox txtVendorId;
        protected RegularExpressionValidator revVendorId;
        protected Literal ltlCategory;
        protected TextBox txtCategoryId;
        protected Button btnfilter;
        protected Button btnReset;
        protected GridView gvProducts;
        protected Pager ArchiveListPager;
        
        /// <summary>
        /// Gets the default products display in product list page
        /// </summary>
        private int PageSize
        {
            get
            {
                // An absent setting keeps 50; "25" gives 25; text that does not parse gives 0,
                // because TryParse writes 0 to its out variable on failure.
                var pageSize = ConfigurationManager.AppSettings["ArchivedProductListingPageSize"];
                var defaultPageSize = 50;
                if (pageSize != null)
                {
                    int.TryParse(pageSize, out defaultPageSize);
                }
                return defaultPageSize;
            }
        }

        /// <summary>
        /// Image for rows not yet marked for restore; RestoreButton is shown once IsRestore is
        /// true.
        /// </summary>
        private const string ArchivedButton = "~/Images/disable.png";
        private const string RestoreButton = "~/Images/enable.png";

        #region method
        /// <summary>
        /// override OnInit Method 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ArchiveListPager.PostBackPager = true;
            // Set before LoadProducts so the pager's row numbers read there use this page size.
            ArchiveListPager.RecordsPerPage = PageSize;
            ArchiveListPager.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);
            // Runs in OnInit, before postback event handlers, so the grid is first bound from the
            // query string on every request. It must come before SetContentListControlValues,
            // which reads the fields it fills.
            LoadProducts();
            SetContentListControlValues();
        }

        /// <summary>
        /// Load Products are re-called whenever the page index is changes
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadProducts();
        }

        /// <summary>
        /// To set Parameter value if user clicks enter in text boxes
        /// </summary>
        private void SetContentListControlValues()
        {

            // Only positive ids and non-empty text are written back, so unset filters leave the
            // boxes as they are.
            if (_vendorId > 0)
            {
                txtVendorId.Text = _vendorId.ToString(CultureInfo.CurrentCulture);
            }

            if (_categoryId > 0)
            {
                txtCategoryId.Text = _categoryId.ToString(CultureInfo.CurrentCulture);
            }
            if (_productId > 0)
            {
                txtProductId.Text = _productId.ToString(CultureInfo.CurrentCulture);
            }
            if ((!string.IsNullOrEmpty(_productName)))
            {
                txtArchivedProductName.Text = _productName;
            }
            if ((!string.IsNullOrEmpty(_catalogNumber)))
            {
                txtCatelogNumber.Text = _catalogNumber;
            }

        }

        /// <summary>
        /// Load Products
        /// </summary>
        private void LoadProducts()
        {
            // Convert.ToInt32 throws on non-numeric text. An absent parameter leaves the field at
            // its prior value, which is 0 unless this method already ran in the same request.
            if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                _vendorId = Convert.ToInt32(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                _categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }

            if ((!string.IsNullOrEmpty(Request.QueryString["schpid"])))
            {
                _productId = Convert.ToInt32(Request.QueryString["schpid"], CultureInfo.InvariantCulture);
            }

            // Name and catalog number are cleared on every call, unlike the numeric fields, so
            // they never carry over from an earlier load.
            _productName = "";
            if ((!string.IsNullOrEmpty(Request.QueryString["schpname"])))
            {
                // UrlDecode runs on top of the decoding the query string collection already does.
                _productName = Server.UrlDecode(Request.QueryString["schpname"]);
            }

            _catalogNumber = "";
            if ((!string.IsNullOrEmpty(Request.QueryString["catnum"])))
            {
                _catalogNumber = Server.UrlDecode(Request.QueryString["catnum"]);
            }

            int startIndex = ArchiveListPager.StartingRowNumber;
            int endIndex = ArchiveListPager.EndingRowNumber;

            // A zero-count empty collection is the result when no criterion is given, so the pager
            // still gets a total of 0.
            ArchivedProductCollection dataSource = new ArchivedProductCollection();
            dataSource.TotalCount = 0;
            gvProducts.EmptyDataText = "Please Enter Search Criteria";

            // Searches when any of vendor, category, product id or name is set, or the catalog
            // number is set. For example, catid=7 alone searches; no parameters shows the prompt
            // text instead.
            if (!(_vendorId == 0 && _categoryId == 0 && _productId == 0 && String.IsNullOrEmpty(_productName)) || !String.IsNullOrEmpty(_catalogNumber))
            {
                gvProducts.EmptyDataText = "No Archived Products Found";
                dataSource = GetArchivedProductCollection(startIndex, endIndex);
            }

            gvProducts.DataSource = dataSource;
            gvProducts.DataBind();
            // The total is set before CreatePager builds the page links.
            ArchiveListPager.TotalRecords = dataSource.TotalCount.Value;
            ArchiveListPager.CreatePager(); ;
        }

        /// <summary>
        /// Get Archived Products
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        private ArchivedProductCollection GetArchivedProductCollection(int startIndex, int endIndex)
        {
            // Zero ids are sent to the service as -1, while category id goes as is, including 0.
            // For example, vid=12 with no schpid sends vendorID 12 and productID -1.
            int vendorID = _vendorId != 0 ? _vendorId : -1;
            int productID = _productId != 0 ? _productId : -1;
            // The query is limited to the current admin site.
            int siteID = AdminContext.Current.Site.Id;
            ArchivedProductCollection productCollection = _archivedProductService.GetArchivedProducts(vendorID, _catalogNumber, _productName, productID, _categoryId, startIndex, endIndex, siteID);
            return productCollection;
        }

        /// <summary>
        /// ROws Data bound
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvProducts_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The stored IsRestore flag picks the image, tooltip and confirmation text. If the
                // confirm dialog returns false, the click does not post back.
                ArchivedProduct archievedProduct = e.Row.DataItem as ArchivedProduct;
                ImageButton restoreButton = (ImageButton)e.Row.FindControl("btnProductRestore");
                if (!archievedProduct.IsRestore)
                {
                    restoreButton.ImageUrl = ArchivedButton;
                    restoreButton.ToolTip = "Click to restore as an enabled product";
                    restoreButton.Attributes.Add("onclick", "return confirm('Are you sure you want to restore the product')");
                }
                else
                {
                    restoreButton.ImageUrl = RestoreButton;
                    restoreButton.ToolTip = "Click to cancel the restoring process";
                    restoreButton.Attributes.Add("onclick", "return confirm('Are you sure you want to disable restoring the product')");
                }

                // Quantity is shown as the entity's text value without formatting.
                Literal ltlQuantity = e.Row.FindControl("ltlQuantity") as Literal;
                ltlQuantity.Text = archievedProduct.Quantity;
                CheckBox restoreHidden = (CheckBox)e.Row.FindControl("chkRestoreHidden");
                restoreHidden.Checked = archievedProduct.RestoreHidden;
                restoreHidden.ToolTip = "Set the hidden property when product gets restored";
                // The hidden-on-restore choice can only be edited while the product is not marked
                // for restore.
                restoreHidden.Enabled = !archievedProduct.IsRestore;
            }
        }

        /// <summary>
        /// Event handler for the click on the search button.
        /// </summary>
        /// <param name="sender">The sender control.</param>
        /// <param name="e">The event argument associated with the event.</param>
        protected void btnArchiveSearch_Click(object sender, EventArgs e)
        {
            // The pager is reset before the redirect. Response.Redirect ends the current request,
            // so the grid is rebuilt from the new URL's parameters.
            ArchiveListPager.ResetCurrentPage(); //Set page size to show first page again
            SetParameters();
            Response.Redirect(Navigation.GetArchiveProductsListPageSearchUrl(_categoryId, _vendorId, _productId, _productName, _catalogNumber, 1, 1));
        }

        /// <summary>
        /// Set Parameters by checking the input value in the controls
        /// </summary>
        private void SetParameters()
        {
            // Every field is reset first, so an emptied box clears its filter rather than keeping
            // the old value.
            _productId = 0;
            if (!string.IsNullOrEmpty(txtProductId.Text.Trim()))
            {
                // Convert.ToInt32 throws on non-numeric product id text. Category and vendor below
                // use TryParse instead, so unparseable text there leaves the field 0.
                _productId = Convert.ToInt32(txtProductId.Text.Trim(), CultureInfo.InvariantCulture);
            }
            _productName = string.Empty;
            if (!string.IsNullOrEmpty(txtArchivedProductName.Text.Trim()))
            {
                _productName = txtArchivedProductName.Text.Trim();
            }
            _catalogNumber = string.Empty;
            if (!string.IsNullOrEmpty(txtCatelogNumber.Text.Trim()))
            {
                _catalogNumber = txtCatelogNumber.Text.Trim();
            }
            _categoryId = 0;
            _vendorId = 0;
            int categoryId = 0;
            int vendorId = 0;
            // TryParse on empty or invalid text returns false, so the field stays 0 and that
            // filter is dropped.
            if (int.TryParse(txtCategoryId.Text.Trim(), out categoryId))
            {
                _categoryId = categoryId;
            }
            if (int.TryParse(txtVendorId.Text.Trim(), out vendorId))
            {
                _vendorId = vendorId;
            }
        }

        /// <summary>
        /// Event handler for the click on the reset filter button.
        /// </summary>
        /// <param name="sender">The sender control.</param>
        /// <param name="e">The event argument associated with the event.</param>
        protected void btnResetAll_Click(object sender, EventArgs e)
        {
            ArchiveListPager.ResetCurrentPage();
            // The pager is reset and the browser is redirected to the products list URL with its
            // parameters set to 0 and 1.
            Response.Redirect(Navigation.GetProductsListPageUrl(0, 0, 1, 1));
        }

        /// <summary>
        /// Event handler for the click on the archived Products.
        /// This Method will be executed when the User clicks on Archived Logo. 
        /// </summary>
        /// <param name="sender">The sender control.</param>
        /// <param name="e">The event argument associated with the event.</param>
        protected void btnRestore_Click(object sender, EventArgs e)
        {
            //Get The Current Row 
            GridViewRow row = (GridViewRow)((ImageButton)sender).Parent.Parent;

            // The button sits in a cell whose parent is the row; the row index selects the grid's
            // data key for this item.
            int archivedProductId = 0;
            Int32.TryParse(gvProducts.DataKeys[row.RowIndex].Value.ToString(), out archivedProductId);
            ArchivedProduct archivedProduct = null;
            // A key of 0 or one that does not parse leaves the id at 0, and then nothing is loaded
            // or saved.
            if (archivedProductId != 0)
            {
                archivedProduct = _archivedProductService.GetArchivedProduct(archivedProductId);
                ImageButton restoreButton = (ImageButton)row.FindControl("btnProductRestore");
                CheckBox restoreHidden = (CheckBox)row.FindControl("chkRestoreHidden");
                // The checkbox state is copied to RestoreHidden before the toggle, so it is saved
                // in both directions.
                archivedProduct.RestoreHidden = restoreHidden.Checked;
                if (!archivedProduct.IsRestore)
                {
                    archivedProduct.IsRestore = true;
                    restoreButton.ImageUrl = RestoreButton;
                    restoreButton.ToolTip = "Restored Archived Product";
                    restoreHidden.Enabled = false;
                }
                else
                {
                    archivedProduct.IsRestore = false;
                    restoreButton.ImageUrl = ArchivedButton;
                    restoreButton.ToolTip = "Archived Product";
                    restoreHidden.Enabled = true;
                }
                // The flag change and RestoreHidden are persisted before the rebind, so the reload
                // shows the saved state.
                _archivedProductService.SaveArchivedProduct(archivedProduct);
                // Rebinding re-reads the filters, rebuilds the rows and runs
                // gvProducts_RowDataBound again for each row, which sets each row's image, tooltip
                // and checkbox state anew.
                LoadProducts();
            }
        }

        #endregion
    }
}
