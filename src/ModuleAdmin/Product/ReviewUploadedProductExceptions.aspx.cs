/*
 * Shows, in a dialog with only a Close button, the execution exceptions recorded against the
 * product whose id comes from prid. The grid is loaded from that product's ExecutionException
 * collection on the first request only. Each row shows the exception text HTML-encoded.
 */
#region Using Directives

using System;
using System.Web;
using System.Web.UI.WebControls;
using StructureMap;
using System.Globalization;
using VP.Rapid.Application.Products;
using VerticalPlatform.Admin;
using VerticalPlatform.Admin.Web.UI;
using VP.Rapid.Domain.Common;
using VP.Rapid.Domain.Products;

#endregion Using Directives

namespace EvlaRix.ModuleAdmin.Product
{
    public class ReviewUploadedProductExceptions : DialogBase
    {
        protected GridView gvProductExceptions;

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
                LoadExceptions();
            }
        }

        #endregion "Events"

        #region "Properties"

        /// <summary>
        /// Title of the Page
        /// </summary>
        public override string Title
        {
            get { return "Product Upload Exceptions"; }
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
        public void LoadExceptions()
        {
            // ProductService is resolved from the StructureMap container, and the product is
            // fetched by ProductId before its ExecutionException collection is bound.
            var productService = ObjectFactory.GetInstance<ProductService>();
            EntityCollection<ExecutionException> productExceptions = productService.RetrieveById(ProductId).ExecutionException;

            gvProductExceptions.DataSource = productExceptions;
            gvProductExceptions.DataBind();
        }

        #endregion "Methods"

        #region "Controls Events"
        protected void gvProductExceptions_RowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ExecutionException executionException = (ExecutionException)e.Row.DataItem;

                Label lblException = (Label)e.Row.FindControl("lblException");
                // Encoding makes markup-like text in an exception message, e.g. "<b>", display
                // literally instead of being rendered.
                lblException.Text = HttpUtility.HtmlEncode(executionException.Exception);
            }
        }

        #endregion
    }
}
