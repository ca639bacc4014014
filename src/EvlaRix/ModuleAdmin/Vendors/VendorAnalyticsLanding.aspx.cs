/*
 * Shows one vendor's analytics for a date range typed into two text boxes. Page_Load reads the
 * vendor id from the "vid" query value on every request and puts the vendor's name in the heading
 * and the page title. When the process button is clicked, both dates are checked first. Contact
 * leads, clickthroughs and item detail page views are then fetched for that vendor and range,
 * counted, grouped by content or URL id, and bound to three grids. Each grid's DataBound handler
 * then replaces the ids with names by looking up one product or URL per row.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    using Product = VerticalPlatform.Core.Data.Entities.Product;

	public class VendorAnalyticsLanding : PageBase
	{
		/// <summary>
		/// Services are created once per page instance; the DataBound handlers below call the
		/// product, archived product and URL services once or twice per grid row.
		/// </summary>
		private readonly LeadService _leadService = ServiceFactory.CreateService<LeadService>();
		private readonly AnalyticsService _analyticsService = ServiceFactory.CreateService<AnalyticsService>();
		private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
		private readonly UrlService _urlService = ServiceFactory.CreateService<UrlService>();
		private readonly ArchivedProductService _archivedProductService = ServiceFactory.CreateService<ArchivedProductService>();

		protected HtmlGenericControl analyticsDiv;
		protected HyperLink lnkBackToVendorList;
		protected Label lblVendorName;
		protected Label Label1;
		protected TextBox txtFromDate;
		protected Label Label2;
		protected TextBox txtToDate;
		protected Button btnProcess;
		protected HtmlGenericControl divResults;
		protected Label lblContactLeads;
		protected GridView gvContactLeads;
		protected Label lblClickthroughs;
		protected GridView gvClickthroughs;
		protected Label lblItemDetailsPageViews;
		protected GridView gvItemDetailPageViews;

		protected override AdminSubsystem Subsystem { get { return AdminSubsystem.Services; } } // Navigation 
		protected override AdminOperation Operation { get { return AdminOperation.Read; } } // Navigation 


		protected void btnProcess_Click(object sender, EventArgs e)
		{
			// Dates are validated before any parsing, so the DateTime.Parse calls below only see
			// text that passed checkValidDate. Only DataException from the services is caught and
			// shown; other exceptions propagate.
			try
			{
				// Check the date format to see if it valid.
				if (!checkValidDate())
				{
					NotifyHelper.SetMessage("Invalid Date - Date should be MM/DD/YYYY format", "error");
					divResults.Visible = false; // Hide the result div till the correct date is entered
					return;
				}

				// vid must be present and numeric. Otherwise int.Parse throws, and because that is
				// not a DataException the catch below does not handle it.
				int vendorId = int.Parse(Request.QueryString["vid"], CultureInfo.InvariantCulture);

				// Show the result div.
				divResults.Visible = true;

				// Render Contact Leads
				LeadCollection leadcollectionResult = new LeadCollection();
				leadcollectionResult = _leadService.GetLeadListByVendorAndDateRange(vendorId, DateTime.Parse(txtFromDate.Text, CultureInfo.InvariantCulture), DateTime.Parse(txtToDate.Text, CultureInfo.InvariantCulture));
				// The label shows the raw record count, while the grid shows one row per content
				// id. For example, leads with content ids 5, 5 and 9 give a label of 3 and the
				// rows (5, 2) and (9, 1).
				lblContactLeads.Text = "Contact Leads : " + leadcollectionResult.Count.ToString(CultureInfo.CurrentCulture);

				// The anonymous property names contentId and count are the names the grid binds
				// to, so renaming them changes what the grid can show.
				var contactLeadsTotalResult = from Lead in leadcollectionResult
											  group Lead by Lead.ContentId into groupItems
											  select new { contentId = groupItems.Key, count = groupItems.Count() };

				gvContactLeads.DataSource = contactLeadsTotalResult;
				gvContactLeads.DataBind();


				// Render Clickthgrough
				PageClickThroughCollection pageClickthroughResult = new PageClickThroughCollection();
				pageClickthroughResult = _analyticsService.GetPageClickThroughListByVendorAndDateRange(vendorId, DateTime.Parse(txtFromDate.Text, CultureInfo.InvariantCulture), DateTime.Parse(txtToDate.Text, CultureInfo.InvariantCulture));
				lblClickthroughs.Text = "Click through : " + pageClickthroughResult.Count.ToString(CultureInfo.CurrentCulture);

				// Grouped by UrlId, with the key exposed as ClickThrough rather than contentId;
				// gvClickthroughs_DataBound treats each row's data key as a URL id.
				var clickthroughTotalResult = from Lead in pageClickthroughResult
											  group Lead by Lead.UrlId into groupItems
											  select new { ClickThrough = groupItems.Key, count = groupItems.Count() };

				gvClickthroughs.DataSource = clickthroughTotalResult;
				gvClickthroughs.DataBind();


				// Render Item Details Page Views
				ContentPageViewCollection contentPageViewResult = new ContentPageViewCollection();
				contentPageViewResult = _analyticsService.GetContentPageViewListByVendorAndDateRange(vendorId, DateTime.Parse(txtFromDate.Text, CultureInfo.InvariantCulture), DateTime.Parse(txtToDate.Text, CultureInfo.InvariantCulture));
				lblItemDetailsPageViews.Text = "Item Details Page Views : " + contentPageViewResult.Count.ToString(CultureInfo.CurrentCulture);

				var itemDetailTotalResult = from Lead in contentPageViewResult
											group Lead by Lead.ContentId into groupItems
											select new { contentId = groupItems.Key, count = groupItems.Count() };

				gvItemDetailPageViews.DataSource = itemDetailTotalResult;
				gvItemDetailPageViews.DataBind();
			}
			catch (VerticalPlatform.Core.Data.DataException ex)
			{
				NotifyHelper.SetMessage(ex.Message, "error");
				Log.Error(ex);
			}
		}


		/// <summary>
		/// Runs once after the whole grid is bound and walks the rows by index, so Rows[i] and
		/// DataKeys[i] describe the same row. The key is used as a product id. A live product's
		/// name comes first, then an archived product's name, and if neither exists the label keeps
		/// its bound text.
		/// </summary>
		protected void gvContactLeads_DataBound(object sender, EventArgs e)
		{

			for (int i = 0; i < gvContactLeads.Rows.Count; i++)
			{

				Label lblProductName = gvContactLeads.Rows[i].Cells[1].FindControl("lblProductName") as Label;

				if (lblProductName != null)
				{
					int currentContentId = 0;

					// TryParse skips rows whose key text is not an integer instead of throwing.
					if (int.TryParse(gvContactLeads.DataKeys[i].Value.ToString(), out currentContentId))
					{
						Product currentProduct = _productService.GetProduct(currentContentId);
						if (currentProduct != null)
						{
							lblProductName.Text = currentProduct.Name;
						}
						else
						{
							ArchivedProduct archivedProduct = _archivedProductService.GetArchivedProductByProductId(currentContentId);
							if (archivedProduct != null)
							{
								lblProductName.Text = archivedProduct.ProductName;
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Uses the same live-then-archived product lookup as gvContactLeads_DataBound, applied to
		/// the page view grid.
		/// </summary>
		protected void gvItemDetailPageViews_DataBound(object sender, EventArgs e)
		{
			for (int i = 0; i < gvItemDetailPageViews.Rows.Count; i++)
			{

				Label lblProductName = gvItemDetailPageViews.Rows[i].Cells[1].FindControl("lblProductName") as Label;

				if (lblProductName != null)
				{
					int currentContentId = 0;

					if (int.TryParse(gvItemDetailPageViews.DataKeys[i].Value.ToString(), out currentContentId))
					{
						Product currentProduct = _productService.GetProduct(currentContentId);
						if (currentProduct != null)
						{
							lblProductName.Text = currentProduct.Name;
						}
						else
						{
							ArchivedProduct archivedProduct = _archivedProductService.GetArchivedProductByProductId(currentContentId);
							if (archivedProduct != null)
							{
								lblProductName.Text = archivedProduct.ProductName;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows each row's URL text. There is no archived fallback here, so an unknown URL id
		/// leaves the label unchanged.
		/// </summary>
		protected void gvClickthroughs_DataBound(object sender, EventArgs e)
		{

			for (int i = 0; i < gvClickthroughs.Rows.Count; i++)
			{

				Label lblUrlName = gvClickthroughs.Rows[i].Cells[1].FindControl("lblUrlName") as Label;

				if (lblUrlName != null)
				{
					int currentUrlId = 0;

					if (int.TryParse(gvClickthroughs.DataKeys[i].Value.ToString(), out currentUrlId))
					{
						Url currentUrl = _urlService.GetUrlByUrlId(currentUrlId);
						if (currentUrl != null)
						{
							lblUrlName.Text = currentUrl.UrlText;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on every request, postbacks included, so the heading is set before any button
		/// handler. A missing or non-numeric vid throws here, before btnProcess_Click runs.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			int vendorId = int.Parse(Request.QueryString["vid"], CultureInfo.InvariantCulture);
			Vendor vendorResult = _productService.GetVendor(vendorId);
			lblVendorName.Text = "Vendor Analytics for \"" + vendorResult.Name + "\"";
			this.Title = "Vendor Analytics for \"" + vendorResult.Name + "\"";
		}

		/// <summary>
		/// Returns false if either box is empty or not in the exact MM/dd/yyyy form. Both boxes are
		/// always checked, and the parsed values are discarded because the caller parses the text
		/// again. The null provider makes TryParseExact use the current culture.
		/// </summary>
		private bool checkValidDate()
		{
			bool isDateValid = true;

			DateTime dateVal1;
			if (string.IsNullOrEmpty(txtFromDate.Text) || !DateTime.TryParseExact(txtFromDate.Text, "MM/dd/yyyy", null, System.Globalization.DateTimeStyles.None, out dateVal1))
			{
				isDateValid = false;
			}

			DateTime dateVal2;
			if (string.IsNullOrEmpty(txtToDate.Text) || !DateTime.TryParseExact(txtToDate.Text, "MM/dd/yyyy", null, System.Globalization.DateTimeStyles.None, out dateVal2))
			{
				isDateValid = false;
			}

			return isDateValid;
		}
	}
}
