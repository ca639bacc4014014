/*
 * Adds or edits one product completeness factor of the category held in CategoryInfoModel. A
 * factor is keyed by a content type (specification, article or instruction) and a content item of
 * that type. On the first request the page fills the type list, then fills the name list from the
 * selected type, and for a non-negative query-string index copies that stored factor into the
 * controls and locks its type and name. Changing the type refills the name list and enables the
 * incompleteness weight only for specifications. On save, the entered values go into the in-memory
 * collection, either into the indexed factor or into a newly appended one, and a dialog event
 * reports the outcome.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using System.Linq;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// Add Edit Product Completeness Factor Page.
    /// </summary>
    public class AddEditProductCompletenessFactor : DialogBase
    {
        /// <summary>
        /// Each page instance creates its own services: _productService supplies specification
        /// types and _articleService supplies article types for the current site.
        /// </summary>
        ProductService _productService = ServiceFactory.CreateService<ProductService>();
        ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// These are the property names bound to the name dropdown: Id becomes the item value, and
        /// SpecType or ArticleTypeName becomes the item text, depending on which collection is
        /// bound.
        /// </summary>
        const string IdFieldValue = "Id";
        const string SpecificationFieldName = "SpecType";
        const string ArticleTypeFieldName = "ArticleTypeName";
        protected DropDownList factorContentType;
        protected DropDownList factorContentName;
        protected TextBox completenessWeight;
        protected RequiredFieldValidator completenessWeightRequiredFieldValidator;
        protected RangeValidator completenessWeightRangeValidator;
        protected TextBox incompletenessWeight;
        protected RangeValidator incompletenessWeightRangeValidator;

        #region "--> Properties"

        /// <summary>
        /// Gets the value passed in query string for o index of product completeness factor in listing.
        /// </summary>
        /// <value>The group collection index.</value>
        public int GroupCollectionIndex
        {
            get
            {
                // A missing or non-numeric colIndx yields 0, which selects the first factor for
                // editing. Only an explicit negative number, for example colIndx=-1, leads to the
                // add path.
                int groupCollectionIndex = 0;
                int colIndex;
                if (int.TryParse(Request.QueryString["colIndx"], out colIndex))
                {
                    groupCollectionIndex = colIndex;
                }

                return groupCollectionIndex;
            }
        }

        #endregion

        #region "--> Methods"

        /// <summary>
        /// Raises the System.Web.UI.Control.Load event.
        /// </summary>
        /// <param name="e">The System.EventArgs object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Lists are filled only on the first request; on postbacks, view state restores them
            // along with the user's selections.
            if (!Page.IsPostBack)
            {
                factorContentType.SelectedIndex = 0;
                // The type list must be filled first because LoadContentNamesList reads
                // factorContentType.SelectedValue. With no explicit selection the dropdown reports
                // its first item, Specification, so the name list starts with specification types.
                LoadContentTypes();                
                LoadContentNamesList();
                // A non-negative index means edit mode, so the stored factor overwrites the
                // defaults just loaded.
                if (GroupCollectionIndex >= 0)
                {
                    SetProductCompletenessFactorDetail();
                }
            }
        }

        /// <summary>
        /// Saves this instance. Called only if user clicks on save button
        /// </summary>
        public override void OnSave()
        {
            // Both dropdown values are integer strings produced by LoadContentTypes or by binding
            // on Id, so invariant parsing matches how they were written.
            ContentType factorType = (ContentType)int.Parse(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
            int factorId = int.Parse(factorContentName.SelectedValue, CultureInfo.InvariantCulture);
            string factorName = factorContentName.SelectedItem.Text;
            int completeness = 0;
            int incompleteness = 0;
            int completenessValue;
            // Text that does not parse as an integer leaves the weight at 0.
            if (int.TryParse(completenessWeight.Text,out completenessValue))
            {
                completeness = completenessValue;
            }
            int incompletenessValue;
            if (int.TryParse(incompletenessWeight.Text,out incompletenessValue))
            {
                incompleteness = incompletenessValue;
            }
            // Finds any factor that already holds this type and content id. Duplicates are
            // identified by that pair, not by display name.
            ProductCompletenessFactor factorFound = CategoryInfoModel.CompletenessFactors.FirstOrDefault(x => x.FactorContentType == factorType && x.FactorContentId == factorId);
            ProductCompletenessFactor completenessFactor = null;
            // either to save or not
            bool permissionToSave = true;
            // In the edit path the factor at the query-string index is updated in place. Saving is
            // allowed only when the factor matching the pair has the same Id as the edited one.
            // Type and name are disabled while editing, so the pair normally matches the edited
            // factor itself.
            if (GroupCollectionIndex >= 0)
            {
                completenessFactor = CategoryInfoModel.CompletenessFactors[GroupCollectionIndex];

                // new type selected that exists already
                if (completenessFactor.Id != factorFound.Id)
                {
                    permissionToSave = false;
                }
            }
            else
            {
                // In the add path, an existing factor with the same pair blocks the add. Otherwise
                // a new factor is appended before its fields are set, so the collection entry and
                // the object filled below are the same instance.
                if (factorFound != null)
                {
                    permissionToSave = false;
                }
                else
                {
                    completenessFactor = new ProductCompletenessFactor();
                    CategoryInfoModel.CompletenessFactors.Add(completenessFactor);
                }
            }

            if (permissionToSave)
            {
                // The factor is tied to the category being edited, and Enabled is set to true on
                // every save, including edits.
                completenessFactor.ContentType = ContentType.Category;
                completenessFactor.ContentId = CategoryInfoModel.Category.Id;
                completenessFactor.FactorContentType = factorType;
                completenessFactor.FactorContentId = factorId;
                completenessFactor.FactorContentName = factorName;
                completenessFactor.CompletenessScore = completeness;
                completenessFactor.IncompletenessScore = incompleteness;
                completenessFactor.Enabled = true;
                // Only the in-memory CategoryInfoModel is changed here; the Save result reports
                // success to the dialog base.
                base.OnDialogEvent(this, DialogEventResult.Save, "Product completeness factor added successfully.", true);
            }
            else
            {
                // A duplicate is reported as a Cancel result, and the collection is left as it
                // was.
                base.OnDialogEvent(this, DialogEventResult.Cancel, "Product completeness factor with these properties already added.");
            }
            
        }

        /// <summary>
        /// To load  content types
        /// </summary>
        private void LoadContentTypes()
        {
            factorContentType.Items.Clear();
            // Each item's value is the enum's integer as an invariant string. Specification is
            // added first, so it becomes the default selection.
            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Specification), ((int)ContentType.Specification).ToString(CultureInfo.InvariantCulture)));
            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Article), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
            factorContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Instruction), ((int)ContentType.Instruction).ToString(CultureInfo.InvariantCulture)));            
        }

        /// <summary>
        /// Loads the specification,articles or instuctionset
        /// </summary>
        private void LoadContentNamesList()
        {
            factorContentName.Items.Clear();
            // The list is cleared first so that switching types never mixes names from two types.
            ContentType contentType = (ContentType)Convert.ToInt32(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
            switch (contentType)
            {
                case ContentType.Specification:
                    PopulateSpecificationTypes();
                    break;
                case ContentType.Article:
                    PopulateArticleTypes();
                    break;
                case ContentType.Instruction:
                    // Instruction has no per-site list: a single entry is offered, whose value is
                    // the integer of CompletenessFactor.InstructionSet.
                    factorContentName.Items.Add(new ListItem(EnumHelper.GetCompletenessFactorName(CompletenessFactor.InstructionSet), ((int)CompletenessFactor.InstructionSet).ToString(CultureInfo.CurrentCulture)));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Populates the specification types for the current site.
        /// </summary>
        private void PopulateSpecificationTypes()
        {
            // Specification types are fetched for the current admin site, so the offered names
            // differ from site to site.
            SpecificationTypeCollection specTypeCollection = _productService.GetSpecifications(AdminContext.Current.Site.Id);
            factorContentName.DataSource = specTypeCollection;
            factorContentName.DataTextField = SpecificationFieldName;
            factorContentName.DataValueField = IdFieldValue;
            factorContentName.DataBind();
        }

        /// <summary>
        /// Populates the article types for the current site.
        /// </summary>
        private void PopulateArticleTypes()
        {
            // Article types are likewise scoped to the current admin site.
            ArticleTypeCollection articleTypeCollection = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            factorContentName.DataSource = articleTypeCollection;
            factorContentName.DataTextField = ArticleTypeFieldName;
            factorContentName.DataValueField = IdFieldValue;
            factorContentName.DataBind();
        }

        /// <summary>
        /// Sets the product completeness factor detail.
        /// </summary>
        private void SetProductCompletenessFactorDetail()
        {
            if (GroupCollectionIndex >= 0)
            {
                ProductCompletenessFactor factorDetail = CategoryInfoModel.CompletenessFactors[GroupCollectionIndex];
                // The stored type must be selected before LoadContentNamesList runs, so that the
                // name list matches it; only then can the stored content id be selected. Setting a
                // SelectedValue that is not among the bound items raises
                // ArgumentOutOfRangeException.
                factorContentType.SelectedValue = ((int)factorDetail.FactorContentType).ToString(CultureInfo.CurrentCulture);
                LoadContentNamesList();
                factorContentName.SelectedValue = factorDetail.FactorContentId.ToString(CultureInfo.CurrentCulture);
                completenessWeight.Text = factorDetail.CompletenessScore.ToString(CultureInfo.CurrentCulture);
                incompletenessWeight.Text = factorDetail.IncompletenessScore.ToString(CultureInfo.CurrentCulture);
                // The incompleteness weight stays editable only for specification factors, the
                // same rule factorContentType_SelectedIndexChanged applies.
                if (factorDetail.FactorContentType != ContentType.Specification)
                {
                    incompletenessWeight.Enabled = false;
                }
                // Type and name are locked in edit mode so the edited factor keeps its identifying
                // pair, which the duplicate check in OnSave relies on.
                factorContentName.Enabled = false;
                factorContentType.Enabled = false;
            }
        }

        #endregion

        #region "--> Dialog Override"

        /// <summary>
        /// Gets the title
        /// </summary>
        public override string Title
        {
            get
            {
                return "Add/Edit Product Completeness Factor";
            }
        }

        /// <summary>
        /// Decides whether to refresh parent window or not after popup window get closed. Child classes should override this and return true.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                // Returning true makes the parent window refresh after the dialog closes, so its
                // listing shows the changed factors.
                return true;
            }
        }

        #endregion
        /// <summary>
        /// Handles the SelectedIndexChanged event of the factorContentType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void factorContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on the postback after the type selection changes. For example, choosing Article
            // disables the incompleteness weight and refills the name list with the site's article
            // types.
            ContentType contentType = (ContentType)int.Parse(factorContentType.SelectedValue, CultureInfo.InvariantCulture);
            if (contentType != ContentType.Specification)
            {
                incompletenessWeight.Enabled = false;
            }
            else
            {
                incompletenessWeight.Enabled = true;
            }
            LoadContentNamesList();
        }
    }
}
