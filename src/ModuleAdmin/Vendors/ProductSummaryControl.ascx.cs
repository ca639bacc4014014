/*
 * Shows a vendor's product counts by status and a paged grid of that vendor's products, filtered
 * by the selected status tab. OnInit sizes the pager, and OnLoad fills the count labels from
 * VendorInfoModel.ProductSummary before loading products for the status kept in hdnSelectedStatus.
 * LoadProducts stores that status, fetches one page through ProductService and binds the grid.
 * Binding raises gvProducts_RowDataBound for each row, which sets the enable toggle and the edit,
 * lead and multimedia links. Tab clicks reset paging to page 1, and pager clicks keep the status
 * but change the page index held in ViewState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    using Product = VerticalPlatform.Core.Data.Entities.Product;

    public class ProductSummaryControl : ControlBase
    {
        #region constants

        /// <summary>
        /// Indexes into gvProducts.Columns used by SetPermitedActions; they must match the column
        /// order declared in the markup, and the lead and edit constants both resolve to index 5.
        /// </summary>
        private const int LeadLinkColumn          = 5;
        private const int ProductEditLinkColumn   = 5;
        private const int MultimediaEditLinkColumn = 4;
        /// <summary>
        /// Status codes passed to LoadProducts and SetTitle next to the ProductStatus values; they
        /// must differ from those enum values or the case labels in SetTitle would clash at compile
        /// time.
        /// </summary>
        private const int AllProductStatus        = 5;
        private const int LiveProductStatus       = 6; 
        /// <summary>
        /// EnableButton is shown for enabled products and DisableButton for disabled ones, both in
        /// row binding and in the toggle handler.
        /// </summary>
        private const string DisableButton        = "~/Images/disable.png";
        private const string EnableButton         = "~/Images/enable.png";

        #endregion

        protected LinkButton lbtnMiniized;
        protected Label      lblMinimized;
        protected LinkButton lbtnStandard;
        protected Label      lblStandard;
        protected LinkButton lbtnFeatured;
        protected Label      lblFeatured;
        protected LinkButton lbtnFeaturedPlus;
        protected Label      lblFeaturedPlus;
        protected LinkButton lbtnTotal;
        protected Label      lblTotal;

        protected LinkButton lbtnLive;
        protected Label      lblLive;

        protected Button btnAddProduct;

        protected Label    lblGridTitle;
        protected GridView gvProducts;

        protected Pager pagerProducts;

        private int PageSize
        {
            // The same value sizes the pager in OnInit and the page requested from the service in
            // LoadProducts.
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// One-based page number kept in ViewState so it survives postbacks; it falls back to 1
        /// when missing or empty, is set by pager clicks and is reset to 1 by tab clicks.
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
            set { ViewState["PageIndex"] = value; }
        }

        /// <summary>
        /// Carries the selected status across postbacks; it is written by LoadProducts and read
        /// back with Convert.ToInt32, which throws if the value is not numeric.
        /// </summary>
        protected HiddenField hdnSelectedStatus;

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private void SetPermitedActions()
        {
            // The add button needs Insert rights on products, and the three link columns need
            // Update rights; LoadProducts calls this only when the result reports a total count.
            if (AdminContext.IsAuthorized(AdminSubsystem.Products, AdminOperation.Insert))
            {
                btnAddProduct.Visible = true;
            }
            else
            {
                btnAddProduct.Visible = false;
            }

            if (!AdminContext.IsAuthorized(AdminSubsystem.Products, AdminOperation.Update))
            {
                gvProducts.Columns[LeadLinkColumn].Visible        = false;
                gvProducts.Columns[ProductEditLinkColumn].Visible = false;
                gvProducts.Columns[MultimediaEditLinkColumn].Visible         = false;
            }
            else
            {
                gvProducts.Columns[LeadLinkColumn].Visible        = true;
                gvProducts.Columns[ProductEditLinkColumn].Visible = true;
                gvProducts.Columns[MultimediaEditLinkColumn].Visible          = true;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The pager is sized before OnLoad runs its first query, and the total tab is marked
            // selected at init so the first view matches the all-products load.
            pagerProducts.RecordsPerPage = PageSize;
            pagerProducts.PostBackPager = true;

            SetActiveLinkButton(lbtnTotal);
        }

        protected override void OnLoad(EventArgs e)
        {
            // On a first request, or when no status is stored, the grid shows AllProductStatus. On
            // a postback the stored status is reloaded before control event handlers run, and
            // those handlers then load again with their own status.
            LoadProductSummary();
            if (IsPostBack && !string.IsNullOrEmpty(hdnSelectedStatus.Value))
            {
                LoadProducts(Convert.ToInt32(hdnSelectedStatus.Value, CultureInfo.InvariantCulture));
            }
            else
            {
                LoadProducts(AllProductStatus);
            }

            
        }

        /// <summary>
        /// Method to set grid title based on status
        /// </summary>
        /// <param name="status"></param>
        private void SetTitle(int status)
        {
            // The label is made visible first, so only the default branch hides it; any status not
            // listed, such as the -1 LoadProducts passes for an empty page, leaves no title.
            lblGridTitle.Visible = true;

            switch(status)
            {
                case (int)ProductStatus.Minimized:
                    lblGridTitle.Text = "Minimized Products";
                    break;
                case (int)ProductStatus.Standard:
                    lblGridTitle.Text = "Standard Products";
                    break;
                case (int)ProductStatus.Featured:
                    lblGridTitle.Text = "Featured Products";
                    break;
                case (int)ProductStatus.FeaturedPlus:
                    lblGridTitle.Text = "Featured Plus Products";
                    break;
                case AllProductStatus:
                    lblGridTitle.Text = "All Products";
                    break;
                case LiveProductStatus:
                    lblGridTitle.Text = "Live Products";
                    break;
                default:
                    lblGridTitle.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Method to load the product summary panel
        /// </summary>
        private void LoadProductSummary()
        {
            // Labels are written only when a summary exists; otherwise they keep whatever text
            // they already had.
            if (VendorInfoModel.ProductSummary != null)
            {
                lblMinimized.Text    = VendorInfoModel.ProductSummary.MinimizedCount.ToString(CultureInfo.InvariantCulture);
                lblStandard.Text     = VendorInfoModel.ProductSummary.StandardCount.ToString(CultureInfo.InvariantCulture);
                lblFeatured.Text     = VendorInfoModel.ProductSummary.FeaturedCount.ToString(CultureInfo.InvariantCulture);
                lblFeaturedPlus.Text = VendorInfoModel.ProductSummary.FeaturedPlusCount.ToString(CultureInfo.InvariantCulture);
                lblTotal.Text        = VendorInfoModel.ProductSummary.TotalCount.ToString(CultureInfo.InvariantCulture);
                lblLive.Text         = VendorInfoModel.ProductSummary.LiveProductCount.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected void gvProducts_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a Product as DataItem; header, footer and pager rows are
            // skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Product product = e.Row.DataItem as Product;

                //Setting the product active image
                var ibtnProductEnable = (ImageButton)e.Row.FindControl("ibtnProductEnable");
                // The image shows the current state, while the tooltip and confirm text describe
                // what a click does; for example, an enabled product shows the enable image and
                // asks before disabling.
                if (product.Enabled)
                {
                    ibtnProductEnable.ImageUrl = EnableButton;
                    ibtnProductEnable.ToolTip  = "Disable Product";
                    ibtnProductEnable.Attributes.Add("onclick", "return confirm('Are you sure you want to disable the product')");
                }
                else
                {
                    ibtnProductEnable.ImageUrl = DisableButton;
                    ibtnProductEnable.ToolTip  = "Enable Product";
                    ibtnProductEnable.Attributes.Add("onclick", "return confirm('Are you sure you want to enable the product')");
                }
              
                //The page number is present in the querystring so that after browsing the pages
                //if the back button is clicked the specific page will be loaded
                int id = product.Id;

                // The id is written into the row so ibtnProductEnable_Click can read it back on
                // postback without another lookup by row index.
                var ltlProductIdColumn = (Literal)e.Row.FindControl("ltlProductIdColumn");
                if (ltlProductIdColumn != null)
                {
                    ltlProductIdColumn.Text = product.Id.ToString(CultureInfo.InvariantCulture);
                }

                var lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                StringBuilder editProductNavigateUrl = new StringBuilder();
                var strEditUrl = string.Empty;
                // The current pager page is passed into the edit URL so the edit page can return
                // to the same grid page; the two zero arguments are the same as in
                // btnAddProduct_Click.
                strEditUrl = Navigation.GetProductEditPageUrlForVendorDashboard(id, 0, 0, pagerProducts.CurrentPageNumber, VendorInfoModel.Vendor.Id); 
                editProductNavigateUrl.Append(strEditUrl);
                lnkEdit.NavigateUrl = editProductNavigateUrl.ToString();

                // Lead Form Link
                var lnkLeadFormLink = e.Row.FindControl("lnkLeadForm") as HyperLink;
                if (lnkLeadFormLink != null)
                {
                    lnkLeadFormLink.NavigateUrl = Navigation.GetLeadTypePageUrl(ContentType.Product, product.Id);
                }

                // Multimedia Link
                var lnkMultimediaItem = e.Row.FindControl("lnkMultimediaItem") as HyperLink;
                if (lnkMultimediaItem != null)
                {
                    // The popup URL carries the product id as the "prid" query parameter,
                    // formatted with the invariant culture.
                    Dictionary<string, string> queryStringParameters = new Dictionary<string, string>();
                    string strId = product.Id.ToString(CultureInfo.InvariantCulture);
                    queryStringParameters.Add("prid", strId);
                    lnkMultimediaItem.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddMultimediaItem, queryStringParameters);
                }
            }
        }

        protected void ibtnProductEnable_Click(object sender, ImageClickEventArgs e)
        {
            //First get the product object based on the product id
            GridViewRow row = (GridViewRow) ((DataControlFieldCell)((ImageButton)sender).Parent).Parent;
            
            //Getting the product id from the literal control
            Literal ltlProductColumn = (Literal)row.FindControl("ltlProductIdColumn");
            // The text comes from the literal filled in RowDataBound; int.Parse throws if it is
            // empty or not a number.
            int productId = int.Parse(ltlProductColumn.Text.Trim(), CultureInfo.CurrentCulture);

            Product product = _productService.GetProduct(productId);
            if (product != null)
            {
                var ibtnProductEnable = (ImageButton)row.FindControl("ibtnProductEnable");
               
                //Toggle the status of the product
                if (product.Enabled)
                {
                    // Flips the flag and the image together; after saving, the LoadProducts call
                    // rebinds the grid, so RowDataBound then sets the image again from the saved
                    // state.
                    product.Enabled = false;
                    ibtnProductEnable.ImageUrl = DisableButton;
                    ibtnProductEnable.ToolTip  = "Enable Product";                    
                }
                else
                {
                    product.Enabled = true;
                    ibtnProductEnable.ImageUrl = EnableButton;
                    ibtnProductEnable.ToolTip  = "Disable Product";                    
                }

                _productService.SaveProduct(product);
                // Reloads with AllProductStatus whatever tab was active, which also overwrites the
                // stored status in hdnSelectedStatus.
                LoadProducts(AllProductStatus);
            }
        }

        private void LoadProducts(int productStatus)
        {
            // Stored before querying so that later pager clicks and postbacks in OnLoad reload the
            // same filter.
            hdnSelectedStatus.Value = productStatus.ToString(CultureInfo.InvariantCulture);

            // Asks for one page of the vendor's products on the current site; for example,
            // PageSize 20 with PageIndex 3 requests the third block of 20 for that status.
            var products    = _productService.GetProductsByVendorId(AdminContext.Current.Site.Id, VendorInfoModel.Vendor.Id, PageSize, PageIndex, productStatus);
            pagerProducts.CreatePager();

            gvProducts.DataSource = products;
            gvProducts.DataBind();


            // Permissions, title and pager visibility are updated only when the service reports a
            // total; otherwise they keep their previous state.
            if (products.TotalCount.HasValue)
            {
                // set the total number of products
                pagerProducts.TotalRecords = products.TotalCount.Value;
                SetPermitedActions();

                if (products.Count==0)
                {
                    SetTitle(-1);
                }
                else
                {
                    SetTitle(productStatus);
                }
                // The pager hides when the total is below one page, for example 15 products with a
                // page size of 20; exactly 20 products keep it visible.
                if (pagerProducts.TotalRecords < PageSize)
                {
                    pagerProducts.Visible = false;
                }
                else
                {
                    pagerProducts.Visible = true;
                }
            }
        }

        protected void pagerProducts_PageIndexClick()
        {
            // Keeps the stored status and moves to the clicked page number, which the PageIndex
            // getter then supplies to the query.
            this.PageIndex = pagerProducts.CurrentPageNumber;
            LoadProducts(Convert.ToInt32(hdnSelectedStatus.Value, CultureInfo.InvariantCulture));
        }

        protected void btnAddProduct_Click(object sender, EventArgs e)
        {
            var strAddNewUrl = string.Empty;
            // Uses the same URL builder as the row edit links, but with product id 0.
            strAddNewUrl = Navigation.GetProductEditPageUrlForVendorDashboard(0, 0, 0, pagerProducts.CurrentPageNumber, VendorInfoModel.Vendor.Id);
            Response.Redirect(strAddNewUrl);
        }
        void SetActiveLinkButton(LinkButton lbtnTab)
        {
            // Every one of the six tabs gets the base class, and then " selected" is appended to
            // the given tab, so only one tab is highlighted at a time.
            var strCSSClassName = "products_button";
            lbtnMiniized.CssClass   = strCSSClassName;
            lbtnStandard.CssClass     = strCSSClassName;
            lbtnFeatured.CssClass     = strCSSClassName;
            lbtnFeaturedPlus.CssClass      = strCSSClassName;
            lbtnTotal.CssClass        = strCSSClassName;
            lbtnLive.CssClass        = strCSSClassName;            
            lbtnTab.CssClass          = strCSSClassName + " selected";
        }
        protected void lbtn_Click(object sender, EventArgs e)
        {
            LinkButton linkButton = sender as LinkButton;
            if (linkButton != null)
            {
                // A tab's CommandArgument carries its status code. Both the pager and PageIndex go
                // back to 1 so a new filter never opens on a page number left over from the
                // previous one.
                pagerProducts.CurrentPageNumber = 1;
                this.PageIndex = 1;
                LoadProducts(Convert.ToInt32(linkButton.CommandArgument, CultureInfo.InvariantCulture));
                SetActiveLinkButton(linkButton);
            }
        }
    }
}
