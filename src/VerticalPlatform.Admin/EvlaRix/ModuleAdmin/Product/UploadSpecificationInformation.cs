/*
 * A dialog that lists the uploaded specification records for the product whose id comes from the
 * prid query value, offering only a Cancel button. The grid is filled from the product service on
 * the first request only. On postbacks it is left as the page's view state restores it, so no
 * second service call is made.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;


namespace EvlaRix.ModuleAdmin.Product
{
    public class UploadSpecificationInformation : DialogBase
    {
        protected GridView gvUploadProductDetailsView;

       #region event handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
               LoadSpecification(); 
            }
        }
       
       #endregion

        public override string Title
        {
            get
            {
                return "Specification Informations";
            }
        }

        /// <summary>
        /// Read afresh on each access. Returns 0 when prid is absent, in which case the service is
        /// queried with id 0. A non-numeric prid makes Convert.ToInt32 throw.
        /// </summary>
        private int ProductId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
                {
                    return Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Cancel;
            }
        }

        private void LoadSpecification()
        {
            UploadedProductSpecificationCollection specifications = _productService.GetUploadedProductSpecificationByUploadedProductId(ProductId);
            gvUploadProductDetailsView.DataSource = specifications;
            gvUploadProductDetailsView.DataBind();
        }

        /// <summary>
        /// Initialised when the dialog object is constructed, so it is ready before OnLoad calls
        /// LoadSpecification.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
    }
}
