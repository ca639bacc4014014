using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using System.Text;

namespace EvlaRix.ModuleAdmin.Product
{
    /// <summary>
    /// Product List Page.
    /// </summary>
    public partial class ProductList : PageBase
    {
        #region Fields

        #region Private Members

        //The key used for the tab control value in view state.
        private const string TabControlViewStateKey = "EvlaRix.ModuleAdmin.Product.ProductList.TabControl";

        //The index of the Product List Tab.
        public const Int32 ProductListTab = 0;

        //The index of the Archived Product List Tab.
        public const Int32 ArchivedProductListTab = 1;

        private int _vendorId = 0;

        private int _categoryId = 0;

        #endregion Private Members

        // a reference to the currently selected control.
        private VerticalPlatform.Admin.Web.UI.ControlBase _controlBase;

        #endregion Fields

        #region Properties

        #region Private Properties

        /// <summary>
        /// Gets or sets the currently selected tab control value.
        /// </summary>
        /// <value>The tab control value.</value>
        private Int32 TabControlValue
        {
            get
            {
                var value = 0;

                if (ViewState[TabControlViewStateKey] != null)
                {
                    value = Convert.ToInt32(ViewState[TabControlViewStateKey], CultureInfo.InvariantCulture);
                }

                return value;
            }

            set
            {
                ViewState[TabControlViewStateKey] = value;
            }
        }

        #endregion Private Properties

        #region Protected Properties

        /// <summary>
        /// Gets subsystem associated with this page.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ProductManagement;
            }
        }

        /// <summary>
        /// Gets operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        #endregion Protected Properties

        #endregion Properties

        #region Events

        #region Protected Events
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if(!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                _vendorId = Convert.ToInt32(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                _categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["pltab"]))
            {
                String strpltabid = Request.QueryString["pltab"].ToString();
                int pltabid = 0;
                int.TryParse(strpltabid, out pltabid);
                TabControlValue = pltabid;
            }
          
            LoadProductTabControls(TabControlValue);

            SetActiveTab(TabControlValue);

            DisplayHeading(string.Empty);
        }

        private void DisplayHeading(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                lblTitle.Text = "All Products";
            }
            else
            {
                var productHeading = new StringBuilder();
                
                productHeading.Append(String.Format(CultureInfo.CurrentCulture, "Products of {0}", text));
                lblTitle.Text = productHeading.ToString();
            }
        }

        /// <summary>
        /// Handles the Click event of the lbtnTab control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void lbtnTab_Click(object sender, EventArgs e)
        {
            if (_controlBase.Validate())
            {
                _controlBase.Save();

                var linkButton = sender as LinkButton;
                if (linkButton != null)
                {
                    var selectedTab = 0;
                    if (Int32.TryParse(linkButton.CommandArgument, out selectedTab))
                    {
                        Response.Redirect(Navigation.GetProductsListPageUrl(_categoryId, _vendorId, 1, selectedTab));
                    }
                }
            }
        }
        #endregion Protected Events
        #endregion Events

        #region Private Methods

        private void LoadProductTabControls(Int32 selectedTab)
        {
            //Clear existing container controls.
            cphProductControl.Controls.Clear();

            switch (selectedTab)
            {
                case ProductListTab:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductListTab.ascx") as ControlBase;
                    break;

                case ArchivedProductListTab:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ArchivedProductListTab.ascx") as ControlBase;
                    break;

                default:
                    break;
            }

            TabControlValue = selectedTab;

            _controlBase.ID = "productListTab";
            cphProductControl.Controls.Add(_controlBase);           

        }

        /// <summary>
        /// Sets the active tab css class..
        /// </summary>
        /// <param name="selectedTab">The selected tab index.</param>
        private void SetActiveTab(Int32 selectedTab)
        {
            var cssClass = "vendor_tab_button";
            var activeTab = cssClass + " active";

            lbtnArchiveProducts.CssClass = cssClass;
            lbtnProductDetails.CssClass = cssClass;

            switch (selectedTab)
            {
                case ProductListTab:
                    lbtnProductDetails.CssClass = activeTab;
                    break;

                case ArchivedProductListTab:
                    lbtnArchiveProducts.CssClass = activeTab;
                    break;

                default:
                    break;
            }
        }

        #endregion Private Methods
    }
}
