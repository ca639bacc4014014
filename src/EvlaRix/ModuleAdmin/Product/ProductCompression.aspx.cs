/*
 * Code-behind for an admin page in the catalog area that builds a list of child products, each
 * tied to a compression group, and then saves them under a parent product. The two lists being
 * built live in session state and are kept in step by product id. The vendor of the first accepted
 * product is kept in view state, and every later product must match it. Add and delete clicks
 * change the session lists and rebind the grid. The save handlers write the product list and the
 * group links through the product service and then redirect to a product edit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductCompression : PageBase
    {
        #region Fields

        /// <summary>
        /// One service instance per page object, shared by every handler and row-binding call on
        /// this request.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        
        /// <summary>
        /// View-state key for the vendor id. It lasts only across postbacks of this page, while the
        /// product lists sit in session.
        /// </summary>
        private const string ProductCompressionVendorIdViewStateKey = "EvlaRix.ModuleAdmin.Product.ProductCompression.VendorId";

        #endregion
        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // On the first GET, both session lists are emptied so items left from an earlier visit
            // in the same session do not show up again.
            if (!IsPostBack)
            {
                ClearSessionData();
            }
            lblTitle.Text = "Product Compression";
            Title = "Product Compression";
        } 

        #endregion
        #region Protected Properties

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Catalog; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Zero means no vendor has been fixed yet, either because the view-state entry is absent
        /// or because it was reset to null.
        /// </summary>
        private int VendorId
        {
            get
            {
                int vendorId = 0;

                if (ViewState[ProductCompressionVendorIdViewStateKey] != null)
                {
                    vendorId = int.Parse(ViewState[ProductCompressionVendorIdViewStateKey].ToString()
                        , CultureInfo.InvariantCulture);
                }
                return vendorId;
            }
            set
            {
                ViewState[ProductCompressionVendorIdViewStateKey] = value;
            }
        }

        /// <summary>
        /// Getter creates and stores an empty collection when the session has none. The object
        /// returned is the one held in session, so Add and Remove calls on it persist without the
        /// setter.
        /// </summary>
        public ProductCompressionGroupToProductCollection CompressionGroupToProductCollection
        {
            get
            {
                ProductCompressionGroupToProductCollection _list;

                if (HttpContext.Current.Session["ProductCompression.GroupToProductCollection"] != null)
                {
                    _list = HttpContext.Current.Session["ProductCompression.GroupToProductCollection"] as ProductCompressionGroupToProductCollection;
                }
                else
                {
                    _list = new ProductCompressionGroupToProductCollection();
                    HttpContext.Current.Session["ProductCompression.GroupToProductCollection"] = _list;
                }

                return _list;
            }
            set
            {
                HttpContext.Current.Session["ProductCompression.GroupToProductCollection"] = value;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Same lazy session pattern as the group list. It holds the full product entities that are
        /// later passed to SaveProductToProductList.
        /// </summary>
        public ProductCollection ChildProductCollection
        {
            get
            {
                ProductCollection _list;

                if (HttpContext.Current.Session["ProductCompression.ChildProductCollection"] != null)
                {
                    _list = HttpContext.Current.Session["ProductCompression.ChildProductCollection"] as ProductCollection;
                }
                else
                {
                    _list = new ProductCollection();
                    HttpContext.Current.Session["ProductCompression.ChildProductCollection"] = _list;
                }

                return _list;
            }
            set
            {
                HttpContext.Current.Session["ProductCompression.ChildProductCollection"] = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Checks the entered product id (parse, existence, not already linked or listed, same
        /// vendor), then the optional group id. It then picks the group and appends the product to
        /// both session lists.
        /// </summary>
        protected void btnAddProduct_Click(object sender, EventArgs e)
        {

            int _productId = 0;
            string _msg = string.Empty;
            VerticalPlatform.Core.Data.Entities.Product _product = null;
            string selectedProduct = textProductId.Text.Trim();

            int _groupId = 0;
            ProductCompressionGroupCollection _productCompressionGroups = null;
            ProductCompressionGroup _defaultProductCompessionGroup = null;


            //get default product compression group of the site
            _defaultProductCompessionGroup = _productService.GetProductCompressionGroupsBySiteId(SiteId)
                .FirstOrDefault(x => x.IsDefault==true);

            // A non-numeric or blank id short-circuits with the "valid product id" message, so the
            // lookups further down never run for it.
            if (!string.IsNullOrWhiteSpace(selectedProduct) && int.TryParse(selectedProduct, out _productId))
            {
                _product = _productService.GetProduct(_productId);

                if (_product == null)
                {
                    _msg = "Please enter an existing product id.";
                }
                else
                {
                    _msg = ValidateAddedItem(_productId);
                }
            }
            else
            {
                _msg = "Please enter a valid product id.";
            }

            // The group-id check runs only if the product passed, so at most one product message
            // plus one group message is shown.
            if (string.IsNullOrWhiteSpace(_msg))
            {
                _msg += ValidateGroupNumbers();
            }


            if (string.IsNullOrWhiteSpace(_msg))
            {

                
                //select entered product compression group id to add new records start
                _productCompressionGroups = _productService.GetProductCompressionGroups(_productId);

                

                // When the group box is blank or non-numeric, the group is inferred. For example,
                // if the product has no groups and the site default is 3, the group becomes 3. If
                // it already has groups 7 and 9, it becomes 7. With no existing groups and no site
                // default, it remains 0.
                if (!int.TryParse(txtGroupId.Text, out _groupId))
                {
                    if(_productCompressionGroups == null || (_productCompressionGroups != null && _productCompressionGroups.Count == 0))
                    {
                        //no existing product compressions groups relationship for this product
                        //set default product compression group
                        if(_defaultProductCompessionGroup != null)
                        {
                            _groupId = _defaultProductCompessionGroup.Id;
                        }

                    }
                    else if(_productCompressionGroups.Count != 0)
                    {
                        _groupId = _productCompressionGroups.First().Id;
                    }
                }

                //if the existing product compression groups has one of the relationship with default product compression group
                //then other product compreesion group cannot be associated with this product
                if(_productCompressionGroups != null && _productCompressionGroups.Count > 0)
                {
                    ProductCompressionGroup _defaultProductCompression = 
                        _productCompressionGroups.FirstOrDefault(x => x.IsDefault == true);

                    if(_defaultProductCompression == null)
                    {
                        //this product is associate to other product compression group hence cannot be associated to
                        //default product compression group
                        //check if the selected _groupId is default product compression group id
                        if(_defaultProductCompessionGroup!=null 
                            && _groupId == _defaultProductCompessionGroup.Id)
                        {

                            _msg += "Product already associated to compression group(s) hence cannot be associated to default compression group";
                        }
                    }
                }
                //select entered product compression group id to add new records end

            }
            if (!string.IsNullOrWhiteSpace(_msg))
            {
                // ValidVendor may have just set VendorId from a product that was then rejected.
                // Resetting it while the list is still empty keeps that rejected product from
                // fixing the vendor.
                if (CompressionGroupToProductCollection.Count == 0)
                {
                    ViewState[ProductCompressionVendorIdViewStateKey] = null;
                }
                NotifyHelper.SetMessage(_msg, "info");
                return;
            }

            // Both session lists get the same product, so the grid and the later save see matching
            // entries.
            ChildProductCollection.Add(_product);

            ProductCompressionGroupToProduct _productCompressionGroupToProduct =
                new ProductCompressionGroupToProduct();
            _productCompressionGroupToProduct.ProductCompressionGroupId = _groupId;
            _productCompressionGroupToProduct.ProductId = _product.Id;
            _productCompressionGroupToProduct.Enabled = true;
            CompressionGroupToProductCollection.Add(_productCompressionGroupToProduct);

            //update product IsContentModified =1 
            _productService.UpdateProductContentModifiedStatus(_product.Id.ToString(), true);


            BindToGridView();
        }

        /// <summary>
        /// Binds from session, so each call shows every item added so far, not only this postback's
        /// item.
        /// </summary>
        private void BindToGridView()
        {
            gvGroupProduct.DataSource = this.CompressionGroupToProductCollection;
            gvGroupProduct.DataBind();
        }

        /// <summary>
        /// An empty or non-numeric group box yields no message here; the add handler then infers
        /// the group instead.
        /// </summary>
        private string ValidateGroupNumbers()
        {
            int _groupId = 0;
            string _msg = string.Empty;
            if (!string.IsNullOrWhiteSpace(txtGroupId.Text) && int.TryParse(txtGroupId.Text, out _groupId))
            {
                ProductCompressionGroup _productCompressionGroup = _productService.GetProductCompressionGroupById(_groupId);

                if (_productCompressionGroup == null)
                {
                    _msg += "Please select one of the existing group";
                }
            }

            return _msg;
        }

        private void ClearControllers()
        {
            textProductId.Text = string.Empty;
            txtGroupId.Text = string.Empty;
        }

        /// <summary>
        /// The "already added" check overwrites the "already associate" message when both apply.
        /// The vendor message is appended after whichever one remains.
        /// </summary>
        private string ValidateAddedItem(int itemId)
        {
            string _msg = string.Empty;

            if (_productService.IsAssociateToProductCompression(itemId))
            {
                _msg = "Product already associate to product compression.";
            }

            if (CompressionGroupToProductCollection.FirstOrDefault(x => x.ProductId == itemId) != null)
            {
                _msg = "Product is already added.";
            }

            _msg += ValidVendor(itemId);

            return _msg;
        }

        /// <summary>
        /// Has a side effect. For the first product, while VendorId is 0 and the list is empty, it
        /// records that product's vendor and returns no error. After that, any product with a
        /// different manufacturer id yields the leading-space message that gets appended to other
        /// text.
        /// </summary>
        private string ValidVendor(int itemId)
        {
            string _msg = string.Empty;
            if (VendorId == 0 && CompressionGroupToProductCollection.Count == 0)
            {
                Vendor _vendorObject = _productService.GetManufacturer(itemId);

                VendorId = _vendorObject.Id;
            }
            else if (VendorId != 0)
            {
                Vendor _vendorObject = _productService.GetManufacturer(itemId);
                if (VendorId != _vendorObject.Id)
                {
                    _msg = " Selected products should be from one vendor.";
                }
            }
            return _msg;
        }

        /// <summary>
        /// Runs only when the parent id parses. The parent must exist, must not be among the
        /// children, and must share the children's vendor. Only then are the product list and each
        /// group link saved, in that order.
        /// </summary>
        protected void btnSaveProduct_Click(object sender, EventArgs e)
        {
            int _parentProductId = 0;
            string _msg = string.Empty;
            bool _isDuplicate = false;


            if (int.TryParse(txtParentProductId.Text.Trim(), out _parentProductId))
            {
               if (_productService.GetProduct(_parentProductId) == null)
                {
                    _msg = "Please enter an existing product id.";
                }
               else if (Validate(_parentProductId))
                {
                    // The assignment inside the condition keeps the vendor message in _msg, so a
                    // mismatch falls through to the notice below.
                    if (string.IsNullOrEmpty((_msg = ValidVendor(_parentProductId))))
                    {
                        _productService.SaveProductToProductList(_parentProductId, ChildProductCollection);

                        foreach (ProductCompressionGroupToProduct _productGroupToProduct in this.CompressionGroupToProductCollection)
                        {
                            // Each link is saved on its own. A constraint violation on one is
                            // noted and skipped, so the other links are still written.
                            try
                            {
                                _productService.SaveProductCompressionGroupToProduct(_productGroupToProduct);
                            }
                            catch (ConstraintException)
                            {
                                _isDuplicate = true;
                            }
                        }

                        if (_isDuplicate)
                        {
                            _msg += "Duplicate product to compression group relationships were ignored. Rest of them are added successfully.";
                        }

                        // Session lists are cleared before leaving so a return visit starts empty.
                        // VendorId needs no reset because view state does not survive the
                        // redirect.
                        ClearSessionData();
                        Response.Redirect(Navigation.GetProductEditPage(_parentProductId));
                    }
                }
                
                if (!string.IsNullOrWhiteSpace(_msg))
                {
                    NotifyHelper.SetMessage(_msg, "info");
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one child is listed and the parent id is not one of
        /// them. Each failing case posts its own notice.
        /// </summary>
        private bool Validate(int parentProductId)
        {

            bool _isValid = false;


            if (ChildProductCollection.Count > 0)
            {
                //parent product check
                if (ChildProductCollection.FirstOrDefault(p => p.Id == parentProductId) == null)
                {
                    _isValid = true;
                }
                else
                {
                    NotifyHelper.SetMessage("Parent product can not be in child product list.", "info");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Add Child products first.", "info");
            }
            return _isValid;
        }

        /// <summary>
        /// Setting both keys to null makes the lazy getters create fresh empty collections on next
        /// access.
        /// </summary>
        private void ClearSessionData()
        {
            HttpContext.Current.Session["ProductCompression.ChildProductCollection"] = null;
            HttpContext.Current.Session["ProductCompression.GroupToProductCollection"] = null;
        }

        /// <summary>
        /// Fills the group title and product name for each row with one service lookup apiece per
        /// row. The delete link carries the product id because rows are keyed by product, not by
        /// group.
        /// </summary>
        protected void gvGroupProduct_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ProductCompressionGroupToProduct _item = e.Row.DataItem as ProductCompressionGroupToProduct;

            if (_item != null)
            {
                Label lblGroup = e.Row.FindControl("lblProductCompressionGroup") as Label;
                if (lblGroup != null)
                {
                    ProductCompressionGroup _group = _productService.GetProductCompressionGroupById(_item.ProductCompressionGroupId);
                    if (_group != null)
                    {
                        lblGroup.Text = _group.GroupTitle;
                    }
                }
                Label lblProduct = e.Row.FindControl("lblProduct") as Label;
                VerticalPlatform.Core.Data.Entities.Product _product = _productService.GetProduct(_item.ProductId);
                if (lblProduct != null && _product != null)
                {
                    lblProduct.Text = _product.Name;
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = _item.ProductId.ToString(CultureInfo.InvariantCulture);
                }

            }
        }

        /// <summary>
        /// Removes the entry matching the product id from both session lists, then rebinds. When no
        /// children remain, the vendor restriction is lifted so the next product can set a new one.
        /// </summary>
        protected void gvGroupProduct_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteProductCompressionGroupToProduct")
            {
                int deletedProductId = 0;

                if (int.TryParse(e.CommandArgument.ToString(), out deletedProductId))
                {
                    ProductCompressionGroupToProduct _productCompressionGroupToProduct = CompressionGroupToProductCollection
                        .FirstOrDefault(x => x.ProductId == deletedProductId);

                    CompressionGroupToProductCollection.Remove(_productCompressionGroupToProduct);
                    BindToGridView();

                    VerticalPlatform.Core.Data.Entities.Product removeProduct = ChildProductCollection.FirstOrDefault(p => p.Id == deletedProductId);
                    if (removeProduct != null)
                    {
                        ChildProductCollection.Remove(removeProduct);
                    }

                    if (ChildProductCollection.Count == 0)
                    {
                        ViewState[ProductCompressionVendorIdViewStateKey] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Saves only the group links from session, with duplicates skipped as in the save handler.
        /// It does not call SaveProductToProductList or clear the session lists before redirecting
        /// to the edit page overload that takes a flag.
        /// </summary>
        protected void btnAddNewProduct_Click(object sender, EventArgs e)
        {
            string _msg = string.Empty;
            bool _isDuplicate = false;

            foreach (ProductCompressionGroupToProduct _productGroupToProduct in this.CompressionGroupToProductCollection)
            {
                try
                {
                    _productService.SaveProductCompressionGroupToProduct(_productGroupToProduct);
                }
                catch (ConstraintException)
                {
                    _isDuplicate = true;
                }
            }

            if (_isDuplicate)
            {
                _msg += "Duplicate product to compression group relationships were ignored. Rest of them are added successfully.";
            }

            if (!string.IsNullOrWhiteSpace(_msg))
            {
                NotifyHelper.SetMessage(_msg, "info");
            }
            Response.Redirect(Navigation.GetProductEditPage(true));
        }
    }
}
