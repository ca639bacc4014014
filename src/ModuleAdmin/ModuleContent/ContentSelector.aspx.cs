/*
 * Provides a search dialog that lets an admin pick a product, file, category, article or vendor by
 * id. The kind of content comes from the "type" query string and defaults to Category. Clicking
 * search trims the term and queries the matching service for the current site, capped at
 * NumberOfItems. The results are mapped to id/name pairs and written into phContent as an HTML
 * list. Each list entry passes its id to the page script function SetParentControlValue when
 * clicked.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Content
{
    public partial class ContentSelector : DialogBase
    {
        /// <summary>
        /// Read from the query string on every access. Enum.Parse is case-sensitive and throws for
        /// a name that is not a ContentType member, while an empty or missing value gives Category.
        /// </summary>
        public ContentType ContentType
        {
            get 
            {
                if (!string.IsNullOrEmpty(Request.QueryString["type"]))
                {
                    string paramType = Request.QueryString["type"];
                    return (ContentType)System.Enum.Parse(typeof(ContentType), paramType);
                }
                else
                {
                    return ContentType.Category;
                }
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            lblContentType.Text = ContentType.ToString();
        }

        //Constraints
        private const int NumberOfItems = 50;

        /// <summary>
        /// A blank or whitespace-only term does nothing. Any ContentType not listed in the switch
        /// leaves items null, so nothing is rendered.
        /// </summary>
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            string searchterm = txtSearch.Text.Trim();
            if (!string.IsNullOrEmpty(searchterm))
            {
                IdNamePair[] items = null;
                switch (ContentType)
                {
                    case ContentType.Product:
                        ProductService productService = ServiceFactory.CreateService<ProductService>();
                        // NumberOfItems (50) is passed as the result limit, and the same limit is
                        // used for every content type.
                        var products = productService.GetFilteredProducts(AdminContext.Current.Site.Id, searchterm, NumberOfItems);
                        var idNamePairs = products.Select(product => new IdNamePair {Id = product.Id, Name = product.Name});
                        items = idNamePairs.ToArray();
                        break;

                    case ContentType.File:
                        FileService fileService = ServiceFactory.CreateService<FileService>();
                        var files = fileService.GetFilteredFiles(AdminContext.Current.Site.Id, searchterm, NumberOfItems);
                        var idNamePairs1 = files.Select(file => new IdNamePair {Id = file.Id, Name = file.FileName});
                        items = idNamePairs1.ToArray();
                        break;

                    case ContentType.Category:
                        CategoryService cservice = ServiceFactory.CreateService<CategoryService>();
                        var cats = cservice.GetFilteredCategories(AdminContext.Current.Site.Id, searchterm, NumberOfItems);
                        var idNamePairs2 = cats.Select(category => new IdNamePair {Id = category.Id, Name = category.Name});
                        items = idNamePairs2.ToArray();
                        break;

                    case ContentType.Article:
                        ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
                        var articles = articleService.GetFilteredArticles(AdminContext.Current.Site.Id, searchterm, NumberOfItems);
                        // Article templates are filtered out after the service call, so fewer than
                        // NumberOfItems articles may be shown even when more match.
                        var idNamePairs3 = articles.Where(a=>!a.IsArticleTemplate).Select(article => new IdNamePair { Id = article.Id, Name = article.Title });
                        items = idNamePairs3.ToArray();
                        break;

                    case ContentType.Vendor:
                        ProductService pservice = ServiceFactory.CreateService<ProductService>();
                        var vendors = pservice.GetFilteredVendors(AdminContext.Current.Site.Id, searchterm, NumberOfItems);
                        var idNamePairs4 = vendors.Select(vendor => new IdNamePair() { Id = vendor.Id, Name = vendor.Name });
                        items = idNamePairs4.ToArray();
                        break;

                    default:
                        break;
                }

                RenderItems(items);
            }
        }

        /// <summary>
        /// Renders nothing for a null or empty array. Otherwise it builds a ul with one li
        /// containing an anchor per item, and adds the markup as a single literal control.
        /// </summary>
        private void RenderItems(IdNamePair[] items)
        {
            if (items != null && items.Length > 0)
            {
                StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                HtmlTextWriter writer = new HtmlTextWriter(stringWriter);
                writer.RenderBeginTag(HtmlTextWriterTag.Ul);
                foreach (var item in items)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);

                    // HtmlTextWriter applies pending attributes to the next tag it opens, so both
                    // attributes must be added before the anchor's RenderBeginTag.
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                    // Only the numeric id goes into the script call, and the name appears only in
                    // the encoded link text.
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "SetParentControlValue('" + item.Id.ToString() + "')");
                    
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    // Text is HTML-encoded and shows as "id, name", e.g. "42, Widget".
                    writer.WriteEncodedText(item.Id.ToString() + ", " + item.Name);
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
                phContent.Controls.Add(new LiteralControl(stringWriter.ToString()));
                stringWriter.Dispose();
                writer.Dispose();
            }
        }
        public override string Title
        {
            get { return "Content Select"; }
        }

        /// <summary>
        /// The dialog offers only an OK button, since picking an item happens through the list's
        /// click handlers.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.OK;
            }
        }
    }
}
