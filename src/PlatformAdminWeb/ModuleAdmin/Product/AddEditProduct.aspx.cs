using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using EvlaRix.Controls;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditProduct : PageBase
    {
        #region Fields

        #region Private Members

        //The key used for the tab control value in view state.
        private const string TabControlViewStateKey = "EvlaRix.ModuleAdmin.Product.AddEditProduct.TabControl";

        //The index of the product detail tab.
        private const int ProductDetailTabIndex = 1;

        //The index of the product parameter tab.
        private const int ProductParameterTabIndex = 2;

        //The index of the category detail tab.
        private const int CategoryDetailTabIndex = 3;

        //The index of the vendor detail tab.
        private const int VendorDetailTabIndex = 4;

        //The index of the product specification tab.
        private const int ProductSpecificationTabIndex = 5;

        //The index of the category specification tab.
        private const int CategorySpecificationTabIndex = 6;

        //The index of the model detail tab.
        private const int ModelDetailTabIndex = 7;

        //The index of the related product tab.
        private const int ProductToProductDetailTabIndex = 8;

        //The index of the content association tab.
        private const int ProductToContentAssociationTabIndex = 9;

        //The index of the locations tab.
        private const int LocationsTabIndex = 10;

        //The index of the action detail tab.
        private const int ActionDetailTabIndx = 11;

        //The index of the product urls tab.
        private const int ProductUrlsTabIndex = 12;

        //The index of the clickthrough detail tab.
        private const int ClickthroughDetailTabIndx = 13;

        //The index of the search options tab.
        private const int SearchOptionTabIndx = 14;

        //The index of the dispay status tab.
        private const int ProductDisplayStatusTabIndex = 15;

        //The index of the meta data tab
        private const int MetadataTabIndex = 16;

        //The index of the lead action location tab.
        private const int LeadActionLocationsTabIndex = 17;

        #endregion Private Members

        // a reference to the currently selected control.
        private VerticalPlatform.Admin.Web.UI.ControlBase _controlBase;

        #endregion Fields

        #region Properties

        #region Private Properties

        /// <summary>
        /// Gets the Id of the product passed by user.
        /// </summary>
        private int ProductId
        {
            get
            {
                int productId = 0;

                int iValue = 0;
                // A missing or non-numeric prid yields 0, which the page treats as a new product
                // (see SetTitle and ManageTabs).
                if (Int32.TryParse(Request.QueryString["prid"], out iValue))
                {
                    productId = iValue;
                }

                return productId;
            }
        }

        /// <summary>
        /// Gets the Id of the vendor passed by user.
        /// </summary>
        private int VendorId
        {
            get
            {
                int vendorId = 0;

                int iValue = 0;
                if (Int32.TryParse(Request.QueryString["vid"], out iValue))
                {
                    vendorId = iValue;
                }

                return vendorId;
            }
        }

        /// <summary>
        /// Gets the Dashboard Vendor id.
        /// </summary>
        private int DashBoardVendorId
        {
            get
            {
                int vendorId = 0;

                int iValue = 0;
                if (Int32.TryParse(Request.QueryString["dshvid"], out iValue))
                {
                    vendorId = iValue;
                }

                return vendorId;
            }
        }

        /// <summary>
        /// Gets the Id of the category passed by user.
        /// </summary>
        private int CategoryId
        {
            get
            {
                int categoryId = 0;

                int iValue = 0;
                if (Int32.TryParse(Request.QueryString["catid"], out iValue))
                {
                    categoryId = iValue;
                }

                return categoryId;
            }
        }

        /// <summary>
        /// Gets whether SKU parent or not.
        /// </summary>
        private bool IsSKUParent
        {
            get
            {
                bool skuParent = false;
                // Boolean.TryParse accepts "true" or "false" in any letter case; anything else, or
                // no ipc at all, gives false.
                Boolean.TryParse(Request.QueryString["ipc"], out skuParent);

                return skuParent;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected tab control value.
        /// </summary>
        /// <value>The tab control value.</value>
        private int TabControlValue
        {
            get
            {
                var value = ProductDetailTabIndex;

                // Before any tab has been stored, which includes the first request, this defaults
                // to the product detail tab, matching the tab marked active in OnInit.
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

        /// <summary>
        /// This has three states taken from the hidden field. Exactly "true" gives true and exactly
        /// "false" gives false; anything else, including empty, gives null. The comparison is
        /// case-sensitive.
        /// </summary>
        private bool? DisableCategories
        {
            get
            {
                if (hdnDisableInvalidCategory.Value == "false")
                {
                    return false;
                }
                if (hdnDisableInvalidCategory.Value == "true")
                {
                    return true;
                }
                return null;
            }
            set
            {
                if (value.HasValue == false)
                {
                    hdnDisableInvalidCategory.Value = string.Empty;
                }
                else if (value.Value)
                {
                    hdnDisableInvalidCategory.Value = "true";
                }
                else
                {
                    hdnDisableInvalidCategory.Value = "false";
                }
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
                return AdminOperation.Modify;
            }
        }

        #endregion Protected Properties

        #endregion Properties

        #region Events

        #region Protected Events

        /// <summary>
        /// Handles the Init event of the Page control.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                // Only the first request loads the model; postbacks reuse whatever the model
                // already holds.
                SetActiveTab(lbtnProductDetails);
                // A dashboard vendor id takes precedence over vid when loading the model.
                if (DashBoardVendorId>0)
                {
                    ProductTabInformationModel.Load(ProductId, DashBoardVendorId, CategoryId, IsSKUParent);
                }
                else
                {
                    ProductTabInformationModel.Load(ProductId, VendorId, CategoryId, IsSKUParent);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SetTitle();
            ManageTabs();
            // The tab control is loaded dynamically, so it has to be recreated on every request,
            // postbacks included, before click events fire; otherwise its posted values are lost
            // and _controlBase is unset when the handlers call it. A tab click may then replace it
            // with another tab.
            LoadProductTabControls(TabControlValue);
        }

        /// <summary>
        /// Handles the Click event of the btnSaveProduct control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnSaveProduct_Click(object sender, EventArgs e)
        {

            // The open tab's control must validate and save its own data into the model first; on
            // failure the method returns before the model is validated or saved.
            if (_controlBase.Validate())
            {
                _controlBase.Save();
            }
            else
            {
                return;
            }
            // This is copied into the model before model validation, so a value posted back from
            // the confirmation prompt reaches the check that produced the mismatch error.
            ProductTabInformationModel.ProductTabInformation.DisableCategories = DisableCategories;

            if (ProductTabInformationModel.Validate())
            {
                if (ProductTabInformationModel.SaveProduct())
                {
                    // This runs only after SaveProduct succeeds because it passes Product.Id,
                    // which is 0 for a product that has not been saved yet.
                    UploadProductImage();
                    // This clears the confirmed 'true' so it is not carried into a later save.
                    ResetDisableCategorySettings();
                    NotifyHelper.SetMessage("Product information saved successfully.", "ok");
                    // Response.Redirect(string) ends the response, so nothing after the redirect
                    // in this handler runs.
                    if (DashBoardVendorId > 0)
                    { Response.Redirect(Navigation.GetVendorTabPageUrl(DashBoardVendorId)); }
                    else
                    {
                        Response.Redirect(EditPageWithCurrentProduct(ProductTabInformationModel.Product.Id));
                    }
                }
                else
                {
                    DisplaySaveError(ProductTabInformationModel.ProductTabInformation.SaveErrorMessage);
                }
            }
            else
            {
                DisplaySaveError(ProductTabInformationModel.ProductTabInformation.SaveErrorMessage);
                // The prompt is offered only for an existing product (prid above 0) and only when
                // the error text contains this exact sentence, so rewording the message elsewhere
                // silently disables it.
                if (ProductTabInformationModel.ProductTabInformation.SaveErrorMessage.Contains("Only service categories are allowed to associate with a service.") && ProductId>0)
                {

                    // The prompt's OK branch writes 'true' into the hidden field and posts back
                    // through the save button, so the next save reads DisableCategories as true.
                    // Cancel clears the field, so the next save reads it as null.
                    String cstext1 = "<script language=javascript type=text/javascript> if (confirm('Some of the category matrix types and product type are mismatching.Mismatched relationships will be disabled. Do you like to proceed?')) {document.getElementById('" + hdnDisableInvalidCategory.ClientID + "').value = 'true';__doPostBack('" + btnSaveProduct.UniqueID + "', ''); } else {document.getElementById('" + hdnDisableInvalidCategory.ClientID + "').value = ''} </script>";
                    ClientScript.RegisterStartupScript(GetType(), "ConfirmUploadScript", cstext1);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            RedirectPage();
        }

        /// <summary>
        /// Handles the Click event of the lbtnTab control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void lbtnTab_Click(object sender, EventArgs e)
        {
            // The tab changes only if the current tab validates; otherwise the tab loaded in
            // OnLoad stays in place.
            if (_controlBase.Validate())
            {
                _controlBase.Save();
                var linkButton = sender as LinkButton;
                if (linkButton != null)
                {
                    //Set the current tab as 'Active' by updating the css class.
                    SetActiveTab(linkButton);

                    var selectedValue = 0;
                    // CommandArgument must hold one of the tab index constants for the switch in
                    // LoadProductTabControls to match.
                    if (Int32.TryParse(linkButton.CommandArgument, out selectedValue))
                    {
                        LoadProductTabControls(selectedValue);
                    }
                }
            }
        }
        #endregion Protected Events
        #endregion Events

        #region Private Methods

        /// <summary>
        /// Loads the selected control into the content place holder.
        /// </summary>
        /// <param name="selectedValue">The selected control tab value.</param>
        private void LoadProductTabControls(Int32 selectedValue)
        {
            //Clear existing container controls.
            cphProductControl.Controls.Clear();

            switch (selectedValue)
            {
                case ProductDetailTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductDetail.ascx") as ControlBase;
                    break;

                case ProductParameterTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductParameterDetail.ascx") as ControlBase;
                    break;

                case CategoryDetailTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/CategoryDetail.ascx") as ControlBase;
                    break;

                case VendorDetailTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/VendorDetail.ascx") as ControlBase;
                    break;

                case ProductSpecificationTabIndex:
                    // SKU parents get a separate specification control.
                    if (!IsSKUParent)
                    {
                        _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductSpecification.ascx") as ControlBase;
                    }
                    //To add ProductSpecification tab for parent products
                    else
                    {
                        _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ParentProductSpecification.ascx") as ControlBase;
                    }
                    break;

                case CategorySpecificationTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/CategorySpecification.ascx") as ControlBase;
                    break;

                case ModelDetailTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ModelDetail.ascx") as ControlBase;
                    break;

                case ProductToProductDetailTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductToProductDetail.ascx") as ControlBase;
                    break;

                case ProductToContentAssociationTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/AssociationControl.ascx") as ControlBase;
                    break;

                case LocationsTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductLocationDetail.ascx") as ControlBase;
                    break;

                case ActionDetailTabIndx:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ActionDetail.ascx") as ControlBase;
                    break;
                case ClickthroughDetailTabIndx:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ClickthroughDetail.ascx") as ControlBase;
                    break;
                case ProductUrlsTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductUrlList.ascx") as ControlBase;
                    break;
                case SearchOptionTabIndx:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/SearchOptions.ascx") as ControlBase;
                    break;
                case ProductDisplayStatusTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/ProductDisplayStatusDetail.ascx") as ControlBase;
                    break;
                case MetadataTabIndex:
                    // The metadata control is handed the model's metadata before it is added to
                    // the placeholder.
                    var metadataControl = LoadControl("~/Controls/MetadataControl.ascx") as MetadataControl;
                    metadataControl.ContentMetadata = ProductTabInformationModel.Metadata;
                    metadataControl.ContentMetadataPageCollection = ProductTabInformationModel.ContentMetadataPageCollection;

                    _controlBase = metadataControl;
                    break;

                case LeadActionLocationsTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Product/LeadActionLocation.ascx") as ControlBase;
                    break;
            }

            // Storing the index in ViewState makes the next postback recreate this same tab in
            // OnLoad.
            TabControlValue = selectedValue;
            // A fixed ID keeps the child control IDs identical across postbacks whatever tab is
            // loaded, so posted values map back to the recreated control.
            _controlBase.ID = "productTab";
            cphProductControl.Controls.Add(_controlBase);

        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        private void SetTitle()
        {
            // An Id of 0 means the product has not been saved yet.
            if (ProductTabInformationModel.Product == null || ProductTabInformationModel.Product.Id == 0)
            {
                Title = "Add Product";
            }
            else
            {
                Title = "Edit Product";
            }
        }

        /// <summary>
        /// Sets the active tab css class.
        /// </summary>
        /// <param name="lbtnTab">The LinkButton tab.</param>
        private void SetActiveTab(LinkButton lbtnTab)
        {
            // All tabs are reset to the plain class first, so exactly one tab carries " active"
            // afterwards.
            var cssClass = "vendor_tab_button";
            //Set all tabs as in-active
            lbtnProductDetails.CssClass = cssClass;
            lbtnProductParameters.CssClass = cssClass;
            lbtnCategoryDetails.CssClass = cssClass;
            lbtnVendorDetails.CssClass = cssClass;
            lbtnProductSpecification.CssClass = cssClass;
            lbtnCategorySpecification.CssClass = cssClass;
            lbtnModelDetail.CssClass = cssClass;
            lbtnRelatedProductDetail.CssClass = cssClass;
            lbtnContentAssociation.CssClass = cssClass;
            lbtnLocations.CssClass = cssClass;
            lbtnActionDetail.CssClass = cssClass;
            lbtnUrls.CssClass = cssClass;
            lbtnClickthroughDetail.CssClass = cssClass;
            lbtnSearchOptions.CssClass = cssClass;
            lbtnProductDisplayStatus.CssClass = cssClass;
            lbtnMetadata.CssClass = cssClass;
            lbtnUrls.CssClass = cssClass;
            leadActionLocationsLink.CssClass = cssClass;

            //Set the selected tab as active
            lbtnTab.CssClass = cssClass + " active";
        }
        /// <summary>
        /// Manages the tabs in page.
        /// ---- Content Association and Search Option tabs are visible only for existing product.
        /// ---- Locations tab is visible only if there is any vendor mapped to product.
        /// ---- Search option tab is visible only if the product is mapped to atleast one
        ///      parent location ('isSearchCategory' = 'true'). 
        /// </summary>
        private void ManageTabs()
        {
            //Content Association and SearchOption tabs are visible only for existing product.
            if (ProductTabInformationModel.Product.Id == 0)
            {
                // ManageTabs runs on every load, and this method never sets these two tabs back to
                // visible.
                lbtnContentAssociation.Visible = false;
                lbtnSearchOptions.Visible = false;
            }

            //Locations tab is visible only if there is any vendor mapped to product.
            if (ProductTabInformationModel.ProductVendorList.Count == 0)
            {
                // Both branches are set explicitly, so the tab tracks the current vendor count on
                // each load.
                lbtnLocations.Visible = false;
            }
            else
            {
                lbtnLocations.Visible = true;
            }

            //Search option tab is visible only if the product is mapped to atleast one
            //parent location ('isSearchCategory' = 'true')
            if ((ProductTabInformationModel.ProductCategoryInformationList == null) ||
                (ProductTabInformationModel.ProductCategoryInformationList.Count(pci => pci.Category.IsSearchCategory) == 0))
            {
                lbtnSearchOptions.Visible = false;
            }

            //SKU Parent should not have unit options
            if (IsSKUParent)
            {
                lbtnCategorySpecification.Visible = false;
            }
        }

        /// <summary>
        /// Redirects to ProductList page.
        /// </summary>
        private void RedirectPage()
        {
            // Session data held by the model is cleared before leaving the page.
            RemoveSessionData();

            var searchProductId = 0;
            var searchCategoryId = 0;
            var searchVendorId = 0;
            var pageIndex = 0;
            var searchProductName = string.Empty;
            var searchCatetgoryName = string.Empty;
            var urlcategoryId = 0;
            var urlVendorId = 0;
            var dashvid = 0;

            var sortCol = "Id";
            var sortOrder = "asc";

            //get all the Ids,PageIndex,tab
            if (!string.IsNullOrEmpty(Request.QueryString["schpid"]))
            {
                // Convert.ToInt32 throws FormatException for a non-numeric value, unlike the
                // TryParse-based properties above; an empty or missing value keeps the default of
                // 0.
                searchProductId = Convert.ToInt32(Request.QueryString["schpid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["scatid"]))
            {
                searchCategoryId = Convert.ToInt32(Request.QueryString["scatid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["schvenid"]))
            {
                searchVendorId = Convert.ToInt32(Request.QueryString["schvenid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["pageInd"]))
            {
                pageIndex = Convert.ToInt32(Request.QueryString["pageInd"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["schpname"]))
            {
                searchProductName = Request.QueryString["schpname"];
                // The names are URL-encoded because they are placed into the redirect URL.
                searchProductName = Server.UrlEncode(searchProductName);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["catnum"]))
            {
                searchCatetgoryName = Request.QueryString["catnum"];
                searchCatetgoryName = Server.UrlEncode(searchCatetgoryName);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                urlcategoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                urlVendorId = Convert.ToInt32(Request.QueryString["vid"], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Request.QueryString["dshvid"]))
            {
                dashvid = Convert.ToInt32(Request.QueryString["dshvid"], CultureInfo.InvariantCulture);
            }


            if (!string.IsNullOrEmpty(Request.QueryString["sortby"]))
            {
                sortCol = Request.QueryString["sortby"];
            }
            if (!string.IsNullOrEmpty(Request.QueryString["sortorder"]))
            {
                sortOrder = Request.QueryString["sortorder"];
            }
            string strPageUrl;
            // The order of precedence is dashboard vendor page, then the plain list when no search
            // field is set, then the list with search values and sorting.
            if (dashvid != 0)
            { strPageUrl = Navigation.GetVendorTabPageUrl(dashvid); }
            else if ((searchProductId == 0) && (searchCategoryId == 0) &&
                (searchVendorId == 0) && (string.IsNullOrEmpty(searchProductName)) &&
                (string.IsNullOrEmpty(searchCatetgoryName)))
            {
                // The plain list keeps the category and vendor filters from catid and vid.
                strPageUrl = Navigation.GetProductsListPageUrl(urlcategoryId, urlVendorId, pageIndex, 0);
            }
            else
                strPageUrl = Navigation.GetProductsListPageUrlWithSearch(0, 0, searchProductId, searchCategoryId, searchVendorId,
                searchProductName, searchCatetgoryName, pageIndex, sortCol, sortOrder, 0);

            Response.Redirect(strPageUrl);
        }

        /// <summary>
        /// Resets the disable category settings.
        /// </summary>
        private void ResetDisableCategorySettings()
        {
            DisableCategories = null;
        }

        private void DisplaySaveError(string errorMessage)
        {
            NotifyHelper.SetMessage(errorMessage, "error");
        }

        /// <summary>
        /// Remove Session Data
        /// </summary>
        private void RemoveSessionData()
        {
            ProductTabInformationModel.ClearSessionVariables();
        }

        private string EditPageWithCurrentProduct(int productId)
        {
            return Navigation.GetProductEditPage(productId);
        }

        private void UploadProductImage()
        {
            // A fresh ProductDetail control is loaded only to perform the upload, since the
            // control on screen may be a different tab; it is disposed right after.
            var productDetail = Page.LoadControl("~/ModuleAdmin/Product/ProductDetail.ascx") as ProductDetail;
            productDetail.UploadImage(ProductTabInformationModel.Product.Id);
            productDetail.Dispose();
        }

        #endregion Private Methods
    }
}
