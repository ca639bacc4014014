/*
 * Backs an admin dialog for reordering the vendors linked to one exhibition category, whose id
 * comes from the excatid query value. On the first request it renders the links, ordered by their
 * stored SortOrder, as list rows that each carry the link row's id in a hidden input, and it
 * registers the jQuery UI script. On save it reads hdnVendorSortOrder as link ids joined by '|'.
 * It then writes SortOrder 1, 2, 3 and onward to those links in that order, one save per link.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSort : DialogBase
    {
        private ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();


        #region Properties

        /// <summary>
        /// Category id from excatid, read on every access. It is 0 when absent, and a non-numeric
        /// value makes Int32.Parse throw.
        /// </summary>
        private int ExhibitionCategoryId
        {
            get
            {

                var exhibitionCategoryId = Request.QueryString["excatid"];
                if (!string.IsNullOrEmpty(exhibitionCategoryId))
                {
                    return Int32.Parse(exhibitionCategoryId, CultureInfo.InvariantCulture);
                }
                
                return 0;
            }
        }

        #endregion Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The list markup and the script tag are produced only on the first request.
            if (!IsPostBack)
            {
                PopulateVendorList();
                LoadJavascripts();
            }

            _title = "Sort exhibition vendors";
        }

        /// <summary>
        /// Adds a script tag for the jQuery UI file, resolved against the application root, unless
        /// a block under the JqueryUI key is reported as already registered.
        /// </summary>
        private void LoadJavascripts()
        {
            if (!Page.ClientScript.IsClientScriptBlockRegistered("JqueryUI"))
            {
                var JQueryString = "<script src=\"" + ResolveUrl("~/Js/JQuery/jquery-ui-1.8.13.custom.min.js") + "\" type=\"text/javascript\"></script>";
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), "JqueryUI", JQueryString);
            }
        }

        /// <summary>
        /// Builds the list markup into a string with HtmlTextWriter and adds it to divVendorList as
        /// one literal control. A header list holds the two column captions. The rows list holds
        /// one item per link whose exhibition vendor entry is found, ordered by SortOrder; ties
        /// keep the service's order because OrderBy is stable.
        /// </summary>
        private void PopulateVendorList()
        {
            var exhibitionCategoryToExhibitionVendors = _exhibitionService.GetExhibitionCategoryToExhibitionVendorsByExhibitionCategoryId(ExhibitionCategoryId);
            var sortedExhibitionCategoryToExhibitionVendors = exhibitionCategoryToExhibitionVendors.OrderBy(a => a.SortOrder);

            var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            var writer = new HtmlTextWriter(stringWriter);

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "exibition_sort_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "clearfix");
            writer.RenderBeginTag(HtmlTextWriterTag.Li);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "id_div");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write("Vendor ID");
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "name_div");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write("Vendor Name");
            writer.RenderEndTag();
            writer.RenderEndTag();
            
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "exibition_sort_rows");
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);

            foreach (var exhibitionCategoryToExhibitionVendor in sortedExhibitionCategoryToExhibitionVendors)
            {
                var exhibitionCategoryVendor = _exhibitionService.GetExhibitionVendorById(
                    exhibitionCategoryToExhibitionVendor.ExhibitionVendorId);
                // Links whose entry is not found are left out, so they get no row to reorder.
                if (exhibitionCategoryVendor != null)
                {
                    var vendor = _productService.GetVendor(exhibitionCategoryVendor.VendorId);
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "clearfix");
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);
                    // The hidden input holds the link row id, which is the id OnSave expects in
                    // the posted order; the visible id column shows the exhibition vendor entry id
                    // instead.
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                    writer.AddAttribute(HtmlTextWriterAttribute.Value,
                                        exhibitionCategoryToExhibitionVendor.Id.ToString(CultureInfo.InvariantCulture));
                    
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();
                    
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "id_div");
                    writer.RenderBeginTag(HtmlTextWriterTag.Div);
                    writer.Write(exhibitionCategoryVendor.Id);
                    writer.RenderEndTag();

                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "name_div");
                    writer.RenderBeginTag(HtmlTextWriterTag.Div);
                    // The vendor name is written HTML-encoded, so markup characters in a name show
                    // as text.
                    writer.WriteEncodedText(vendor.Name);
                    writer.RenderEndTag();
                    
                    writer.RenderEndTag();
                }
            }
            
            writer.RenderEndTag();
            divVendorList.Controls.Add(new LiteralControl(stringWriter.ToString()));
        }

        private string _title;
        public override string Title
        {
            get { return _title; }
        }

        public override void OnSave()
        {
            var exhibitionCategoryToExhibitionVendorSortOrder = hdnVendorSortOrder.Value;

            // The category is loaded only to put its name into the result messages.
            var exhibitionCategory = _exhibitionService.GetExhibitionCategory(ExhibitionCategoryId);

            try
            {
                // An empty hidden value saves nothing and raises no event.
                if (!string.IsNullOrEmpty(exhibitionCategoryToExhibitionVendorSortOrder))
                {
                    var exhibitionCategoryToExhibitionVendorSortOrderList =
                        exhibitionCategoryToExhibitionVendorSortOrder.Split('|');
                    // Numbering starts at 1 and advances only for links actually saved, so
                    // non-numeric pieces and ids not found are skipped without leaving gaps. For
                    // "12|x|7|30" with link 30 missing, 12 gets order 1 and 7 gets order 2.
                    var sortOrder = 1;
                    foreach (var a in exhibitionCategoryToExhibitionVendorSortOrderList)
                    {
                        int exhibitionCategoryToExhibitionVendorId;
                        if (Int32.TryParse(a, out exhibitionCategoryToExhibitionVendorId))
                        {
                            var
                                exhibitionCategoryToExhibitionVendor =
                                    _exhibitionService.GetExhibitionCategoryToExhibitionVendorById(
                                        exhibitionCategoryToExhibitionVendorId);

                            if (exhibitionCategoryToExhibitionVendor != null)
                            {
                                exhibitionCategoryToExhibitionVendor.SortOrder = sortOrder;
                                // Each link is saved on its own. If a DataException stops the
                                // loop, links already saved keep their new order and the failure
                                // event is raised.
                                _exhibitionService.SaveExhibitionCategoryToExhibitionVendor(exhibitionCategoryToExhibitionVendor);
                                sortOrder++;
                            }
                        }
                    }

                    OnDialogEvent(this, DialogEventResult.Continue, "Sort order for exhibition vendors of exhibition category '" + exhibitionCategory.Name +
                                                                      "' saved.", true);
                }
            }
            catch (DataException)
            {
                OnDialogEvent(this, DialogEventResult.Failed, "Sort order for exhibition vendors of exhibition category '" + exhibitionCategory.Name +
                                                                    "' save failed.");
            }
        }
    }
}
