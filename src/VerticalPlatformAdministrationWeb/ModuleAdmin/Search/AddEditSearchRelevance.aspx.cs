/*
 * Runs an admin pop-up that creates or edits one search relevancy weight for a content property on
 * the current site. On the first request it fills the content-type list. It then reads the "type"
 * and "cpid" query values, builds the property list for the chosen type, and in edit mode loads
 * the stored record and locks both lists. Changing the content type on a postback rebuilds the
 * property list. OnSave turns the control values into a ContentRelevancy, saves it through
 * SearchService and reports the outcome through the dialog event. The record id kept in view state
 * decides between add (0) and edit.
 */
#region Using Directives
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
#endregion
namespace EvlaRix.ModuleAdmin.Search
{
    /// <summary>
    /// This dialog box is used for Add New Content Property and Edit Content Property.
    /// </summary>
    public class AddEditSearchRelevance : DialogBase
    {
        /// <summary>
        /// Field names for data binding: specification types show their SpecType and search groups
        /// their Name, and both use Id as the item value that OnSave parses back into an integer.
        /// </summary>
        private const string SpecificationFieldName = "SpecType";
        private const string SearchGroupFieldName = "Name";
        private const string SpecificationFieldValue = "Id";
        private const string SearchGroupFieldValue = "Id";
        /// <summary>
        /// Friendly labels that BuildContentLabel uses in place of a few raw property keys.
        /// </summary>
        private const string ArticleTitleText = "Article Title";
        private const string ArticleSectionText = "Section Text";
        private const string ArticleSectionTitle = "Section Title";
        private const string ProductCatalogNumberText = "Catalog Number";
        /// <summary>
        /// Created once per page instance and shared by loading in ProcessQueryString and saving in
        /// OnSave.
        /// </summary>
        private SearchService _searchService = ServiceFactory.CreateService<SearchService>();
        private const string ContentPropertyFieldId = "ContentPropertyId";
        /// <summary>
        /// Selected content type number. It is a plain field, so it starts at 0 on every request
        /// and is set only by ProcessQueryString on first load or by the content-type change
        /// handler on postback.
        /// </summary>
        private int _contentTypeId =0;

        #region Private Control Fields Nodeclaration
        protected System.Web.UI.WebControls.DropDownList ddlContentType;
        protected System.Web.UI.WebControls.DropDownList ddlPropertyName;
        protected System.Web.UI.WebControls.TextBox txtRelevanceWeight;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfRangeEnd;
        protected System.Web.UI.WebControls.RegularExpressionValidator revRangeEnd;

