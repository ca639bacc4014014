/*
 * Lists a vendor's associated articles grouped by article type. On init it fetches a per-type
 * summary for the vendor and site in VendorInfoModel and binds it to a repeater. Each repeater
 * item fills its type id, name and count labels and binds a nested grid with that type's articles.
 * Each grid row then gets an edit link for the vendor dashboard and, when one is stored, an
 * unpublish date from the content service.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorAssociatedArticles : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private VendorArticleCountCollection _articleSummary;

        private const int ArticleTypeIdColumn = 0;
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        /// <summary>
        /// There is no IsPostBack check, so the summary is fetched and bound on every request,
        /// postbacks included.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadArticleCountSummary();
        }

        /// <summary>
        /// Load Vendor Article count summary..
        /// </summary>
        private void LoadArticleCountSummary()
        {
            // The repeater is bound only when the model holds no summary yet; otherwise this
            // control binds nothing here.
            if (VendorInfoModel.ArticleSummary == null)
            {
                _articleSummary = _productService.GetVendorArticleSummary(VendorInfoModel.Vendor.Id, VendorInfoModel.Vendor.SiteId);
                rptArticleList.DataSource = _articleSummary;
                rptArticleList.DataBind();
            }
        }

        /// <summary>
        /// Event - After the repeater item created bind with associate articles..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void rptArticleList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // The as-cast skips items that carry no VendorArticleCounts, such as header or footer
            // items whose DataItem is null.
            VendorArticleCounts vendorArticleCount = e.Item.DataItem as VendorArticleCounts;
            if (vendorArticleCount != null)
            {
                Label lblvendorArticleTypeId = e.Item.FindControl("lblId") as Label;
                if (lblvendorArticleTypeId != null)
                {
                    // Invariant culture keeps the id's text the same whatever the request culture
                    // is.
                    lblvendorArticleTypeId.Text = vendorArticleCount.ArticleTypeId.ToString(CultureInfo.InvariantCulture);
                }
                Label lblArticleTypeName = e.Item.FindControl("lblArticleType") as Label;
                if (lblArticleTypeName != null)
                {
                    lblArticleTypeName.Text = vendorArticleCount.ArticleTypeName;
                }
                Label lblArticleCount = e.Item.FindControl("lblArticleCount") as Label;
                if (lblArticleCount != null)
                {
                    lblArticleCount.Text = vendorArticleCount.ArticleCount.ToString(CultureInfo.InvariantCulture);
                }
                // Both branches need the item template to contain tblColClick, since its
                // visibility is set either way.
                GridView gvArticleList = e.Item.FindControl("gvArticleList") as GridView;
                TableCell tblCell = e.Item.FindControl("tblColClick") as TableCell;
                if (gvArticleList != null)
                {
                    // The nested grid's rows are then handled one by one by
                    // gvArticleList_RowDataBound.
                    gvArticleList.DataSource = vendorArticleCount.Articles;
                    gvArticleList.DataBind();
                    tblCell.Visible = true;
                }
                else
                {
                    tblCell.Visible = false;
                }
            }
        }
        
        /// <summary>
        /// Event - After the data row created, Generate the edit link (url).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvArticleList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no Article behind them, so only data rows are
            // handled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Article currentArticle = e.Row.DataItem as Article;
                HyperLink hyperlinkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                StringBuilder articleUrl = new StringBuilder();
                string articleEditUrl = string.Empty;
                // The URL is built from the article id, its template flag and the vendor id; the
                // StringBuilder only carries it to NavigateUrl.
                articleEditUrl = Navigation.GetArticleEditUrlForVendorDashboard(currentArticle.Id, currentArticle.IsArticleTemplate, VendorInfoModel.Vendor.Id);
                articleUrl.Append(articleEditUrl);
                hyperlinkEdit.NavigateUrl = articleUrl.ToString();

                //unpublish date
                Label unPublishedDate = (Label)e.Row.FindControl("unpublishedDate");
                ContentParameter cp = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article, currentArticle.Id, "MM/dd/yyyy");

                // When no content parameter is found, the label keeps its template text.
                if (cp != null)
                {
                    unPublishedDate.Text = cp.ContentParameterValue;
                }
            }
        }
    }
}
