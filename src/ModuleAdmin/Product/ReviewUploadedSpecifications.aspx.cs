/*
 * Shows, in a dialog with only a Close button, the uploaded specifications of one product, chosen
 * by the prid and rpditmtype query values. On the first request the specification service returns
 * the specifications whose ContentId and ItemType match. These are copied into an EntityCollection
 * and bound to the grid. Each bound row then looks up its specification type through a separate
 * ProductService and shows the type name next to the HTML-encoded value.
 */
#region Using Directives

using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using StructureMap;
using System.Globalization;
using VP.Rapid.Application.Products;
using VerticalPlatform.Admin;
using VerticalPlatform.Admin.Web.UI;
using VP.Rapid.Domain.Common;
using VP.Rapid.Domain.Products;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using Specification = VP.Rapid.Domain.Products.Specification;

#endregion Using Directives

namespace EvlaRix.ModuleAdmin.Product
{
    public class ReviewUploadedSpecifications : DialogBase
    {
        #region Fields
        protected GridView gvUploadedProductDetailsView;
        /// <summary>
        /// The Core ProductService is used only to resolve specification type names while rows are
        /// bound. The specifications themselves come from the Rapid specification service.
        /// </summary>
        private VerticalPlatform.Core.Services.ProductService _productService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.ProductService>();
        #endregion
        #region "Events"

        /// <summary>
        /// Event for page load
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The grid is bound only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                LoadSpecification();
            }
        }

        #endregion "Events"

        #region "Properties"

        /// <summary>
        /// Title of the Page
        /// </summary>
        public override string Title
        {
            get { return "Specification Informations"; }
        }

        /// <summary>
        /// Determines if the page should be refreshed when dialog is closed
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets product id from query string
        /// </summary>
        private int ProductId
        {
            get
            {
                // Returns 0 when prid is absent. A non-numeric value makes Convert.ToInt32 throw
                // FormatException.
                if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
                {
                    return Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets itemType from query string
        /// </summary>
        private ItemType ItemType
        {
            get
            {
                // An absent rpditmtype falls back to GeneralProduct. Any integer is cast to
                // ItemType, e.g. rpditmtype=3 gives (ItemType)3 whether or not that is a named
                // member.
                if (!string.IsNullOrEmpty(Request.QueryString["rpditmtype"]))
                {
                    return (ItemType)Convert.ToInt32(Request.QueryString["rpditmtype"], CultureInfo.InvariantCulture);
                }

                return ItemType.GeneralProduct;
            }
        }

        /// <summary>
        /// Disable any default dialog buttons.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Close;
            }
        }

        #endregion "Properties"

        #region "Methods"
        private void LoadSpecification()
        {
            var productSpecificationService = ObjectFactory.GetInstance<ISpecificationService>();

            // Filters on both the product id and the item type, with the item type compared as the
            // enum's int value.
            var productSpecifications = productSpecificationService.Retrieve(s => s.ContentId == ProductId && s.ItemType == (int)ItemType);

            // The results are copied one by one into an EntityCollection before binding.
            var specificationCollection = new VP.Rapid.Domain.Common.EntityCollection<Specification>();

            foreach (Specification specification in productSpecifications)
            {
                specificationCollection.Add(specification);
            }

            gvUploadedProductDetailsView.DataSource = specificationCollection;
            gvUploadedProductDetailsView.DataBind();
        }
        #endregion "Methods"
        #region "Controls Events"
        protected void gvUploadedProductDetailsView_RowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Specification productSpecification = (Specification)e.Row.DataItem;
                // Makes one service call per data row to resolve the specification type from
                // SpecificationTypeId.
                SpecificationType specification = _productService.GetSpecificationBySpecificationId(productSpecification.SpecificationTypeId);
                Literal ltlSpecificationName = (Literal)e.Row.FindControl("ltlSpecificationName");
                // Both the type name and the value are HTML-encoded so their text displays
                // literally.
                ltlSpecificationName.Text = HttpUtility.HtmlEncode(specification.SpecType);

                Literal ltlSpecificationValue = (Literal)e.Row.FindControl("ltlSpecificationValue");
                ltlSpecificationValue.Text = HttpUtility.HtmlEncode(productSpecification.SpecificationValue);
            }
        }
        #endregion
    }
}
