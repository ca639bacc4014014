/*
 * Runs a dialog page that adds or edits one related-product entry in the parent product's
 * related-product list, which is held in ProductTabInformationModel. On first load it clears the
 * form and, when a "colIndx" query value is present, fills the form from that list entry. OnSave
 * checks the typed id against the current site and against the parent product given by "prid". It
 * then appends a new ProductToProductInformation or updates the indexed one in place.
 * AddEditRelatedProduct writes only to that shared list; the one direct service write adds a
 * default compression group to the related product.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Product
{
    using Product = VerticalPlatform.Core.Data.Entities.Product;

    public partial class AddRelatedProducts : DialogBase
    {
        // Services            
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        // Properties       
        public override string Title 
        { 
            get 
            {
                return "Add/Edit Related Product";
            }
        }

        /// <summary>
        /// Entries are appended to or changed in place in this shared list, so whatever else reads
        /// ProductTabInformationModel sees the dialog's edits.
        /// </summary>
        private ProductToProductInformationCollection ProductToProductList
        {
            get { return ProductTabInformationModel.ProductToProductList; }
        }

        /// <summary>
        /// Parent product id; 0 when "prid" is absent, and Convert.ToInt32 throws on a non-numeric
        /// value.
        /// </summary>
        private int ProductId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
                    return Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);

                return 0;
            }
        }

        /// <summary>
        /// A value means edit mode and null means add mode; the index is not range-checked, so an
        /// out-of-range value fails when the list is indexed.
        /// </summary>
        private int? ProductToProductListIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                    return Convert.ToInt32(Request.QueryString["colIndx"], CultureInfo.InvariantCulture);

                return null;
            }
        }

        /// <summary>
        /// Only the first request fills the form, so values posted back are not overwritten before
        /// OnSave reads them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {            
            if (!this.Page.IsPostBack)
            {
                ResetProductDetail();
                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                {
                    SetProductDetail();
                }
            }    
        }

        public override void OnSave()
        {
            int addRelatedProductId = 0;
            int linkedProductId = 0;
            int sku;
            string releatedProductName = string.Empty;

            // Checks run in order: integer parse, site membership, then not the parent itself.
            // Each failure raises an Error dialog event and leaves the list untouched; for
            // example, prid=12 with 12 typed gives "Product relation is invalid."
            if (string.IsNullOrEmpty(txtProductId.Text) || !int.TryParse(txtProductId.Text, out sku))
            {
                OnDialogEvent(this, DialogEventResult.Error, "Product Id is invalid.");
            }
            else
            {
                addRelatedProductId = Convert.ToInt32(txtProductId.Text, CultureInfo.InvariantCulture);

                if (!IsValidSiteProduct(addRelatedProductId))
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Product is invalid or not related to the site.");
                }
                else if (addRelatedProductId == ProductId)
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Product relation is invalid.");
                }
                else
                {
                    // Getting product to product Id, if in edit mode           
                    if (ProductToProductListIndex.HasValue)
                    {
                        // In edit mode this is the entry's current Product.Id. If that Id is 0 the
                        // add branch runs, but AddEditRelatedProduct still edits the indexed entry
                        // because the index has a value.
                        linkedProductId = ProductToProductList[ProductToProductListIndex.Value].Product.Id;
                    }

                    if (linkedProductId == 0)
                    {
                        // The duplicate check is made only on this path, so an edit can point an
                        // entry at a product that is already related.
                        if (!IsProductAdded(addRelatedProductId))
                        {
                            Product releatedProduct = _productService.GetProduct(addRelatedProductId);
                            AddEditRelatedProduct(releatedProduct);
                            OnDialogEvent(this, DialogEventResult.Success, "The related product is successfully related.", true);
                        }
                        else
                        {
                            releatedProductName = _productService.GetProduct(addRelatedProductId).Name;
                            OnDialogEvent(this, DialogEventResult.Error, "The selected product '" + releatedProductName + "' is already related.");
                            // Returning here also skips the compression step below, which runs
                            // after either success path.
                            return;
                        }
                    }
                    else
                    {
                        Product releatedProduct = _productService.GetProduct(addRelatedProductId);
                        AddEditRelatedProduct(releatedProduct);
                        OnDialogEvent(this, DialogEventResult.Success, "The related product is successfully edited.", true);
                    }

                    // Applies to the related product, not the parent, and is called directly
                    // through the service.
                    var productHasDefaultCompression = _productService.IsAssociateToProductCompression(addRelatedProductId);
                    if (!productHasDefaultCompression)
                    {
                        _productService.AddDefaultCompressionGroupToProduct(addRelatedProductId);
                    }
                }
            }
        }

        private void SetProductDetail()
        {
            if (ProductToProductListIndex.HasValue)
            {
                ProductToProduct productToProduct = ProductToProductList[ProductToProductListIndex.Value].ProductToProduct;
                Product product = ProductToProductList[ProductToProductListIndex.Value].Product;

                // If either half of the entry is null, the form keeps the values set by
                // ResetProductDetail.
                if (productToProduct != null && product != null)
                {
                    txtProductName.Text = product.Name;
                    // Name and id are locked in edit mode, leaving only sort order and the enabled
                    // flag editable.
                    txtProductName.Enabled = false;
                    txtProductId.Text = productToProduct.ProductId.ToString(CultureInfo.InvariantCulture);
                    txtProductId.Enabled = false;
                    sortOrderTextBox.Text = productToProduct.SortOrder.ToString(CultureInfo.InvariantCulture);

                    if (!productToProduct.Enabled)
                    {
                        chkProductEnabled.Checked = false;
                    }
                    else
                    {
                        chkProductEnabled.Checked = true;
                    }
                }
            }
        }

        private void AddEditRelatedProduct(Product releatedProduct)
        {
            ProductToProductInformation productToProductInformation;
            ProductToProduct access;
            Product product;

            // Getting Information from the collection, if in edit mode           
            if (!ProductToProductListIndex.HasValue)
            {
                productToProductInformation = new ProductToProductInformation();
                access = new ProductToProduct();
                product = new Product();
                productToProductInformation.ProductToProduct = access;
                productToProductInformation.Product = product;
                ProductToProductList.Add(productToProductInformation);
            }
            else
            {
                productToProductInformation = ProductToProductList[ProductToProductListIndex.Value];
                access = productToProductInformation.ProductToProduct;
                product = productToProductInformation.Product;
            }

            // Only Id and Name are copied into the list's Product, not the whole fetched product.
            product.Id = releatedProduct.Id;
            product.Name = releatedProduct.Name;

            access.ProductId = releatedProduct.Id;
            access.ParentProductId = ProductId;

            int sortOrder;
            // A blank or non-integer sort order leaves SortOrder unchanged: its default on a new
            // entry, or its previous value when editing.
            if (int.TryParse(sortOrderTextBox.Text, out sortOrder))
            {
                access.SortOrder = sortOrder;
            }

            access.Enabled = chkProductEnabled.Checked;
        }

        /// <summary>
        /// New entries start enabled because the checkbox defaults to checked.
        /// </summary>
        private void ResetProductDetail()
        {
            txtProductName.Text = string.Empty;
            txtProductId.Text = string.Empty;
            sortOrderTextBox.Text = string.Empty;
            chkProductEnabled.Checked = true;
        }

        private bool IsProductAdded(int productId)
        {
            // Matches on the related id stored in each entry's ProductToProduct, and throws if an
            // entry has a null ProductToProduct.
            foreach (ProductToProductInformation item in ProductToProductList)
            {
                if (item.ProductToProduct.ProductId == productId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the product exists and its SiteId equals the current admin site; a
        /// missing product gives false.
        /// </summary>
        private bool IsValidSiteProduct(int productId)
        {
            Product product = new Product();
            product = _productService.GetProduct(productId);
            int siteId = AdminContext.Current.Site.Id;
            if (product != null && siteId == product.SiteId)
            {
                return true;
            }

            return false;
        }

    }
}
