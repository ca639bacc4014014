/*
 * A dialog page that adds or edits a site-level product completeness factor. A factor is a
 * specification type, an article type, or the images factor, together with a completeness weight
 * and an incompleteness weight. On the first load the type drop-down gets three options and the
 * name drop-down is filled for the selected type. With a positive pcfid, the stored factor selects
 * its type and item, fills the weights, and locks both drop-downs. Changing the type on postback
 * reloads the names and enables the incompleteness weight only for specifications. OnSave refuses
 * the save when the same site, type and item already belong to another factor.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using System.Globalization;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Add and Edit product completeness factor class.
    /// </summary>
    public class AddEditProductCompletenessFactor : DialogBase
    {
        #region private constants

        /// <summary>
        /// Id string.
        /// </summary>
        private const String IdFieldValue = "Id";

        /// <summary>
        /// Specification constants.
        /// </summary>
        private const String SpecificationFieldName = "SpecType";

        /// <summary>
        /// Article type fieldName.
        /// </summary>
        private const String ArticleTypeFieldName = "ArticleTypeName";
        #endregion

        #region Controls

        /// <summary>
        /// The values in factorContentType are integer ContentType codes stored as strings. The
        /// values in factorContentName are ids of items of that type, or the CompletenessFactor
        /// code for images.
        /// </summary>
        protected DropDownList factorContentType;
        protected DropDownList factorContentName;
        protected TextBox completenessWeight;
        protected RequiredFieldValidator completenessWeightRequiredFieldValidator;
        protected RangeValidator completenessWeightRangeValidator;
        protected TextBox incompletenessWeight;
        protected RangeValidator incompletenessWeightRangeValidator;

        #endregion

        #region Fields

        /// <summary>
        /// The product service covers specification types and factors, and the article service
        /// supplies article types.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        #endregion
         
        #region Properties

  
        /// <summary>
        /// Gets the product completeness factor id.
        /// </summary>
        private int ProductCompletenessFactorId
        {
            get
            {
                // A missing or empty pcfid gives 0, meaning a new factor. A non-numeric value
                // makes Convert.ToInt32 throw FormatException. For example, "?pcfid=8" gives 8.
                int productCompletenessFactorId = 0;
                if (!string.IsNullOrEmpty(this.Request.QueryString["pcfid"]))
                {
                    productCompletenessFactorId = Convert.ToInt32(this.Request.QueryString["pcfid"], CultureInfo.InvariantCulture);
                }
                return productCompletenessFactorId;
            }
        }
       
        #endregion

        #region Event Handler

        /// <summary>
        /// Handles the Load event of the Page object, which occurs after the server control is initialized.
        /// </summary>
        /// <param name="e">The EventArgs object that contains event data.</param>
        protected override void OnLoad(EventArgs e)
        {           
            // Filling the controls only on the first request keeps the user's choices across
            // postbacks. After that, the type drop-down's change handler keeps the name list in
            // step.
            if (!this.Page.IsPostBack)
            {
                factorContentType.SelectedIndex = 0;
                // LoadContentTypes must run before LoadContentNamesList, which reads the type's
                // SelectedValue. A freshly filled DropDownList selects its first item,
                // Specification, so the names start as specification types.
                LoadContentTypes();
                LoadContentNamesList();
                if (ProductCompletenessFactorId > 0)
                {
                    SetProductCompletenessFactorDetail();
                }
                else
                {
                    ResetProductCompletenessFactorDetail();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the content types.
        /// </summary>
        private void LoadContentTypes()
        {
            // Clearing makes repeated calls safe to stack. The options are added in the order
            // Specification, Article, CompletenessFactor, each valued by its numeric enum code.
            factorContentType.Items.Clear();

            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Specification), ((int)ContentType.Specification).ToString(CultureInfo.InvariantCulture)));
            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Article), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.CompletenessFactor), ((int)ContentType.CompletenessFactor).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Load content item list.
        /// </summary>
        private void LoadContentNamesList()
        {
            factorContentName.Items.Clear();
            // The selected string is parsed back into the enum. A value outside the three cases
            // leaves the name list empty.
            ContentType selectedContentType = (ContentType)Convert.ToInt32(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
           
            switch (selectedContentType)
            {
                case ContentType.Specification:
                    PopulateSpecificationTypes();
                    break;
                case ContentType.Article:
                    PopulateArticleTypes();
                    break;
                case ContentType.CompletenessFactor:
                    // Images is the only option offered for the completeness-factor type. Its
                    // value is the numeric CompletenessFactor code.
                    this.factorContentName.Items.Add(new ListItem(EnumHelper.GetCompletenessFactorName(CompletenessFactor.Images), ((int)CompletenessFactor.Images).ToString(CultureInfo.CurrentCulture)));
                    break;
            }
        }

        /// <summary>
        /// Populates specification types.
        /// </summary>
        private void PopulateSpecificationTypes()
        {
            // Specifications and article types are both filtered to the current site and both use
            // Id as the value. That value is what OnSave stores as FactorContentId.
            SpecificationTypeCollection specTypes = this._productService.GetSpecifications(AdminContext.Current.Site.Id);
            this.factorContentName.DataSource = specTypes;
            this.factorContentName.DataTextField = SpecificationFieldName;
            this.factorContentName.DataValueField = IdFieldValue;
            this.factorContentName.DataBind();
        }

        /// <summary>
        /// Populates article types.
        /// </summary>
        private void PopulateArticleTypes()
        {
            ArticleTypeCollection articleTypes = this._articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            this.factorContentName.DataSource = articleTypes;
            this.factorContentName.DataTextField = ArticleTypeFieldName;
            this.factorContentName.DataValueField = IdFieldValue;
            this.factorContentName.DataBind();
        }
        
        /// <summary>
        /// Sets product completeness factor details.
        /// </summary>
        private void SetProductCompletenessFactorDetail()
        {
            // If no factor has this id, the controls keep their freshly loaded state.
            ProductCompletenessFactor completenessFactor = this._productService.GetProductCompletenessFactor(ProductCompletenessFactorId);
            if (completenessFactor != null)
            {
                // The type is selected first and the name list is reloaded for that type before
                // the stored item is selected by value. Selecting the item before the reload would
                // search the wrong type's items.
                factorContentType.SelectedValue = ((int)completenessFactor.FactorContentType).ToString(CultureInfo.CurrentCulture);
                LoadContentNamesList();
                factorContentName.SelectedValue = completenessFactor.FactorContentId.ToString(CultureInfo.CurrentCulture);
                completenessWeight.Text = completenessFactor.CompletenessScore.ToString(CultureInfo.CurrentCulture);
                incompletenessWeight.Text = completenessFactor.IncompletenessScore.ToString(CultureInfo.CurrentCulture);
                // Only specification factors can edit the incompleteness weight. Locking both
                // drop-downs means an existing factor can change its weights but not its type or
                // item.
                if (completenessFactor.FactorContentType != ContentType.Specification)
                {
                    incompletenessWeight.Enabled = false;
                }

                factorContentName.Enabled = false;
                factorContentType.Enabled = false;
            }
        }

        /// <summary>
        /// Reset product completeness factor details.
        /// </summary>
        private void ResetProductCompletenessFactorDetail()
        {
            LoadContentTypes();
            LoadContentNamesList();
            completenessWeight.Text = string.Empty;
            incompletenessWeight.Text = string.Empty;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Handles save event.
        /// </summary>
        public override void OnSave()
        {
            // The selected type and item are parsed strictly. The weights use TryParse, so blank
            // or non-numeric text saves as 0; for example, "abc" becomes 0.
            ContentType factorContentTypeVal = (ContentType)int.Parse(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
            int contentId = int.Parse(factorContentName.SelectedValue, CultureInfo.InvariantCulture);
            string contentName = factorContentName.SelectedItem.Text;
            int completenessWeightVal = 0;
            int inCompletenessWeightVal = 0;
            int temp;
            if (int.TryParse(completenessWeight.Text, out temp))
            {
                completenessWeightVal = temp;
            }
            int tempVal;
            if (int.TryParse(incompletenessWeight.Text, out tempVal))
            {
                inCompletenessWeightVal = tempVal;
            }
            
            // Gets the duplicate product completeness factor.
            ProductCompletenessFactor pcfResult = this._productService.GetProductCompletenessFactor(ContentType.Site, AdminContext.Current.Site.Id, factorContentTypeVal, contentId);
            ProductCompletenessFactor productCompletenessFactor = new ProductCompletenessFactor();
            bool isRecordAddValid = true;
            // A new factor is blocked by any match. An edit is allowed only when the match is the
            // record being edited. For example, editing id 8 with a match of id 8 saves, but a
            // match of id 3 is rejected.
            if (ProductCompletenessFactorId == 0)
            {
                if (pcfResult != null)
                {
                    isRecordAddValid = false;
                }
            }
            else
            {
                productCompletenessFactor = this._productService.GetProductCompletenessFactor(ProductCompletenessFactorId);
                if (productCompletenessFactor.Id != pcfResult.Id)
                
                {
                    isRecordAddValid = false;
                }
            }
           
            if (isRecordAddValid)
            {
                // Every field is written from the controls, including the item's display text as
                // FactorContentName. Enabled is set to true on both add and edit.
                productCompletenessFactor.ContentType = ContentType.Site;
                productCompletenessFactor.ContentId = AdminContext.Current.Site.Id;
                productCompletenessFactor.FactorContentType = factorContentTypeVal;
                productCompletenessFactor.FactorContentId = contentId;
                productCompletenessFactor.FactorContentName = contentName;
                productCompletenessFactor.CompletenessScore = completenessWeightVal;
                productCompletenessFactor.IncompletenessScore = inCompletenessWeightVal;
                productCompletenessFactor.Enabled = true;
                this._productService.SaveProductCompletenessFactor(productCompletenessFactor);
                base.OnDialogEvent(this, DialogEventResult.Success, "Product completeness factor added successfully.", true);
            }
            else
            {
                base.OnDialogEvent(this, DialogEventResult.Error, "Product completeness factor with these properties already added.");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets dialog title.
        /// </summary>
        public override string Title
        {
            get { return "Add/Edit Product Completeness Factor"; }
        }

        /// <summary>
        /// Refresh parent on close.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        #endregion
        #region Event Handler

        /// <summary>
        /// Handles the SelectedIndexChanged event of the FactorContentType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void factorContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The incompleteness weight is enabled exactly when the chosen type is Specification.
            // The name list is then rebuilt so its items match the new type.
            ContentType factorContentTypeVal = (ContentType)int.Parse(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
            if (factorContentTypeVal != ContentType.Specification)
            {
                incompletenessWeight.Enabled = false;
            }
            else
            {
                incompletenessWeight.Enabled = true;
            }
            LoadContentNamesList();
        }

        #endregion
    }
}
