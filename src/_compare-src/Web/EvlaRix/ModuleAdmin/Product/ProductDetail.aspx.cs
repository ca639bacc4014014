/*
 * Edits the core fields of one product in the admin site. On init it reads the product id from the
 * prid query value, fills the rank, type and status lists, binds the product held in
 * ProductTabInformationModel into the form, shows its image and builds a panel of content-based
 * article toggles. Saving copies the form back onto that shared product and its fixed URL and
 * parks any uploaded image as a temporary file. UploadImage then sends the image bytes to the
 * media web service once the product has a positive id. Hidden fields carry the temporary file
 * name and image flags between posts, and TempImagePath in the shared model keeps the temporary
 * path for later display and upload.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Extensions;
using EvlaRix.Helpers;
using EvlaRix.ModuleAdmin.Product;
using VerticalPlatform.Admin.Web;
using EvlaRix.VpMediaServiceReference;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Helpers;
using System.Web.UI.HtmlControls;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductDetail : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        /// <summary>
        /// Product id from the prid query value; 0 means a new product, and it gates the fixed URL
        /// rows, the article panel and the Id copied in SaveProductDetails.
        /// </summary>
        int _productId = 0;
        private VerticalPlatform.Core.Services.CategoryService _categoryService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.CategoryService>();
        private VerticalPlatform.Core.Services.MediaService _mediaService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<VerticalPlatform.Core.Services.MediaService>();
        private ContentService _contentService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.ContentService>();

        /// <summary>
        /// Product, FixedUrl, TempImagePath and ImageResizeStatus read and write
        /// ProductTabInformationModel, so their values live there and not in this control.
        /// </summary>
        private VerticalPlatform.Core.Data.Entities.Product Product
        {
            get { return ProductTabInformationModel.Product; }
        }
        private VerticalPlatform.Core.Data.Entities.FixedUrl FixedUrl
        {
            get { return ProductTabInformationModel.FixedUrl; }
            set { ProductTabInformationModel.FixedUrl = value; }
        }

        private string TempImagePath
        {
            get { return ProductTabInformationModel.TempImagePath; }
            set { ProductTabInformationModel.TempImagePath = value; }
        }

        private bool ImageResizeStatus
        {
            get { return ProductTabInformationModel.ImageResizeStatus; }
            set { ProductTabInformationModel.ImageResizeStatus = value; }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A prid value that is not a valid integer makes Convert.ToInt32 throw a
            // FormatException here, before any binding happens.
            if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                _productId = Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
            }

            if (!IsPostBack)
            {
                if (_productId == 0)
                {
                    Product.Enabled = true;
                }
            }


            // Hidden by default. DisplayProductImage or the HasImage branch of
            // BindProductInformation turns it back on, so an image only shows when one of those
            // paths finds one.
            imgProduct.Visible = false;

            // The lists are filled before BindProductInformation so that its SelectedValue
            // assignments find matching items. Posted form values are applied after Init, so on a
            // postback what the user entered replaces these bound values before the save handlers
            // run.
            LoadProductTypes();
            LoadProductStatus();
            loadProductRanks(ddlProductRank);
            loadProductRanks(ddlDefaultProductRank);
            // A new product has no fixed URL and no id to show, so those rows are hidden. An
            // existing one binds the FixedUrl held in the shared model.
            if (_productId == 0)
            {

                fixedUrlRow.Visible = false;
                includeInSitemapRow.Visible = false;
                ltlProductId.Visible = false;
                ltlProductIdText.Visible = false; 
            }
            else
            {
                BindFixedUrl();
                fixedUrlRow.Visible = true;
                includeInSitemapRow.Visible = true;
                ltlProductId.Visible = true;
                ltlProductIdText.Visible = true;
                ltlProductId.Text = _productId.ToString(CultureInfo.InvariantCulture);
            }

            DisplayProductImage();

            BindProductInformation();
            // Article buttons are rebuilt on every request, including postbacks, so that their
            // Click handlers can fire for the posted button.
            DisplayProductArticles();
        }

        /// <summary>
        /// Adds one item per Rank value. The text is the display name and the value is the enum's
        /// integer as a string. For example, a rank whose value is 2 is stored as "2". The list
        /// starts on High, and BindProductInformation only changes that when the product's stored
        /// rank is non-zero.
        /// </summary>
        public void loadProductRanks(DropDownList dropDownListControl)
        {
            foreach (Rank rank in Enum.GetValues(typeof(Rank)))
            {
                ListItem listItem = new ListItem();
                listItem.Text= GetRankDisplayName(rank);
                listItem.Value= ((int)rank).ToString();
                dropDownListControl.Items.Add(listItem);
            }
            dropDownListControl.SelectedValue = ((int)Rank.High).ToString();
        }
        /// <summary>
        /// FirstParty and SecondParty take a site-specific name looked up by parameter type and the
        /// current site id. Every other rank uses its default display name.
        /// </summary>
        public string GetRankDisplayName(Rank rank)
        {
            string displayName;
            if (rank == Rank.FirstParty)
            { 
                displayName = rank.DisplayName(ParameterType.RankFirstParty, AdminContext.Current.Site.Id);
            }
            else if (rank == Rank.SecondParty)
            {
                displayName = rank.DisplayName(ParameterType.RankSecondParty, AdminContext.Current.Site.Id);
            }
            else
            {
                displayName = rank.DisplayName();
            }
            return displayName;
        }

        /// <summary>
        /// Saves only the form fields onto the shared product and does not call UploadImage, unlike
        /// Save.
        /// </summary>
        public void ProductDetail_SaveDetailsEvent(object sender, EventArgs e)
        {

            SaveProductDetails();


        }

        /// <summary>
        /// The order matters. SaveProductDetails sets ImageResizeStatus, TempImagePath and the
        /// hidden temporary-file flags that UploadImage reads. When Product.Id is not positive,
        /// UploadImage returns false without contacting the media service.
        /// </summary>
        public override void Save()
        {
            SaveProductDetails();
            UploadImage(this.Product.Id);
        }
        public void SaveProductDetails()
        {
            // For a new product (_productId 0) the Id already on the shared model is left as it
            // is.
            if (_productId != 0)
            {
                this.Product.Id = _productId;
            }
            var productName = txtProductName.Text.Trim();

            // A name change marks both article and child-product search content as modified. A
            // catalog number change below marks only child products.
            if (Product.Name != productName)
            {
                ProductTabInformationModel.ArticleSearchContentModified = true;
                ProductTabInformationModel.ChildProductSearchContentModified = true;
            }

            var catalogNumber = txtCatalogNumber.Text.Trim();
            if(Product.CatalogNumber != catalogNumber)
            {
                ProductTabInformationModel.ChildProductSearchContentModified = true;
            }

            this.Product.SiteId = AdminContext.Current.Site.Id;
            this.Product.Name = productName;
            this.Product.CatalogNumber = catalogNumber;
            // Enum.Parse accepts the numeric string stored as the item value. For example, "2"
            // gives the Rank whose value is 2, and that is saved back as the int 2.
            this.Product.Rank = (int)Enum.Parse(typeof(Rank), ddlProductRank.SelectedValue);
            this.Product.DefaultRank = (int)Enum.Parse(typeof(Rank), ddlDefaultProductRank.SelectedValue);
            // Empty or non-numeric text in the search rank, default search rank or business value
            // boxes makes these conversions throw a FormatException.
            this.Product.SearchRank = Convert.ToDouble(txtSearchRank.Text, CultureInfo.InvariantCulture);
            this.Product.DefaultSearchRank = Convert.ToDouble(txtDefaultSearchRank.Text, CultureInfo.InvariantCulture);
            this.Product.BusinessValue = Convert.ToInt32(txtBusinessValue.Text, CultureInfo.InvariantCulture);
            this.Product.Enabled = chkProductEnable.Checked;
            this.Product.Hidden = chkHidden.Checked;
            this.Product.ProductType = (ProductType)Enum.Parse(typeof(ProductType), ddlProductType.SelectedValue.ToString());
            this.Product.Status = (Status)Enum.Parse(typeof(Status), ddlStatus.SelectedValue.ToString());
            this.Product.ShowInMatrix = chkShowInMatrix.Checked;
            this.Product.ShowDetailPage = chkShowDetailPage.Checked;
            ImageResizeStatus = chkResizeImage.Checked;
            this.Product.IgnoreInRapid = chkIgnoreInRapid.Checked;
            

            // The type list only offers Unique and Multiple. SetForGenericProduct writes "1" here
            // so that a generic product keeps its Generic type instead of taking the dropdown's
            // value.
            if (hdnGeneric.Value.Trim() == "1")
            {
                this.Product.ProductType = ProductType.Generic;
            }

            // The fixed URL is only edited for a product with a positive id. It is created on
            // demand when the shared model has none.
            if (this.Product.Id > 0)
            {
                if (FixedUrl == null)
                {
                    FixedUrl = new FixedUrl();
                }
                FixedUrl.Url = txtFixedUrl.Text.Trim();
                FixedUrl.IncludeInSitemap = includeInSitemap.Checked;
            }
            

            // An uploaded file is stored as a temporary file first, which sets TempImagePath.
            if (chkHasImage.Checked)
            {
                SaveTemporaryFile();
            }
            // A pending temporary image forces HasImage to true even when the has-image checkbox
            // is unchecked.
            if (TempImagePath != null) {
                this.Product.HasImage = true;
            }
            else {
                this.Product.HasImage = chkHasImage.Checked; 
            }
            // The warning is only considered while the hidden flag does not say "true". It is
            // shown through NotifyHelper as an error message that still confirms the details were
            // saved.
            if (!hdnHasTemporaryImage.Value.Equals("true"))
            {
                if (chkHasImage.Checked && (fuImage.HasFile || hdnHasTemporaryImage.Value.Equals("true")))
                {
                    DisplaySaveError("Primary product details for '" + txtProductName.Text + "' saved. But image was not uploaded.");
                }
            }
        }

        private void DisplaySaveError(string errorMessage)
        {
            NotifyHelper.SetMessage(errorMessage, "error");
        }

        /// <summary>
        /// Generic is deliberately absent from the list. Generic products are handled through
        /// hdnGeneric and SetForGenericProduct instead.
        /// </summary>
        private void LoadProductTypes()
        {
            ddlProductType.Items.Clear();
            ddlProductType.Items.Add(new ListItem(ProductType.Unique.ToString(), ProductType.Unique.ToString()));
            ddlProductType.Items.Add(new ListItem(ProductType.Multiple.ToString(), ProductType.Multiple.ToString()));
            ddlProductType.DataBind();
            ddlProductType.SelectedValue = ProductType.Unique.ToString();
        }
        private void LoadProductStatus()
        {
            ddlStatus.Items.Clear();
            ddlStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.Status.NotStarted.ToString(), VerticalPlatform.Core.Data.Entities.Status.NotStarted.ToString()));
            ddlStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.Status.InProgress.ToString(), VerticalPlatform.Core.Data.Entities.Status.InProgress.ToString()));
            ddlStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.Status.Completed.ToString(), VerticalPlatform.Core.Data.Entities.Status.Completed.ToString()));
            ddlStatus.DataBind();
            ddlStatus.SelectedValue = VerticalPlatform.Core.Data.Entities.Status.NotStarted.ToString();
        }

        /// <summary>
        /// Copies the shared product onto the form controls. Rank dropdowns keep their High default
        /// when the stored rank is 0.
        /// </summary>
        private void BindProductInformation()
        {

            this.chkProductEnable.Checked = this.Product.Enabled;
            this.chkHidden.Checked = this.Product.Hidden;
            this.chkIgnoreInRapid.Checked = this.Product.IgnoreInRapid;
            this.txtProductName.Text = this.Product.Name;
            this.txtCatalogNumber.Text = this.Product.CatalogNumber;
            this.txtBusinessValue.Text = this.Product.BusinessValue.ToString(CultureInfo.InvariantCulture);
            if (this.Product.Rank != 0)
            {
                this.ddlProductRank.SelectedValue = this.Product.Rank.ToString();
            }
            if (this.Product.DefaultRank != 0)
            {
                this.ddlDefaultProductRank.SelectedValue = this.Product.DefaultRank.ToString();
            }
            this.chkShowInMatrix.Checked = this.Product.ShowInMatrix;
            this.chkShowDetailPage.Checked = this.Product.ShowDetailPage;
            if (this.Product.SearchRank == 0)
                txtSearchRank.Text = "0";
            else
                txtSearchRank.Text = this.Product.SearchRank.ToString(CultureInfo.InvariantCulture);
            if (this.Product.DefaultSearchRank == 0)
                txtDefaultSearchRank.Text = "0";
            else
                txtDefaultSearchRank.Text = this.Product.DefaultSearchRank.ToString(CultureInfo.InvariantCulture);

            // A catid naming a category whose matrix type is ProductMultiple changes the shared
            // product's type to Multiple before the dropdown is set. An unknown category id leaves
            // the type unchanged.
            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                var categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
                var category = _categoryService.GetById(categoryId);
                if (category != null && category.MatrixType == MatrixType.ProductMultiple) //PDP type 4
                {
                    this.Product.ProductType = VerticalPlatform.Core.Data.Entities.ProductType.Multiple;
                }
            }

            // Only Unique and Multiple exist in the list, so any other type leaves the default
            // Unique selected.
            if (this.Product.ProductType == VerticalPlatform.Core.Data.Entities.ProductType.Unique  || this.Product.ProductType == VerticalPlatform.Core.Data.Entities.ProductType.Multiple)
                this.ddlProductType.SelectedValue = Enum.GetName(typeof(VerticalPlatform.Core.Data.Entities.ProductType), this.Product.ProductType);
            this.ddlStatus.SelectedValue = Enum.GetName(typeof(VerticalPlatform.Core.Data.Entities.Status), this.Product.Status);

            this.chkHasImage.Checked = this.Product.HasImage;
            // The hidden flag mirrors HasImage as "true" or "false" for UploadImage. A temporary
            // image, when its cache-busted path is non-empty, is shown in preference to the image
            // stored for the product in the media service.
            if (this.Product.HasImage)
            {
                this.hdnHasImage.Value = "true";
                if(TempImagePath!=null && !string.IsNullOrEmpty(FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(TempImagePath)))
                {
                    imgProduct.ImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(TempImagePath);
                }
                else
                {
                    this.imgProduct.ImageUrl = VerticalPlatform.Core.Helpers.PathHelper.CacheBust(_mediaService.GetContentImage(AdminContext.Current.Site, ContentType.Product, this.Product.Id));
                }
                
                this.imgProduct.Visible = true;
            }
            else
            {
                this.hdnHasImage.Value = "false";
            }

            if (this.Product.ProductType == VerticalPlatform.Core.Data.Entities.ProductType.Generic)
            {
                SetForGenericProduct();
            }
        }

        /// <summary>
        /// Does nothing when the shared model holds no FixedUrl, leaving the textbox and checkbox
        /// at their defaults.
        /// </summary>
        private void BindFixedUrl()
        {
            if (FixedUrl != null)
            {
                txtFixedUrl.Text = FixedUrl.Url;
                includeInSitemap.Checked = FixedUrl.IncludeInSitemap;
            }
        }

        /// <summary>
        /// Locks the name, both ranks and the enabled checkbox. It also marks the form so that
        /// SaveProductDetails keeps the Generic type.
        /// </summary>
        private void SetForGenericProduct()
        {
            hdnGeneric.Value = "1";
            this.txtProductName.Enabled = false;
            this.ddlProductRank.Enabled = false;
            this.ddlDefaultProductRank.Enabled = false;
            this.chkProductEnable.Enabled = false;
        }

        /// <summary>
        /// Runs only for an existing product. It collects the articles linked to this product whose
        /// link setting ContentBasedArticle is exactly "True". Nothing is rendered when the site
        /// has no content-based article types.
        /// </summary>
        private void DisplayProductArticles()
        {
            if (_productId > 0)
            {
                var articleService = ServiceFactory.CreateService<ArticleService>();

                var allProductArticleTypes = articleService.GetArticleTypes(AdminContext.Current.Site.Id);
                var contentBasedArticleTypes = from articleType in allProductArticleTypes where articleType.ContentBased select articleType;

                ContentService contentService = ServiceFactory.CreateService<ContentService>();
                var productAssociations = contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Product, _productId, AdminContext.Current.Site.Id);

                var associatedArticles = new ArticleCollection();

                foreach (var productAssociation in productAssociations)
                {
                    if (productAssociation.ContentType == ContentType.Article)
                    {
                        var content = contentService.GetContentToContentSetting(productAssociation.Id, "ContentBasedArticle");
                        if (content != null && content.SettingValue == "True")
                        {
                            Article associatedArticle = articleService.GetArticle(productAssociation.ContentId);
                            if (associatedArticle != null)
                            {
                                associatedArticles.Add(associatedArticle);    
                            } 
                        }   
                    }
                }

                if (contentBasedArticleTypes.Count() > 0)
                {
                    DisplayProductArticles(contentBasedArticleTypes, associatedArticles);    
                }
            }
        }

        /// <summary>
        /// Writes one row per content-based article type into the panel, clearing it first so that
        /// rebuilding after a button click does not duplicate rows. The first associated article
        /// with a matching TypeId decides the row. No article gives an Enable button that creates
        /// one. An enabled article gives a Disable button, and a disabled one gives a Not Published
        /// label with an Enable button. Rows that have an article also get an edit link.
        /// </summary>
        private void DisplayProductArticles(IEnumerable<ArticleType> contentBasedArticleTypes, ArticleCollection associatedArticles)
        {
            pnlProductArticles.Controls.Clear();
            pnlProductArticles.Controls.Add(new LiteralControl("<label class='control-label'>Product Articles</label><div class='controls'>"));
            foreach (var productBasedArticleType in contentBasedArticleTypes)
            {
                pnlProductArticles.Controls.Add(new LiteralControl("<div>"));
                var associatedArticle = associatedArticles.FirstOrDefault(a => a.TypeId == productBasedArticleType.Id);
                var button = new LinkButton();
                // Stable IDs let the dynamically created button be matched on postback. For
                // example, product 42 and article type 7 give "btn_42_7".
                button.ID = string.Format(CultureInfo.InvariantCulture, "btn_{0}_{1}", _productId.ToString(CultureInfo.InvariantCulture), productBasedArticleType.Id.ToString(CultureInfo.InvariantCulture));
                if (associatedArticle == null)
                {
                    pnlProductArticles.Controls.Add(new LiteralControl(productBasedArticleType.ArticleTypeName));
                    button.CssClass = "createProductArticle";
                    button.Text = "Enable";
                    // For a missing article the argument is the article type id. In the other
                    // branches it is the article id, which the Enable and Disable handlers parse.
                    button.CommandArgument = productBasedArticleType.Id.ToString(CultureInfo.InvariantCulture);
                    button.Click += this.CreateProductArticle;
                    pnlProductArticles.Controls.Add(button);
                }
                else
                {
                    button.CommandArgument = associatedArticle.Id.ToString(CultureInfo.InvariantCulture);
                    if (associatedArticle.Enabled)
                    {
                        pnlProductArticles.Controls.Add(new LiteralControl(productBasedArticleType.ArticleTypeName));
                        button.CssClass = "disableProductArticle";
                        button.Text = "Disable";
                        button.Click += this.DisableProductArticle;
                        pnlProductArticles.Controls.Add(button);
                    }
                    else
                    {
                        pnlProductArticles.Controls.Add(new LiteralControl(productBasedArticleType.ArticleTypeName + " - <span class=\"notPublished\">Not Published</span>"));
                        button.CssClass = "enableProductArticle";
                        button.Text = "Enable";
                        button.Click += this.EnableProductArticle;
                        pnlProductArticles.Controls.Add(button);
                    }
                    // The article title is HTML-encoded before it goes into the link text.
                    pnlProductArticles.Controls.Add(new LiteralControl(string.Format(CultureInfo.InvariantCulture, "<a href=\"{0}\" class=\"productArticleEdit\">{1}</a><div class=\"clear\"></div>", this.ResolveUrl(Navigation.GetArticlePageUrl(associatedArticle.Id)), System.Web.HttpUtility.HtmlEncode(associatedArticle.Title))));
                }
                pnlProductArticles.Controls.Add(new LiteralControl("</div>"));
            }
            pnlProductArticles.Controls.Add(new LiteralControl("</div>"));
        }

        /// <summary>
        /// Creates the product-based article for the type in the button's argument. It then asks
        /// the media service to copy the product's images to the new article and build its standard
        /// image sizes. Finally it rebuilds the panel so that the row shows the new article.
        /// </summary>
        protected void CreateProductArticle(object sender, EventArgs e)
        {
            LinkButton button = sender as LinkButton;
            if (button != null)
            {
                int articleTypeId;
                if (int.TryParse(button.CommandArgument, out articleTypeId))
                {
                    var articleService = ServiceFactory.CreateService<ArticleService>();

                    var newArticle = articleService.SaveProductBaseArticle(AdminContext.Current.Site.Id, articleTypeId, _productId);

                    VpMediaService proxy = new VpMediaService();
                    proxy.AuthenticationValue = new Authentication();
                    proxy.AuthenticationValue.Token =
                        Configuration.GetMediaSiteAuthToken();
                    // The using block disposes the media service proxy once both calls return.
                    using (proxy)
                    {
                        string siteCode = AdminContext.Current.Site.Code;
                        proxy.CopyContentImages(siteCode, (int)ContentType.Product, _productId, (int)ContentType.Article, newArticle.Id);
                        proxy.CreateStandardContentImageSizes(siteCode, (int)ContentType.Article, newArticle.Id);
                    }

                    DisplayProductArticles();

                }
            }
        }

        /// <summary>
        /// Saves the article as disabled, then reloads the shared ContentToContentList from the
        /// article-to-product, product-to-category and product-to-label links. The list is cleared
        /// first so entries are not duplicated, and the panel is then rebuilt.
        /// </summary>
        protected void DisableProductArticle(object sender, EventArgs e)
        {
            LinkButton button = sender as LinkButton;
            if (button != null)
            {
                int articleId;
                if (int.TryParse(button.CommandArgument, out articleId))
                {
                    var articleService = ServiceFactory.CreateService<ArticleService>();
                    var article = articleService.GetArticle(articleId);
                    article.Enabled = false;
                    articleService.SaveArticle(article);

                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.Clear();
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Product, _productId, AdminContext.Current.Site.Id));
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypes(AdminContext.Current.Site.Id, ContentType.Product, ContentType.Category, _productId));
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypes(AdminContext.Current.Site.Id, ContentType.Product, ContentType.ProductLabel, _productId));

                    DisplayProductArticles();

                }
            }
        }

        /// <summary>
        /// Mirrors DisableProductArticle but saves the article as enabled, then refreshes the
        /// shared link list and the panel the same way.
        /// </summary>
        protected void EnableProductArticle(object sender, EventArgs e)
        {
            LinkButton button = sender as LinkButton;
            if (button != null)
            {
                int articleId;
                if (int.TryParse(button.CommandArgument, out articleId))
                {
                    var articleService = ServiceFactory.CreateService<ArticleService>();
                    var article = articleService.GetArticle(articleId);
                    article.Enabled = true;
                    articleService.SaveArticle(article);

                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.Clear();
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Product, _productId, AdminContext.Current.Site.Id));
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypes(AdminContext.Current.Site.Id, ContentType.Product, ContentType.Category, _productId));
                    ProductTabInformationModel.ProductTabInformation.ContentToContentList.AddRange(_contentService.GetContentToContentByContentTypes(AdminContext.Current.Site.Id, ContentType.Product, ContentType.ProductLabel, _productId));

                    DisplayProductArticles();


                }
            }
        }

        /// <summary>
        /// Returns true when an image was sent or resized. A new file in the upload control comes
        /// first, and it discards any pending temporary file. Next comes the temporary file named
        /// in the hidden field, then the one at TempImagePath. Finally, when resizing was requested
        /// and the product already has an image, only the standard sizes are regenerated. A
        /// productId of 0 or less does nothing and returns false.
        /// </summary>
        public bool UploadImage(int productId)
        {
            var uploadStatus = false;
            if (productId > 0)
            {
                string siteCode = AdminContext.Current.Site.Code;
                int contentType = (int)ContentType.Product;


                VpMediaService proxy = new VpMediaService();
                proxy.AuthenticationValue = new Authentication();
                proxy.AuthenticationValue.Token =
                    Configuration.GetMediaSiteAuthToken();

                using (proxy)
                {
                    if (fuImage.HasFile)
                    {
                        if (hdnHasTemporaryImage.Value == "true")
                        {
                            DeleteTemporaryFile();
                        }

                        proxy.UploadContentImage(siteCode, contentType, productId, fuImage.FileBytes, ImageResizeStatus);
                        uploadStatus = true;

                    }
                    else
                    {
                        if (hdnHasTemporaryImage.Value == "true" || TempImagePath != null)
                        {
                            if (hdnHasTemporaryImage.Value == "true")
                            {
                                var temporaryFileName = hdnTemporaryFileName.Value;
                                var temporaryFileContents = FileUploadHelper.GetTemporaryFileContents(temporaryFileName);
                                proxy.UploadContentImage(siteCode, contentType, productId, temporaryFileContents, ImageResizeStatus);
                            }
                            else if (TempImagePath != null) {
                                var temporaryFileName = TempImagePath;
                                var temporaryFileContents = FileUploadHelper.GetTemporaryFileContents(temporaryFileName);
                                proxy.UploadContentImage(siteCode, contentType, productId, temporaryFileContents, ImageResizeStatus);
                            }
                            uploadStatus = true;
                        }
                        else if (productId > 0 && ImageResizeStatus)
                        {
                            if (hdnHasImage.Value == "true")
                            {
                                proxy.CreateStandardContentImageSizes(siteCode, contentType, productId);
                                uploadStatus = true;
                            }
                                
                        }
                    }
                }

                // Once the product is marked as having an image, the temporary file is no longer
                // needed and is deleted, which also clears TempImagePath.
                if (hdnHasImage.Value == "true")
                {
                    DeleteTemporaryFile();
                }



            }

            return uploadStatus;
        }

        /// <summary>
        /// The image source is chosen in this order: the temporary file named in the hidden field,
        /// then TempImagePath, then the image stored in the media service. The last case sets the
        /// URL but not Visible, so BindProductInformation decides whether it shows.
        /// </summary>
        private void DisplayProductImage()
        {


            if (hdnHasTemporaryImage.Value == "true")
            {
                var temporaryFileName = hdnTemporaryFileName.Value;
                imgProduct.ImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(temporaryFileName);
                imgProduct.Visible = true;
            }
            else if (TempImagePath!=null && !string.IsNullOrEmpty(FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(TempImagePath)))
            {
                imgProduct.ImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(TempImagePath);
                imgProduct.Visible = true;
            }
            else
            {
                this.imgProduct.ImageUrl = VerticalPlatform.Core.Helpers.PathHelper.CacheBust(_mediaService.GetContentImage(AdminContext.Current.Site, ContentType.Product, this.Product.Id));
            }

            // Restores the resize checkbox from the shared model so the choice survives across
            // requests.
            chkResizeImage.Checked = ImageResizeStatus;


        }

        public void ProductDetail_UploadImageEvent(object sender, EventArgs e)
        {
            UploadImage(this.Product.Id);
        }


        /// <summary>
        /// Runs only when a file was posted and the has-image box is checked. An existing temporary
        /// name is reused, so repeated uploads overwrite the same file. The name, the resize choice
        /// and TempImagePath are recorded for UploadImage and DisplayProductImage.
        /// </summary>
        private void SaveTemporaryFile()
        {
            if (this.fuImage.HasFile && chkHasImage.Checked == true)
            {
                var fileExtension = System.IO.Path.GetExtension(this.fuImage.FileName);

                string temporaryFileName;
                if (string.IsNullOrEmpty(hdnTemporaryFileName.Value))
                {
                    temporaryFileName = FileUploadHelper.GetTemporaryFileName(fileExtension);
                }
                else
                {
                    temporaryFileName = hdnTemporaryFileName.Value;
                }

                FileUploadHelper.SaveTemporaryFile(temporaryFileName, this.fuImage.FileBytes);

                this.hdnHasTemporaryImage.Value = "true";
                this.hdnTemporaryFileName.Value = temporaryFileName;
                ImageResizeStatus = this.chkResizeImage.Checked;
                TempImagePath = hdnTemporaryFileName.Value;
            }
        }

        /// <summary>
        /// Deletes the file and clears TempImagePath only when a temporary name is present, but
        /// always resets the flag to "false". The name in hdnTemporaryFileName is kept, so a later
        /// SaveTemporaryFile writes to that same name.
        /// </summary>
        private void DeleteTemporaryFile()
        {
            if (!string.IsNullOrEmpty(hdnTemporaryFileName.Value))
            {
                FileUploadHelper.DeleteTemporaryFile(hdnTemporaryFileName.Value);
                TempImagePath = null;
            }
            this.hdnHasTemporaryImage.Value = "false";
        }

    }
}
