/*
 * Builds the admin page for editing an article's sections, or an article template's sections, by
 * filling hidden fields and list controls that the page's markup and scripts read. OnLoad does its
 * work in a fixed order. It sets the title from the "iat" query value. When "aid" parses as an
 * integer, it stores that id in _articleId and writes site data and a pipe-joined list of CSS
 * class names into hidden fields. Only on the first request does it call the Load methods, which
 * read _articleId or "aid" again to fetch the article and its type parameters. The list controls
 * then keep their items across postbacks through view state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;
using VerticalPlatform.Core.Web.UI.Extensions;
using EvlaRix.VpFileServiceReference;

namespace EvlaRix.ModuleAdmin.Articles
{
    /// <summary>
    /// Admin page for section editing, tied to the ManageArticles subsystem with View permission
    /// through the overrides below.
    /// </summary>
    public class ArticleSections : PageBase
    {
        /// <summary>
        /// Set only by the TryParse in OnLoad. It stays 0 when "aid" is missing or not an integer,
        /// and that value is what LoadRating and LoadArticleListDisplaySettings pass to GetArticle.
        /// </summary>
        private int _articleId;
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// Supplies the site's article CSS class names, which both OnLoad and LoadPresetClasses
        /// request.
        /// </summary>
        private readonly VpFileService _fileService = new VpFileService();

        protected Label lblHeader;
        protected ScriptManagerProxy smScript;
        protected HiddenField hdnArticleId;
        protected HiddenField hdnMediaUrl;
        protected HiddenField hdnArticleSpecificCssClasses;
        protected HiddenField hdnSiteId;
        protected HiddenField hdnApplicationName;
        protected HiddenField hdnCategoryList;
        protected HiddenField hdnArticleTypeList;
        protected HiddenField hdnIsTemplate;
        protected DropDownList ddlTags;
        protected DropDownList ddlLinkPluginCssClass;
        protected DropDownList ddlImagePluginCssClass;
        protected DropDownList ddlCssClass;
        protected CheckBoxList chklItemRestricted;
        protected CheckBoxList chklPluginTypes;
        protected DropDownList ddlProductListDisplayItems;
        protected ListBox lstDisplayItems;
        protected DropDownList ddlThumbSize;
        protected DropDownList ddlLinkResourceCssClass;
        protected DropDownList ddlLeadType;
        protected ListBox lstArticles;
        protected DropDownList ddlArticleListDisplayItems;
        protected ListBox lstArticleListDisplayItems;
        protected DropDownList ddlArticleThumbnailSize;
        protected ListBox lstProducts;
        protected DropDownList mediaGalleryType;
        protected CheckBoxList chklratingCustomProperties;

        protected override AdminSubsystem Subsystem { get { return AdminSubsystem.ManageArticles; } }

        protected override AdminOperation Operation { get { return AdminOperation.View; } }

        /// <summary>
        /// Runs on every request, including postbacks. The hidden-field step runs each time, but
        /// the list loading runs only on the first request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The base page load runs before any of this page's own work.
            base.OnLoad(e);

            // A missing "iat" takes the first branch and keeps the default header text.
            // Convert.ToBoolean accepts only "true" or "false" in any letter case and throws a
            // FormatException for any other non-empty text.
            if (string.IsNullOrEmpty(Request.QueryString["iat"]) || !Convert.ToBoolean(Request.QueryString["iat"], CultureInfo.InvariantCulture))
                Title = @"Add/ Edit Article Sections";
            else
            {
                // In the template case the header label changes too, while the default branch sets
                // only the page title.
                const string title = "Add/ Edit Article Template Sections";
                Title = title;
                lblHeader.Text = title;
            }

            // The site values are written only when "aid" parses, so for a bad id the hidden
            // fields keep their markup values.
            if (int.TryParse(Request.QueryString["aid"], out _articleId))
            {
                // Stores the raw query text rather than the parsed number, so "007" is stored as
                // "007" and not "7".
                hdnArticleId.Value = Request.QueryString["aid"];
                hdnMediaUrl.Value = AdminContext.Current.Site.MediaUrl;
                hdnSiteId.Value = AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture);
                hdnApplicationName.Value = Request.ApplicationPath;
                var cssClasses = _fileService.GetArticleCssClasses(AdminContext.Current.Site.Code);
                foreach (var cssClass in cssClasses)
                {
                    // Builds a pipe-separated string. For the classes ["a", "b"] the first pass
                    // sets "a" and the second appends to give "a|b". A value that is only
                    // whitespace counts as empty and is replaced.
                    if (string.IsNullOrEmpty(hdnArticleSpecificCssClasses.Value.Trim()))
                        hdnArticleSpecificCssClasses.Value = cssClass;
                    else
                        hdnArticleSpecificCssClasses.Value += "|" + cssClass;
                }
            }

            // These steps run only on the first request; later postbacks reuse the items already
            // held by the controls.
            if (!IsPostBack)
            {
                LoadPresetClasses();
                LoadLeadTypes();
                LoadThumnailImageSizes();
                LoadResourceTypesForSettings();
                LoadPluginTypesForTextResourceSettings();
                LoadProductDisplaySettingsDropdown();
                LoadArticleListDisplaySettings();
                LoadTags();
                LoadMultimediaGalleryTypes();
                LoadRating();
            }
        }

        /// <summary>
        /// Adds five resource types as plugin choices, but only when "aid" is present at all, even
        /// if it is not numeric.
        /// </summary>
        private void LoadPluginTypesForTextResourceSettings()
        {
            if (Request.QueryString["aid"] != null)
            {
                chklPluginTypes.Items.Add(CreateResourceTypeListItem(ResourceType.Image));
                chklPluginTypes.Items.Add(CreateResourceTypeListItem(ResourceType.Link));
                chklPluginTypes.Items.Add(CreateResourceTypeListItem(ResourceType.Media));
                chklPluginTypes.Items.Add(CreateResourceTypeListItem(ResourceType.Flash));
                chklPluginTypes.Items.Add(CreateResourceTypeListItem(ResourceType.Text));
            }
            // Every item, whether added here or declared in markup, gets an alt attribute equal to
            // its numeric resource type value.
            foreach (ListItem listItem in chklPluginTypes.Items)
            {
                listItem.Attributes.Add("alt", listItem.Value);
            }
        }

        /// <summary>
        /// Fills the restricted-item list with fifteen resource types when "aid" is present, then
        /// tags each item with an alt attribute equal to its value, as in the plugin list.
        /// </summary>
        private void LoadResourceTypesForSettings()
        {
            if (Request.QueryString["aid"] != null)
            {
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.ProductList));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.Image));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.Link));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.Media));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.EmailCapture));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.Flash));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.BulkEmail));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.GoogleMap));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.LinkedInShare));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.StatsApplet));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.Text));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.AutomatedCourse));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.ElectronicSignature));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.TwitterIcon));
                chklItemRestricted.Items.Add(CreateResourceTypeListItem(ResourceType.HTMLWidget));
            }

            foreach (ListItem listItem in chklItemRestricted.Items)
            {
                listItem.Attributes.Add("alt", listItem.Value);
            }
        }

        /// <summary>
        /// Only ddlCssClass is cleared, so the other three dropdowns add to any items they already
        /// hold. All four start with a "-1" placeholder.
        /// </summary>
        private void LoadPresetClasses()
        {
            ddlCssClass.Items.Clear();
            ddlCssClass.Items.Add(new ListItem("-Select Preset Classes-", "-1"));
            ddlImagePluginCssClass.Items.Add(new ListItem("-Select Preset Classes-", "-1"));
            ddlLinkPluginCssClass.Items.Add(new ListItem("-Select Preset Classes-", "-1"));
            ddlLinkResourceCssClass.Items.Add(new ListItem("-Select Preset Classes-", "-1"));

            string[] cssClasses = _fileService.GetArticleCssClasses(AdminContext.Current.Site.Code);
            var count = 0;

            // Values are 1-based positions in the returned array, the same in all four dropdowns.
            // For ["box", "wide"], "box" gets "1" and "wide" gets "2".
            foreach (var cssClass in cssClasses)
            {
                count++;
                ddlCssClass.Items.Add(new ListItem(cssClass, count.ToString(CultureInfo.InvariantCulture)));
                ddlImagePluginCssClass.Items.Add(new ListItem(cssClass, count.ToString(CultureInfo.InvariantCulture)));
                ddlLinkPluginCssClass.Items.Add(new ListItem(cssClass, count.ToString(CultureInfo.InvariantCulture)));
                ddlLinkResourceCssClass.Items.Add(new ListItem(cssClass, count.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Binds the site's actions of type CollectCustomerInformation, showing each action's Title
        /// with its Id as the value.
        /// </summary>
        private void LoadLeadTypes()
        {
            var leadService = ServiceFactory.CreateService<LeadService>();
            var actions = leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.CollectCustomerInformation);

            ddlLeadType.DataSource = actions;
            ddlLeadType.DataTextField = "Title";
            ddlLeadType.DataValueField = "Id";
            ddlLeadType.DataBind();
        }

        private void LoadThumnailImageSizes()
        {
            var mediaService = ServiceFactory.CreateService<MediaService>();
            var sizes = mediaService.GetImageSizesForContentType(ContentType.Articles);
            // The item text joins the size's display name, " - ", a line break with padding
            // spaces, and the friendly dimensions. The value is the size's integer value,
            // formatted without an explicit culture.
            sizes.ToList().ForEach(size =>
                ddlArticleThumbnailSize.Items.Add(new ListItem((size.DisplayName() + " - \r\n                  " + mediaService.GetImageDimensions(size).GetFriendlyImageDimensions()), ((int)size).ToString())));
        }

        /// <summary>
        /// Load number values section embedded in a article
        /// </summary>
        private void LoadRating()
        {
            var customPropertyId = 0;
            var ratingPropertyCollection = new CustomPropertyCollection();

            // The article is fetched using _articleId, which OnLoad must already have set.
            var article = _articleService.GetArticle(_articleId);
            var parameter = _articleService.GetArticleTypeParameter(
                article.TypeId, ParameterType.CustomPropertiesEnabled);
            // With no parameter, or an empty value, nothing is bound and the checkbox list keeps
            // only its markup items.
            if (parameter != null && !string.IsNullOrEmpty(parameter.Value))
            {
                var customProperties = CustomPropertySettingsHelper.GetCustomPropertyIdList(parameter.Value);
                foreach (var customProperty in customProperties)
                {
                    // Entries that are not integers are skipped quietly, and each valid id costs
                    // its own GetCustomProperty call.
                    if (int.TryParse(customProperty, out customPropertyId))
                    {
                        var currentCustomProperty = _articleService.GetCustomProperty(customPropertyId);
                        // An ordinal, case-sensitive comparison, so only properties whose data
                        // type is exactly "Rating" are kept.
                        if (currentCustomProperty.PropertyDataType == "Rating")
                        {
                            ratingPropertyCollection.Add(currentCustomProperty);
                        }
                    }
                }


                chklratingCustomProperties.DataSource = ratingPropertyCollection;
                chklratingCustomProperties.DataTextField = "PropertyName";
                // Name is used for both text and value, so two rating properties with the same
                // name cannot be told apart once posted.
                chklratingCustomProperties.DataValueField = "PropertyName";
                chklratingCustomProperties.DataBind();
            }
        }       


        /// <summary>
        /// Six product display settings are added in this fixed order, each built by
        /// CreateProductDisplayListItem.
        /// </summary>
        private void LoadProductDisplaySettingsDropdown()
        {
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.FreeTextField));
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.Part));
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.PartDescription));
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.PartImage));
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.UserDefinedProperty));
            ddlProductListDisplayItems.Items.Add(CreateProductDisplayListItem(ProductDisplaySetting.ProductRevision));
        }

        /// <summary>
        /// Populates TAG list in the page
        /// </summary>
        private void LoadTags()
        {
            ddlTags.Items.Add("[ArticleId]");
            ddlTags.Items.Add("[ArticleShortTitle]");
            ddlTags.Items.Add("[ArticleSynopsis]");
            ddlTags.Items.Add("[ArticleTitle]");
            ddlTags.Items.Add("[BoothNumber]");
            ddlTags.Items.Add("[DatePublished]");
            ddlTags.Items.Add("[ExhibitionVendor]");
            ddlTags.Items.Add("[ExhibitionVendorImage]");
            ddlTags.Items.Add("[PageName]");
            ddlTags.Items.Add("[PageTitle]");
            ddlTags.Items.Add("[AssociatedVendors]");
            ddlTags.Items.Add("[ArticleType]");
            ddlTags.Items.Add("[AuthorDetail]");
            ddlTags.Items.Add("[DisplayDateRange]");
            ddlTags.Items.Add("[AssociatedProducts]");
            ddlTags.Items.Add("[AssociatedProductIds]");

            //Addition of custom Properties to the TAG.
            if (!string.IsNullOrEmpty(Request.QueryString["aid"]))
            {
                // Unlike the TryParse in OnLoad, Convert.ToInt32 throws on a non-numeric "aid".
                int articleId = Convert.ToInt32(Request.QueryString["aid"], CultureInfo.InvariantCulture);

                var article = _articleService.GetArticle(articleId);
                var tagCustomPropertyParameter = _articleService
                            .GetArticleTypeParameter(article.TypeId, ParameterType.CustomPropertiesEnabled);
                // Only null is checked here. The parameter value goes to GetCustomPropertyIds, and
                // all the properties are fetched in one call.
                if (tagCustomPropertyParameter != null)
                {
                    var customPropertyIds = CustomPropertySettingsHelper
                        .GetCustomPropertyIds(tagCustomPropertyParameter.Value);
                    var customProperties = _articleService.GetCustomProperties(customPropertyIds);
                    foreach (var o in customProperties)
                    {
                        // Each custom property becomes a tag by wrapping its name in square
                        // brackets, for example "[Color]".
                        ddlTags.Items.Add("[" + o.PropertyName + "]");
                    }
                }
            }

            // ToList copies the items into a separate list before DataBind repopulates the
            // control. With no text or value field set, each bound item takes both from
            // ListItem.ToString, which returns its Text, so the values become the tag strings
            // sorted by text.
            ddlTags.DataSource = ddlTags.Items.Cast<ListItem>().OrderBy(o => o.Text).ToList();
            ddlTags.DataBind();
        }

        /// <summary>
        /// Load the display settings which are configurable for the article
        /// </summary>
        private void LoadArticleListDisplaySettings()
        {
            // Clears the dropdown, then adds one item per key of the helper's collection, with the
            // key as the value and that key's entry as the text.
            ddlArticleListDisplayItems.Items.Clear();
            // This also reads the article through _articleId, so OnLoad's parse must happen first.
            var article = _articleService.GetArticle(_articleId);
            List<int> articleTypeIds = new List<int>();
            articleTypeIds.Add(article.TypeId);
            var list = ArticleListSettingsHelper.GetArticleListDisplayItems();
            foreach (var key in list.AllKeys)
            {
                ddlArticleListDisplayItems.Items.Add(new ListItem(list[key], key));
            }
        }

        /// <summary>
        /// Pairs the resource type's display text with its integer value as an invariant-culture
        /// string, for example "5" for a member whose value is 5.
        /// </summary>
        private ListItem CreateResourceTypeListItem(ResourceType resourceType)
        {
            var item = new ListItem(resourceType.ResourceTypeEnumText(),
                                    Convert.ToInt32(resourceType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            return item;
        }

        /// <summary>
        /// Same pattern for product display settings: EnumHelper gives the text and the enum's
        /// integer gives the value.
        /// </summary>
        private ListItem CreateProductDisplayListItem(ProductDisplaySetting displaySetting)
        {
            var item = new ListItem(EnumHelper.GetProductDisplaySetting(displaySetting),
                                    Convert.ToInt32(displaySetting, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            return item;
        }

        /// <summary>
        /// load Multimedia Gallery Types
        /// </summary>
        private void LoadMultimediaGalleryTypes()
        {
            // Offers two gallery types, Flash and HTML5, each with EnumHelper's friendly name as
            // text and the enum's integer value as the item value.
            mediaGalleryType.Items.Add(new ListItem(EnumHelper.GetFriendlyArticleMultimediaGalleryTypeName(ArticleMultimediaGalleryType.Flash), ((int)ArticleMultimediaGalleryType.Flash).ToString(CultureInfo.InvariantCulture)));
            mediaGalleryType.Items.Add(new ListItem(EnumHelper.GetFriendlyArticleMultimediaGalleryTypeName(ArticleMultimediaGalleryType.HTML5), ((int)ArticleMultimediaGalleryType.HTML5).ToString(CultureInfo.InvariantCulture)));
        }

    }
}
