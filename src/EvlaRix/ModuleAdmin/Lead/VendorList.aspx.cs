/*
 * Shows the current site's vendors in a grid with a text search, sorting by column header and
 * paging through Pager1. Each row links to LeadManagement.aspx with the vendor id and shows that
 * vendor's Created and Confirmed lead counts. The sort column and sort direction are kept in
 * ViewState. LoadVendorList combines them with the pager's row window and the search text in one
 * GetVendors call, then gives the returned total back to the pager.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class VendorList : PageBase
    {
        LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private const string SortByKey = "SortBy";
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// Read from the VendorListingPageSize app setting on each access. The fallback of 50
        /// applies only when the setting is missing or not an integer, so a zero or negative value
        /// is returned as is.
        /// </summary>
        private int PageSize
        {
            get
            {
                string pageSize = ConfigurationManager.AppSettings["VendorListingPageSize"];

                if (!string.IsNullOrEmpty(pageSize))
                {
                    int size = 0;

                    if (int.TryParse(pageSize, out size))
                    {
                        return size;
                    }
                }

                return 50;
            }
        }

        /// <summary>
        /// Empty until NextSortOrder has stored a direction.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (this.ViewState[SortByKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)this.ViewState[SortByKey];
                }
            }
        }

        private string CurrentSortExpression
        {
            get
            {
                if (this.ViewState[SortExpressionKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)this.ViewState[SortExpressionKey];
                }
            }
            set { this.ViewState[SortExpressionKey] = value; }
        }

        /// <summary>
        /// Reading this property changes ViewState. With nothing stored it stores and returns desc;
        /// asc becomes desc, and desc becomes asc. Any other stored value returns asc without
        /// changing what is stored.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (this.ViewState[SortByKey] == null)
                {
                    this.ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                else
                {
                    string currentOrder = (string)this.ViewState[SortByKey];

                    if (currentOrder == AscendingSortOrderKey)
                    {
                        this.ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else
                        if (currentOrder == DescendingSortOrderKey)
                        {
                            this.ViewState[SortByKey] = AscendingSortOrderKey;
                            return AscendingSortOrderKey;
                        }
                        else
                        {
                            return AscendingSortOrderKey;
                        }
                }
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Product; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Manage; }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            if (!IsPostBack) {
                this.Title = "Vendors";
                LoadVendorList(false);
            }

            // Event subscriptions do not survive between requests, so the pager callback is
            // attached on every load, postbacks included.
            Pager1.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);

            //Set paging size
            Pager1.RecordsPerPage = this.PageSize;
        }

        private void LoadVendorList(bool isSorting) {

            string sortExpression = string.Empty;
            string sortOrder = string.Empty;

            // When no direction is stored yet, this test reads NextSortOrder, which stores desc.
            // On the first header click, the isSorting branch then flips it to asc, so the first
            // sort is ascending. Later clicks skip this read and just toggle. With no sort
            // expression, both values stay empty and ViewState is not touched.
            if (!string.IsNullOrEmpty(CurrentSortExpression) && (!string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder))) {
                sortExpression = CurrentSortExpression;
                if (isSorting)
                {
                    sortOrder = NextSortOrder;
                }
                else {
                    sortOrder = CurrentSortOrder;
                }
                
            }

            //for paging purpose
            Pager1.RecordsPerPage = this.PageSize;
            // The row window depends on RecordsPerPage and on the pager's current page, so the
            // page size must be set first.
            int startIndex = Pager1.StartingRowNumber;
            int endIndex = Pager1.EndingRowNumber;

            VendorCollection vendors = this._productService.GetVendors(AdminContext.Current.Site.Id, sortExpression, sortOrder, startIndex, endIndex, txtSearchVendors.Text.Trim());
            this.gvVendors.DataSource = vendors;
            this.gvVendors.DataBind();

            // The pager builds its links from the total returned by this query.
            Pager1.TotalRecords = vendors.TotalCount.Value;
            Pager1.CreatePager();
        }

        protected void gvVendors_DataBound(object sender, GridViewRowEventArgs e) {

            Vendor vendor = e.Row.DataItem as Vendor;

            if (vendor != null) {

                HyperLink lnkVendor = e.Row.FindControl("lnkVendor") as HyperLink;
                if(lnkVendor != null)
                {
                    if (!string.IsNullOrEmpty(vendor.InternalName))
                    {
                        lnkVendor.Text = vendor.Name + " (" + vendor.InternalName + ")";
                    }
                    else { 
                        lnkVendor.Text = vendor.Name;
                    }

                    // A relative link that passes the vendor id as vid, which LeadManagement reads
                    // in OnLoad.
                    lnkVendor.NavigateUrl = "LeadManagement.aspx?vid=" + vendor.Id.ToString();
                }

                Literal ltlCreated = e.Row.FindControl("ltlCreated") as Literal;

                // Each vendor row makes two GetLeadCount calls, one for Created and one for
                // Confirmed, formatted with the current culture.
                ltlCreated.Text = this._leadService.GetLeadCount(vendor.Id, LeadStatus.Created).ToString(CultureInfo.CurrentCulture);

                Literal ltlConfirmed = e.Row.FindControl("ltlConfirmed") as Literal;
                    ltlConfirmed.Text = this._leadService.GetLeadCount(vendor.Id, LeadStatus.Confirmed).ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Clicking a header stores its expression and reloads with isSorting true, which toggles
        /// the shared direction. A different column therefore gets the opposite of the last
        /// direction.
        /// </summary>
        protected void gvVendors_Sorting(object sender, GridViewSortEventArgs e) {
            CurrentSortExpression = e.SortExpression;
            LoadVendorList(true);
        }

        /// <summary>
        /// A new search goes back to the first page. The search text is trimmed inside
        /// LoadVendorList.
        /// </summary>
        protected void btnSearchVendors_Click(object sender, EventArgs e)
        {
            Pager1.ResetCurrentPage();
            LoadVendorList(false);
        }

        protected void btnAllVendors_Click(object sender, EventArgs e)
        {
            txtSearchVendors.Text = string.Empty;
            // Clearing the expression turns sorting off, while the stored direction stays in
            // ViewState for the next header click.
            CurrentSortExpression = string.Empty;
            Pager1.ResetCurrentPage();
            LoadVendorList(false); 
        }

        /// <summary>
        /// Called by Pager1 after a page link is clicked. It reloads with the current sort and does
        /// not toggle it.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadVendorList(false);
        }
    }
}
