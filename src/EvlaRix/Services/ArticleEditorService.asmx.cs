/*
 * Serves the article editor's script calls, which are session-enabled web methods that read and
 * save article configurations, build HTML previews, and answer autocomplete lookups for products,
 * files, categories and URLs. Each method asks ServiceFactory for a fresh domain service and
 * delegates to it, so the class keeps no state between calls. The only shared setup happens in the
 * constructor, which creates a site-scoped cache context from the AdminContext stored in session
 * before any method runs. Previews combine the ArticlePreview.html template with output from
 * RenderingEngine. Lookup results come back as IdNamePair arrays or as display strings from
 * JqueryAutoCompleteHelper.
 */
namespace EvlaRix.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Globalization;
    using System.Security;
    using System.Web.Services;
    using System.Xml;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Caching;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Web.Dto.Articles;
    using VerticalPlatform.Core.Web.UI.Articles;
    using Article = VerticalPlatform.Core.Web.Dto.Articles.Article;
    using File = System.IO.File;

    /// <summary>
    /// Web services for article editor
    /// </summary>
    [System.Web.Script.Services.ScriptService]
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.GenerateScriptType(typeof(Article))]
    [System.Web.Script.Services.GenerateScriptType(typeof(Section))]
    [System.Web.Script.Services.GenerateScriptType(typeof(Resource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(LinkResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(FlashResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(ImageResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(EmbeddedCodeResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(LeadFormResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(VideoResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(MetadataResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(ArticleToolsResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(RelatedCategoryResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(RelatedProductsResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(ExhibitionVendorSpecialResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(AdvertisementResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(ArticleListResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(TextResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(HorizontalMatrixResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(RelatedVendorResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(MultimediaGalleryResource))]
    [System.Web.Script.Services.GenerateScriptType(typeof(RatingResource))]
    public class ArticleEditorService : WebService
    {
        // The framework creates a new instance for each call, so this constructor runs before
        // every web method and sets up the cache context for the admin's current site.
        public ArticleEditorService() 
        {
            // Session is null when no session state is available, and then no cache context is
            // created here.
            if (this.Session != null)
            {
                // The cast returns null if the session entry is missing or holds another type, and
                // then the cache step is skipped.
                var _adminContext = Session["AdminContext"] as AdminContext;

                if (_adminContext != null)
                {
                    //Initialize Cache Context Variable
                    CacheContext.Create(_adminContext.Site.Id.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Gets the text section.
        /// </summary>
        /// <returns>Returns Text Section</returns>
        [WebMethod(EnableSession = true)]
        public string GetTextSection()
        {
            // Always returns an empty string, whatever the state of the session or article.
            return string.Empty;
        }

        /// <summary>
        /// Gets the article.
        /// </summary>
        /// <param name="articleId">The article id.</param>
        /// <returns>Return Article</returns>
        [WebMethod(EnableSession = true)]
        public Article GetArticle(int articleId)
        {
            // Returns the configuration DTO (the aliased Article type), not the stored article
            // entity that SaveArticle fetches with GetArticle.
            var _articleService = ServiceFactory.CreateService<ArticleService>();
            return _articleService.GetArticleConfigurationEntity(articleId);
        }

        /// <summary>
        /// Saves the article.
        /// </summary>
        /// <param name="article">The article.</param>
        [WebMethod(EnableSession = true)]
        public void SaveArticle(Article article)
        {
            var _articleService = ServiceFactory.CreateService<ArticleService>();
            // The configuration is saved before the section count is checked, so an article with
            // no sections still has its configuration saved.
            _articleService.SaveArticleConfigurationEntity(article);

            // An article saved with no sections is also switched off on its stored entity, so a
            // sectionless article ends up disabled.
            if (article.Sections.Count == 0)
            {
                // Reloads the entity by the same id because the Enabled flag lives on the entity,
                // not on the configuration DTO.
                var _article = _articleService.GetArticle(article.Id);
                _article.Enabled = false;
                _articleService.SaveArticle(_article);
            }
        }

        /// <summary>
        /// Load Article Html content for priview.
        /// </summary>
        /// <param name="article">Article Configuration</param>
        /// <param name="siteId">Site Id</param>
        /// <returns>Article Html content</returns>
        [WebMethod(EnableSession = true)]
        public string GetArticlePreview(Article article, int siteId)
        {
            var _previewHtmlDocument = new XmlDocument();
            // The template must be well-formed XML because XmlDocument parses it, and
            // SelectSingleNode below expects an html root with a head child.
            _previewHtmlDocument.Load(Server.MapPath("~/") + "/ModuleAdmin/Article/ArticlePreview.html");
            var _headerNode = _previewHtmlDocument.SelectSingleNode("html/head");
            // Despite its name, this is a plain string that holds the stylesheet link markup to
            // prepend to the head.
            var _stringBuilder = string.Empty;

            var _sitesContoller = ServiceFactory.CreateService<SiteService>();
            // The stylesheet URLs are built from the site's primary HTTP alias; if there is none,
            // no links are added and the preview has no site styles.
            var _httpalias = _sitesContoller.GetPrimaryHttpAlias(siteId);

            if (_httpalias != null)
            {
                _stringBuilder = "<link href=\"http://" + _httpalias.HttpAliasName + "/Media/" + siteId.ToString(CultureInfo.InvariantCulture) + "/Styles/Article.css\" rel=\"stylesheet\" type=\"text/css\" />";
                _stringBuilder += "<link href=\"http://" + _httpalias.HttpAliasName + "/Media/" + siteId.ToString(CultureInfo.InvariantCulture) + "/Styles/vptheme.css\" rel=\"stylesheet\" type=\"text/css\" />";
            }

            // The links are placed before the head's existing content, so the site styles come
            // before any styles already in the template.
            _headerNode.InnerXml = _stringBuilder + _headerNode.InnerXml;
            var _previewHtml = _previewHtmlDocument.InnerXml;
            _previewHtmlDocument = null;
            // Replaces every "[Preview]" marker in the serialized template with the rendered
            // article HTML. The two empty strings are passed through to RenderingEngine unchanged.
            _previewHtml = _previewHtml.Replace("[Preview]", RenderingEngine.GetArticlePreviewHtml(article, siteId, string.Empty, string.Empty));
            return _previewHtml;
        }

        /// <summary>
        /// Gets the search result based on input text.
        /// </summary>
        /// <param name="internalUrl">Input text</param>
        /// <param name="siteId">id of the site</param>
        /// <returns>Returns the search result</returns>
        [WebMethod(EnableSession = true)]
        public string[] GetFixedUrlIdAndTitle(string internalUrl, string siteId)
        {
            var _siteController = ServiceFactory.CreateService<SiteService>();
            // siteId comes in as a string and is parsed with the invariant culture, so a
            // non-numeric value throws FormatException before the site service is called.
            return _siteController.GetFixedUrlIdForInternalUrl(internalUrl, int.Parse(siteId, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the products.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="categoryId">The category id.</param>
        /// <returns>Return product in array form</returns>
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetProducts(string text, int categoryId)
        {
            var _productService = ServiceFactory.CreateService<ProductService>();
            // Loads every product in the category and filters in memory, so the cost grows with
            // the size of the category, not with the number of matches.
            var _products = _productService.GetProductsByCategoryId(categoryId);

            // This is a case-insensitive prefix match. For example, text "dr" matches "Drill" and
            // "DRUM" but not "Hydrant". Empty text matches every product, and text must not be
            // null.
            var _productSearchResults = from _product in _products
                                        where _product.Name.ToLowerInvariant().StartsWith(text.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase)
                                        select new IdNamePair { Id = _product.Id, Name = _product.Name };

            return _productSearchResults.ToArray();
        }

        /// <summary>
        /// Saves the external URL.
        /// </summary>
        /// <param name="externalUrl">The external URL.</param>
        /// <returns>FileId</returns>
        [WebMethod(EnableSession = true)]
        public int SaveExternalUrl(object externalUrl)
        {
            // Only DataException is logged and turned into VerticalPlatformException; other
            // failures reach the caller unchanged.
            try
            {
                var _urlService = ServiceFactory.CreateService<UrlService>();
                // The script client sends an array in which element 0 is the URL text and element
                // 1 is its display name. More than two elements overflow the fixed two-slot
                // buffer.
                var _parameters = externalUrl as Array;
                var _i = 0;
                string[] _urlValues = new string[2];
                foreach (var _parameter in _parameters)
                {
                    // Non-string elements become null through the as cast.
                    _urlValues[_i] = _parameter as string;
                    _i++;
                }

                if (!_urlValues[0].ToLowerInvariant().StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !_urlValues[0].ToLowerInvariant().StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    _urlValues[0] = "http://" + _urlValues[0];
                }

                // Looks up the normalized text first so that an existing URL is reused and its id
                // returned; this avoids duplicate rows for the same address.
                var _url = _urlService.GetUrlByUrlName(_urlValues[0]);
                if (_url == null)
                {
                    _url = new Url();
                    _url.UrlText = _urlValues[0];
                    _url.UrlName = _urlValues[1];
                    // New entries are always stored as external URLs; the name is used only when a
                    // new row is created, and an existing row keeps its own name.
                    _url.UrlTypeId = UrlType.External;
                    _urlService.SaveUrl(_url);
                }

                // For a newly created Url, this relies on SaveUrl having filled in the Id.
                return _url.Id;
            }
            catch (DataException _dataException)
            {
                Log.Error(_dataException);
                throw new VerticalPlatformException();
            }
        }

        /// <summary>
        /// Gets the search result based on input text.
        /// </summary>
        /// <param name="text">Search string</param>
        /// <param name="siteId">id of the site</param>
        /// <returns>Returns the search result</returns>
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetFilesAutoComplete(string text, int siteId)
        {
            // Starts with an empty collection so that blank input returns an empty array instead
            // of querying the file service.
            var _files = new FileCollection();

            ////If text is blank then it will not return all site file
            if (!string.IsNullOrEmpty(text.Trim()))
            {
                var _fileService = ServiceFactory.CreateService<FileService>();
                // The service is asked for at most 50 matches, and disabled files are removed
                // afterwards, so fewer than 50 results can come back even when more enabled files
                // exist.
                _files = _fileService.GetFilteredFiles(siteId, text, 50);
            }

            // Returns only enabled files, named by FileName.
            var _fileSearchResults = from _file in _files
                                     where _file.Enabled == true
                                     select new IdNamePair { Id = _file.Id, Name = _file.FileName };

            return _fileSearchResults.ToArray();
        }

        /// <summary>
        /// Renders the text section.
        /// </summary>
        /// <param name="textResource">The text resource information.</param>
        /// <param name="siteId">Id of the site.</param>
        /// <param name="articleId">Id of the article.</param>
        /// <returns>Returns rendered output.</returns>
        [WebMethod(EnableSession = true)]
        public string GetArticleTextSectionPreview(TextResource textResource, int siteId, int articleId)
        {
            try
            {
                // Unlike GetArticlePreview, this reads the template as raw text without parsing it
                // as XML and adds no site stylesheet links. It renders only the single text
                // resource for the given article and site.
                var _previewHtml = File.ReadAllText(Server.MapPath("~/") + "/ModuleAdmin/Article/ArticlePreview.html").Replace("[Preview]", RenderingEngine.GetRenderedResource(articleId, textResource, siteId, false, true, null, string.Empty, string.Empty));
                return _previewHtml;
            }
            catch (IOException exception)
            {
                Log.Error(exception);
                throw new VerticalPlatformException();
            }
            catch (ArgumentException exception)
            {
                Log.Error(exception);
                throw new VerticalPlatformException();
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Error(exception);
                throw new VerticalPlatformException();
            }
            catch (NotSupportedException exception)
            {
                Log.Error(exception);
                throw new VerticalPlatformException();
            }
            catch (SecurityException exception)
            {
                Log.Error(exception);
                throw new VerticalPlatformException();
            }
        }

        /// <summary>
        /// Gets the name of the category by id.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <param name="siteId">The site id.</param>
        /// <returns>Return category name</returns>
        [WebMethod(EnableSession = true)]
        public string GetCategoryById(int categoryId, int siteId)
        {
            // Ids of zero or less skip the lookup and give an empty string.
            if (categoryId > 0)
            {
                var _categoryService = ServiceFactory.CreateService<CategoryService>();

                // get parent category name
                var _category = _categoryService.GetById(categoryId);

                // The category is returned only when it belongs to the requested site; a category
                // from another site is treated as not found and gives an empty string.
                if (_category != null && _category.SiteId == siteId)
                {
                    // Return category name
                    return JqueryAutoCompleteHelper.GetTextBoxDisplayString(_category.Name, _category.Id);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the product by id
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <returns>Return the product name</returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public string GetProductById(int productId)
        {
            // Unlike GetCategoryById, this does not check the product against a site.
            if (productId > 0)
            {
                var _productService = ServiceFactory.CreateService<ProductService>();

                // get product name
                var _product = _productService.GetProduct(productId);

                if (_product == null)
                {
                    return string.Empty;
                }

                // Return product name
                return JqueryAutoCompleteHelper.GetTextBoxDisplayString(_product.Name, _product.Id);
            }
            else
            {
                // Non-positive ids return an empty string without calling the product service.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get product by product id and category id
        /// </summary>
        /// <param name="categoryId">category id</param>
        /// <param name="productId">product id</param>
        /// <param name="siteId">Site id</param>
        /// <returns>Return product</returns>
        [WebMethod(EnableSession = true)]
        public string GetProduct(int categoryId, int productId, int siteId)
        {
            string _product = string.Empty;
            // Both ids must be positive. The product is looked up within the category, so a
            // product outside that category gives an empty string. siteId is not used.
            if (productId > 0)
            {
                if (categoryId > 0)
                {
                    ProductService _productService = ServiceFactory.CreateService<ProductService>();
                    Product _prod = _productService.GetProductByCategoryId(categoryId, productId);

                    if (_prod != null)
                        _product = JqueryAutoCompleteHelper.GetTextBoxDisplayString(_prod.Name, _prod.Id);
                }
            }
            return _product;
        }

        /// <summary>
        /// Gets the articles by site id page size page index.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="publishedOnly">Boolean value to Indicating is published</param>
        /// <returns>Returns IdNamePairInformation object</returns>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetArticlesBySiteIdPageSizePageIndex(int siteId, int pageIndex, int pageSize, bool isArticleTemplate, int articleTypeId, bool publishedOnly)
        {
            var _articleService = ServiceFactory.CreateService<ArticleService>();
            var _articles = new ArticleCollection();

            // The template flag takes priority: when it is set, articleTypeId and publishedOnly
            // are ignored.
            if (isArticleTemplate)
            {
                _articles = _articleService.GetArticles(siteId, null, isArticleTemplate, null, null, null, null, null, pageIndex, pageSize, null, null, null, null, false);
            }
            else if(articleTypeId > 0)
            {
                if (publishedOnly)
                {
                    // The published-only query passes true and publishedOnly in the two positions
                    // that the unfiltered query leaves null.
                    _articles = _articleService.GetArticles(siteId, articleTypeId, false, null, null, null, null, null, pageIndex, pageSize, true, publishedOnly, null, null, false);
                }
                else
                {
                    _articles = _articleService.GetArticles(siteId, articleTypeId, false, null, null, null, null, null, pageIndex, pageSize, null, null, null, null, false);
                }
            }
            else
            {
                if (publishedOnly)
                {
                    _articles = _articleService.GetArticles(siteId, null, false, null, null, null, null, null, pageIndex, pageSize, true, publishedOnly, null, null, false);
                }
                else
                {
                    _articles = _articleService.GetArticles(siteId, null, false, null, null, null, null, null, pageIndex, pageSize, null, null, null, null, false);
                }
            }
            
            IdNamePairInformation _idnamePairInformation = new IdNamePairInformation();

            // Each article is mapped to its id and Title for the paging picker.
            var _articleNames = from _article in _articles select new IdNamePair { Id = _article.Id, Name = _article.Title };
            _idnamePairInformation.IdNamePairList = _articleNames.ToList();
            // TotalCount is the full number of matches for the query, which the client needs to
            // work out the page count; the list holds only the requested page.
            _idnamePairInformation.TotalCount = _articles.TotalCount.Value;
            return _idnamePairInformation;
        }

        // Builds the absolute Article.css URL for the site's primary alias in the same format as
        // GetArticlePreview, or returns an empty string if the site has no primary alias.
        [WebMethod(EnableSession = true)]
        public string GetArticleCssLink(int siteId)
        {
            var _cssLink = string.Empty;
            var _siteService = ServiceFactory.CreateService<SiteService>();
            var _currentHttpAlias = _siteService.GetPrimaryHttpAlias(siteId);
            if (_currentHttpAlias != null)
            {
                _cssLink = "http://" + _currentHttpAlias.HttpAliasName + "/Media/" + siteId.ToString(CultureInfo.InvariantCulture) + "/Styles/Article.css";
            }

            return _cssLink;
        }

        // Returns the site's media path for image content, resolved by MediaService from the
        // loaded site entity.
        [WebMethod(EnableSession = true)]
        public string GetArticleImageLink(int siteId)
        {
            var filePath = string.Empty;
            var _mediaService = ServiceFactory.CreateService<MediaService>();
            var _siteService = ServiceFactory.CreateService<SiteService>();
            filePath = _mediaService.GetContentTypeMediaPath(_siteService.GetSite(siteId), ContentType.Image);

            return filePath;
        }
        // Finds the nofollow default for an article from its article type's ArticleEnableNoFollow
        // parameter, so every article of one type shares the same default.
        [WebMethod(EnableSession =true)]
        public bool GetDefaultIsEnableNoFollow(int articleId)
        {
            // The result stays false when the type defines no such parameter.
            bool _isEnableNoFollow = false;
            var _articleService = ServiceFactory.CreateService<ArticleService>();
            // The article must exist, because its TypeId is read on the next line.
            var _article = _articleService.GetArticle(articleId);
            ArticleTypeParameter _parameter = _articleService.GetArticleTypeParameter(_article.TypeId, ParameterType.ArticleEnableNoFollow);
            if (_parameter != null)
            {
                // Converts the stored value with the invariant culture, so text such as "True" or
                // "false" maps to the matching bool.
                _isEnableNoFollow = Convert.ToBoolean(_parameter.Value, CultureInfo.InvariantCulture);
            }

            return _isEnableNoFollow;
        }
    }
}
