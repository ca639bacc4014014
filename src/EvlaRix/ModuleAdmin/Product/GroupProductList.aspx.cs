using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
 
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    /// <summary>
    /// Page for listing and managing products of product compression groups.
    /// </summary>
    public partial class GroupProductList : PageBase
    {
        #region Private Fields

        /// <summary>
        /// Product service.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Search by product id.
        /// </summary>
        private int? _productId;

        /// <summary>
        /// Search by group id
        /// </summary>
        private int? _groupId;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Subsystem to decide the subsystem parent menu
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Product; }
        }

        /// <summary>
        /// Operation to decide the subsystem parent menu
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets PageSize from Configuration and Helper class
        /// </summary>
        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// Gets or Sets index of current page
        /// </summary>
        private int PageIndex
        {
            get
            {
                // Get current page index from view state, if not available set to 1
                int pageIndex = 1;
                if (this.ViewState["PageIndex"] != null && !String.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }

            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Binds grouped product data on grid view
        /// </summary>
        private void GridViewDataBind()
        {
            if (!String.IsNullOrEmpty(txtGroupId.Text))
            {
                _groupId = Int32.Parse(txtGroupId.Text, CultureInfo.InvariantCulture);
            }

            if (!String.IsNullOrEmpty(txtProductId.Text))
            {
                _productId = Int32.Parse(txtProductId.Text, CultureInfo.InvariantCulture);
            }

            ProductCompressionGroupToProductCollection productCompressionGroupToProductCollection = this._productService.GetGroupedProductsByProductCompressionGroupIdProductId(_groupId, _productId, this.PageIndex, this.PageSize, base.SiteId);

            gvGroupProduct.DataSource = productCompressionGroupToProductCollection;
            gvGroupProduct.DataBind();

            if (productCompressionGroupToProductCollection.TotalCount.HasValue)
            {
                pgPager.TotalRecords = productCompressionGroupToProductCollection.TotalCount.Value;
                pgPager.CreatePager();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Page load event
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            lnkAddProduct.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddProductToCompressionGroup, null);

            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["pcgid"]))
                {
                    _groupId = Int32.Parse(Request.QueryString["pcgid"], CultureInfo.InvariantCulture);

                    txtGroupId.Text = _groupId.Value.ToString(CultureInfo.InvariantCulture);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("pcgid", _groupId.Value.ToString(CultureInfo.InvariantCulture));
                    lnkAddProduct.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddProductToCompressionGroup, parameters);
                }
            }

            this.GridViewDataBind();
        }

        /// <summary>
        /// page Init life cycle event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.pgPager.PageIndexClickEvent += new Pager.PageIndexClick(this.pageIndex_Click);
            this.pgPager.RecordsPerPage = this.PageSize;
        }

        /// <summary>
        /// Filter button on click event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected void btnFilter_Click(object sender, EventArgs e)
        {
            this.PageIndex = 1;
            this.pgPager.ResetCurrentPage();
            this.GridViewDataBind();
        }

        /// <summary>
        /// reset button on click event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            _groupId = null;
            _productId = null;
            txtGroupId.Text = String.Empty;
            txtProductId.Text = String.Empty;

            this.PageIndex = 1;
            this.pgPager.ResetCurrentPage();
            this.GridViewDataBind();
        }

        /// <summary>
        /// Grid view row command event;
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The <see cref="T:System.Web.UI.WebControls.GridViewCommandEventArgs" /> instance containing the event data.</param>
        protected void gvGroupProduct_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteProductCompressionGroupToProduct")
            {
                int productCompressionGroupToProductId = 0;

                if (Int32.TryParse(e.CommandArgument.ToString(), out productCompressionGroupToProductId))
                {
                    // Get the product compression group to product object.
                    ProductCompressionGroupToProduct productCompressionGroupToProduct 
                        = this._productService.GetProductCompressionGroupToProductById(productCompressionGroupToProductId);

                    // Get the product compression group object.
                    ProductCompressionGroup productCompressionGroup 
                        = this._productService.GetProductCompressionGroupById(productCompressionGroupToProduct.ProductCompressionGroupId);

                    // Enforce user to remove the product to product associations for default compression group.
                    if (productCompressionGroup.IsDefault)
                    {
                        ProductToProductCollection ptpList = this._productService.GetParentProductAssociations(productCompressionGroupToProduct.ProductId);

                        if (ptpList.Count == 0)
                        {
                            this._productService.DeleteCompressionGroupToProduct(productCompressionGroupToProductId);

                            this.PageIndex = 1;
                            this.pgPager.ResetCurrentPage();
                        }
                        else
                        {
                            NotifyHelper.SetMessage("Please remove product to product association before remove from default group.", "warning");
                        }
                    }
                    else 
                    {
                        // Remove the product from the compression group
                        this._productService.DeleteCompressionGroupToProduct(productCompressionGroupToProductId);

                        // Get all the compression group list.
                        ProductCompressionGroupCollection productCompressionGroups = this._productService.GetProductCompressionGroups(productCompressionGroupToProduct.ProductId);

                        // If there is no more compression group, re-add the default compression group.
                        if (productCompressionGroups.Count == 0)
                        {
                            this._productService.AddDefaultCompressionGroupToProduct(productCompressionGroupToProduct.ProductId);
                        }

                        this.PageIndex = 1;
                        this.pgPager.ResetCurrentPage();
                    }

                    this._productService.UpdateProductContentModifiedStatus(productCompressionGroupToProduct.ProductId.ToString(), true);

                    GridViewDataBind();
                }
            }
        }

        /// <summary>
        /// Grid view row data bound event.
        /// </summary>
        /// <param name="sender">Grid view.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvGroupProduct_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ProductCompressionGroupToProduct productCompressionGroupToProduct = e.Row.DataItem as ProductCompressionGroupToProduct;

            if (productCompressionGroupToProduct != null)
            {
                // Configure the product compression group.
                Label lblProductCompressionGroup = e.Row.FindControl("lblProductCompressionGroup") as Label;

                if (lblProductCompressionGroup != null)
                {
                    ProductCompressionGroup productCompressionGroup = this._productService.GetProductCompressionGroupById(productCompressionGroupToProduct.ProductCompressionGroupId);
                    if (productCompressionGroup != null)
                    {
                        lblProductCompressionGroup.Text = productCompressionGroup.GroupTitle;
                    }
                }

                //// Configure the enabled checkbox.
                CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;

                if (chkEnabled != null)
                {
                    chkEnabled.Checked = productCompressionGroupToProduct.Enabled;
                }

                // Configure the product name.
                Label lblProduct = e.Row.FindControl("lblProduct") as Label;

                VerticalPlatform.Core.Data.Entities.Product product = this._productService.GetProduct(productCompressionGroupToProduct.ProductId);

                if (lblProduct != null && product != null)
                {
                    lblProduct.Text = product.Name;
                }

                // Configure the delete link button.
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = productCompressionGroupToProduct.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Handle the PageIndex click from the page class
        /// Rebind the grid based on the page index
        /// </summary>
        protected void pageIndex_Click()
        {
            this.PageIndex = pgPager.CurrentPageNumber;
            this.GridViewDataBind();
        }

        #endregion
    }
}