        /// <summary>
        /// Id of the record being edited, kept in view state so it survives the save postback; 0
        /// (no stored value) means a new record is added.
        /// </summary>
        private int ContentPropertyId
        {
            get
            {
                if (ViewState[ContentPropertyFieldId] != null
                    && !string.IsNullOrEmpty(ViewState[ContentPropertyFieldId].ToString()))
                {
                    return Convert.ToInt32(ViewState[ContentPropertyFieldId].ToString(), CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState[ContentPropertyFieldId] = value;
            }
        }
        #endregion

        #region Public Methods
        public override string Title
        {
            get
            {
                return "Add/Edit Relevancy Weight";
            }
        }

        /// <summary>
        /// Builds the content label.
        /// </summary>
        /// <param name="contentProperty">The content property.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <returns></returns>
        private static string BuildContentLabel(string contentProperty, ContentType contentType)
        {
            string sTemp = string.Empty;

            // Article and Product keys have fixed labels, and every other key falls through
            // unchanged to the formatting below; for example "vendor_keywords" becomes "vendor
            // keywords" and then "Vendor Keywords", while Article "name" becomes "Article Title".
            if (contentType == ContentType.Article)
            {
                switch (contentProperty)
                {
                    case "section_title":
                        sTemp = ArticleSectionTitle;
                        break;
                    case "section_text":
                        sTemp = ArticleSectionText;
                        break;
                    case "name":
                        sTemp = ArticleTitleText;
                        break;
                    default:
                        sTemp = contentProperty;
                        break;
                }
            }
            else if (contentType == ContentType.Product)
            {
                switch (contentProperty)
                {
                    case "catalog":
                        sTemp = ProductCatalogNumberText;
                        break;
                    default:
                        sTemp = contentProperty;
                        break;
                }
            }
            else
            {
                sTemp = contentProperty;
            }

            string lowerCase = sTemp.Replace("_", " ");
            // Title-casing uses the current UI culture, so casing of the label can vary with the
            // server culture.
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(lowerCase);
        }
        #endregion
        #region Control Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists and query-driven selections are set only on the first request; on postbacks
            // the controls keep their state and only the change handler rebuilds the property
            // list.
            if (!IsPostBack)
            {
                LoadContentType();
                ProcessQueryString();
            }
        }

        /// <summary>
        /// Function to save content relevancy.
        /// </summary>
        public override void OnSave()
        {
            ContentRelevancy contentRelevancy = new ContentRelevancy();

            // A non-zero id makes the service treat this as an update of the loaded record;
            // otherwise a new record is saved.
            if (ContentPropertyId != 0)
            {
                // Set the content Property Id
                contentRelevancy.Id = ContentPropertyId;
            }

            // Set the Content type
            contentRelevancy.ContentType = (ContentType)(int.Parse(ddlContentType.SelectedValue, CultureInfo.InvariantCulture));
            contentRelevancy.ContentPropertyName = ddlPropertyName.SelectedValue;
            // For these two types the property list holds database ids, so the id is stored
            // numerically and the visible text becomes the property name; for the others the value
            // is a raw key such as "vendor_name", which is stored as the name.
            if (contentRelevancy.ContentType == ContentType.Specification
                || contentRelevancy.ContentType == ContentType.SearchGroup
                )
            {
                contentRelevancy.ContentPropertyId = int.Parse(ddlPropertyName.SelectedValue, CultureInfo.InvariantCulture);
                contentRelevancy.ContentPropertyName = ddlPropertyName.SelectedItem.Text;
            }
            // Only ConstraintException is caught below, so a non-numeric weight here or any other
            // save error leaves OnSave without raising the dialog event.
            contentRelevancy.RelevancyScore = int.Parse(txtRelevanceWeight.Text, CultureInfo.InvariantCulture);
            contentRelevancy.Enabled = true;
            contentRelevancy.SiteId = AdminContext.Current.Site.Id;
            string resultMessage = string.Empty;
            DialogEventResult result;
            try
            {
                // save data
                _searchService.SaveContentRelevancy(contentRelevancy);
                // The message uses the stored name, so for keyed properties it shows the raw key,
                // for example "Content Property 'vendor_name' saved Successfully."
                resultMessage = "Content Property '" + contentRelevancy.ContentPropertyName + "' saved Successfully.";
                result = DialogEventResult.Saved;
            }
            catch (VerticalPlatform.Core.Data.ConstraintException)
            {
                // A constraint failure from the service is reported as a duplicate property rather
                // than rethrown, and the dialog still receives an Unsuccessful result.
                resultMessage = "Content Property '" + contentRelevancy.ContentPropertyName + "' already exists.";
                result = DialogEventResult.Unsuccessful;
            }

            // Close the pop-up
            base.OnDialogEvent(this, result, resultMessage, true);
        }
        #endregion
        /// <summary>
        /// Function to process Query String.
        /// </summary>
        private void ProcessQueryString()
        {
            if (!string.IsNullOrEmpty(Request.QueryString["type"]))
            {
                // The parsed value must match one of the items added by LoadContentType for the
                // selection to be applied; an unparsable value leaves _contentTypeId at 0.
                if (int.TryParse(Request.QueryString["type"], out _contentTypeId))
                {
                    ddlContentType.SelectedValue =_contentTypeId.ToString(CultureInfo.InvariantCulture);
                }
            }
            // The property list is built from the "type" query value before any stored record is
            // read, so an edited record's property must be among those items for its selection
            // below to apply.
            LoadContentProperty();
            if (!string.IsNullOrEmpty(Request.QueryString["cpid"]))
            {
                int contentPropertyID;
                if (int.TryParse(Request.QueryString["cpid"], out contentPropertyID))
                {
                    ContentPropertyId = contentPropertyID;
                    // A missing record leaves the dialog in add mode with an empty weight, but
                    // ContentPropertyId stays set, so a save would still send this id.
                    ContentRelevancy contentproperty = _searchService.GetContentRelevancyById(ContentPropertyId);
                    if (contentproperty != null)
                    {
                        ddlContentType.SelectedValue = ((int)contentproperty.ContentType).ToString(CultureInfo.InvariantCulture);
                        if (contentproperty.ContentType == ContentType.Specification
                            || contentproperty.ContentType == ContentType.SearchGroup
                            )
                        {
                            // Specification and search-group lists use ids as item values, so the
                            // stored numeric id is selected rather than the name.
                            ddlPropertyName.SelectedValue = contentproperty.ContentPropertyId.Value.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            ddlPropertyName.SelectedValue = contentproperty.ContentPropertyName;
                            
                        }
                        txtRelevanceWeight.Text = contentproperty.RelevancyScore.ToString(CultureInfo.InvariantCulture);

                        // Locking both lists means an edit changes only the weight, keeping the
                        // record's type and property as loaded.
                        ddlPropertyName.Enabled = false;
                        ddlContentType.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Function to Load content property.
        /// </summary>
        private void LoadContentProperty()
        {
            // Cleared first so that switching types never mixes items from the previous type into
            // the list.
            ddlPropertyName.Items.Clear();
            // Any type number other than Product, Resource, Specification or SearchGroup falls to
            // the article list, including the initial 0 when no type was given.
            switch ((ContentType)_contentTypeId)
            {
                case ContentType.Product:
                    // Each item shows a label from BuildContentLabel and keeps the raw key as its
                    // value; OnSave stores that key as the property name.
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("name", ContentType.Product), "name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("catalog", ContentType.Product), "catalog"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("vendor_name", ContentType.Product), "vendor_name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("vendor_keywords", ContentType.Product), "vendor_keywords"));

                    break;
                case ContentType.Resource:

                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("short_name", ContentType.Resource), "short_name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("vendor_name", ContentType.Resource), "vendor_name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("vendor_keywords", ContentType.Resource), "vendor_keywords"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("name", ContentType.Resource), "name"));

                    break;
                case ContentType.Specification:
                    PopulateSpecification();
                    break;
                case ContentType.SearchGroup:
                    PopulateSearchGroup();
                    break;
                default:

                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("custom_properties", ContentType.Article), "custom_properties"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("section_text", ContentType.Article), "section_text"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("short_title", ContentType.Article), "short_title"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("synopsis", ContentType.Article), "synopsis"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("article_type_name", ContentType.Article), "article_type_name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("name", ContentType.Article), "name"));
                    ddlPropertyName.Items.Add(new System.Web.UI.WebControls.ListItem(BuildContentLabel("section_title", ContentType.Article), "section_title"));
                    break;
            }
        }

        private void PopulateSpecification()
        {
            // Spec types for the current site are sorted by their SpecType text before binding, so
            // the list order is alphabetical by label.
            ProductService _productService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<ProductService>();

            SpecificationTypeCollection specTypes = new SpecificationTypeCollection();
            specTypes.AddRange(_productService.GetSpecifications(AdminContext.Current.Site.Id)
                .OrderBy(x => x.SpecType).ToList());


            ddlPropertyName.DataSource = specTypes;
            ddlPropertyName.DataTextField = SpecificationFieldName;
            ddlPropertyName.DataValueField = SpecificationFieldValue;
            ddlPropertyName.DataBind();
        }
        private void PopulateSearchGroup()
        {
            // Search groups for the current site are sorted by Name and bound with their Id as the
            // value, which OnSave parses as the property id.
            SearchCategoryService _searchCategoryService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<SearchCategoryService>();

            SearchGroupCollection sgroups = new SearchGroupCollection();
            sgroups.AddRange(_searchCategoryService.GetSearchGroupsBySiteId(AdminContext.Current.Site.Id)
                .OrderBy(x => x.Name).ToList());


            ddlPropertyName.DataSource = sgroups;
            ddlPropertyName.DataTextField = SearchGroupFieldName;
            ddlPropertyName.DataValueField = SearchGroupFieldValue;
            ddlPropertyName.DataBind();
        }

        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Recomputes the type on postback, because _contentTypeId does not persist between
            // requests; if the value does not parse, the property list is left unchanged.
            if (int.TryParse(ddlContentType.SelectedValue, out _contentTypeId))
            {
                LoadContentProperty();
            }

        }

        private void LoadContentType()
        {

            // Item values are the enum's integer values as invariant strings, which OnSave parses
            // back with int.Parse and casts to ContentType.
            ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetContentTypeName(ContentType.Article), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetContentTypeName(ContentType.Resource), ((int)ContentType.Resource).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetContentTypeName(ContentType.Product), ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetContentTypeName(ContentType.Specification), ((int)ContentType.Specification).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetContentTypeName(ContentType.SearchGroup), ((int)ContentType.SearchGroup).ToString(CultureInfo.InvariantCulture)));
            if (_contentTypeId > 0)
            {
                ddlContentType.SelectedValue = _contentTypeId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether parent should be refreshed when the page is closed.
        /// Should be overriden to true if parent needs to be refreshed.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                // Returning true asks the base dialog to refresh the opener after this pop-up
                // closes, so a saved weight shows in the parent list.
                return true;
            }
        }
    }
}
