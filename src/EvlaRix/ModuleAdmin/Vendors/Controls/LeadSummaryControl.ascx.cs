/*
 * Shows a grid of lead counts for the vendor in VendorInfoModel, linking each row to a lead report
 * page. The summary comes from ProductService once and is cached on the model, so later loads
 * rebind the cached data. Each data row's link is built from the LeadReportUrl app setting, the
 * row's vendor id and the current admin site id.
 */
using System;
using System.Configuration;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class LeadSummaryControl : ControlBase
    {
        #region Private Properties

        /// <summary>
        /// A new service is created for each control instance.
        /// </summary>
        ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private string LeadUrlForVendor
        {
            get
            {
                string leadReportUrl = ConfigurationManager.AppSettings["LeadReportUrl"];
                // A missing or empty setting yields an empty base URL, which is still passed to
                // Navigation.
                if (!String.IsNullOrEmpty(leadReportUrl))
                    return leadReportUrl;
                return String.Empty;
            }
        }

        #endregion

        #region Public Events

        protected override void OnLoad(EventArgs e)
        {
            // The summary is cached on the model, so reloads skip the query; clearing LeadSummary
            // forces a fresh fetch.
            if (VendorInfoModel.LeadSummary == null)
            {
                VendorInfoModel.LeadSummary = _productService.GetVendorLeadSummary(VendorInfoModel.Vendor.Id, VendorInfoModel.Vendor.SiteId);
            }
            gvLeadSummary.DataSource = VendorInfoModel.LeadSummary;
            gvLeadSummary.DataBind();
        }

        #endregion

        #region Grid Events

        protected void gvLeadSummary_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header and footer rows have no VendorLeadCounts item, so the cast yields null and
            // they are skipped.
            VendorLeadCounts leadSummary = e.Row.DataItem as VendorLeadCounts;

            if (leadSummary != null)
            {
                System.Web.UI.WebControls.HyperLink lnkVendorLeads = e.Row.FindControl("lnkVendorLeads") as System.Web.UI.WebControls.HyperLink;
                // This uses the current admin site id, not the vendor's SiteId used to fetch the
                // summary.
                string leadSummaryPageUrl = Navigation.GetLeadSummaryPageUrl(LeadUrlForVendor, leadSummary.VendorId, AdminContext.Current.Site.Id);

                lnkVendorLeads.NavigateUrl = leadSummaryPageUrl;

            }

        }
        #endregion
    }
}
