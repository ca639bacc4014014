/*
 * Lists the current site's orphaned products in a paged grid, optionally filtered by name or id.
 * Every request reloads the grid. The page number is kept in ViewState, and the pager and the
 * search buttons change the inputs before loading again.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class OrphanProducts : PageBase
    {
        /// <summary>
        /// Together with Operation, this declares the page to PageBase as a view operation of the
        /// product subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Product;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private VerticalPlatform.Core.Data.Collections.ProductCollection _products;
        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// This is a one-based page number kept in ViewState across postbacks; a missing or empty
        /// value means page 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                return ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()) ? Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture) : 1;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Title = "Orphan Products";
            }
            PagerOrphanProductList.RecordsPerPage = PageSize;
            // The handler is attached on every load, postbacks included, because event
            // subscriptions aren't kept between requests.
            PagerOrphanProductList.PageIndexClickEvent += new Pager.PageIndexClick(PagerOrphanProductList_PageIndexClick);
            LoadOrphans();
        }

 
        private void LoadOrphans()
        {
            int minPagingValue, maxPagingValue;
            int productId = 0;
            string productName = null;
            // Blank filters are passed as a null name and id 0; id text that isn't numeric makes
            // Convert.ToInt32 throw a FormatException.
            if (!String.IsNullOrEmpty(orphanProductName.Text))
            {
                productName = orphanProductName.Text;
            }
            if (!String.IsNullOrEmpty(orphanProductId.Text))
            {
                productId = Convert.ToInt32(orphanProductId.Text, CultureInfo.InvariantCulture);
            }
            // Rows are requested as an inclusive, 1-based range: with a page size of 20, page 3
            // gives rows 41 to 60. A page index of 1 or lower falls to the first page.
            if (PageIndex > 1)
            {
                minPagingValue = (PageIndex - 1) * Configuration.GetDefaultPageSize() + 1;
                maxPagingValue = PageIndex * Configuration.GetDefaultPageSize();
            }
            else
            {
                minPagingValue = 1;
                maxPagingValue = Configuration.GetDefaultPageSize();
            }

            _products = _productService.GetOrphanedProductsBySiteId(AdminContext.Current.Site.Id, minPagingValue, maxPagingValue, productId, productName);

            gvOrphanProducts.DataSource = _products;
            gvOrphanProducts.DataBind();

            // The pager is sized from the total count of matches, not from the rows shown on this
            // page.
            PagerOrphanProductList.TotalRecords = _products.TotalCount.Value;
            PagerOrphanProductList.CreatePager();
        }

        protected void PagerOrphanProductList_PageIndexClick()
        {
            // Page_Load has already loaded the old page by the time this runs, so the list is
            // loaded again for the chosen page.
            PageIndex = PagerOrphanProductList.CurrentPageNumber;
            LoadOrphans();
        }

        protected void Search_Click(object sender, EventArgs e)
        {
            // This uses the filter text as posted; PageIndex is left unchanged, so results start
            // at the current page.
            LoadOrphans();
        }

        protected void CancelSearch_Click(object sender, EventArgs e)
        {
            // Clearing both filters before reloading brings back the unfiltered list.
            orphanProductName.Text = string.Empty;
            orphanProductId.Text = string.Empty;
            LoadOrphans();
        }
    }
}
