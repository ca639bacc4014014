/*
 * Edits one ProductCompleteness of the admin site through ProductService. On the first request,
 * OnLoad fills the content-type list with three types, then preselects a stored record's type,
 * property and weights. LoadPropertyNames fills the property list for the selected type from
 * ProductService, from ArticleService or from the CompletenessFactor enum. OnSave loads the record
 * again or starts a new one, copies the choices and weights into it and saves it. A
 * ConstraintException becomes an "already exists" message.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Search
{
    /// <summary>
    /// Adds a product property to the site's product completeness or edits one (pcid): a specification type, an article type or
    /// a product property (CompletenessFactor), with the weights a product gains when it has it and loses when not.
    /// </summary>
    public class AddEditProductCompleteness : DialogBase
    {
        protected DropDownList ddlContentType;
        protected DropDownList ddlPropertyName;
        protected TextBox txtCompletenessWeight;
        protected TextBox txtIncompletenessWeight;

        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// A missing pcid gives 0, which the title treats as adding a new property.
        /// </summary>
        private int ProductCompletenessId
        {
            get { return Convert.ToInt32(Request.QueryString["pcid"], CultureInfo.InvariantCulture); }
        }

        public override string Title
        {
            get { return ProductCompletenessId == 0 ? "Add Product Completeness Property" : "Edit Product Completeness Property"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Event handlers aren't kept between requests, so this one is attached on every load,
            // before the postback's change event is raised. A change of type reloads the property
            // names.
            ddlContentType.SelectedIndexChanged += (sender, args) => LoadPropertyNames();
            if (!IsPostBack)
            {
                foreach (ContentType type in new[] { ContentType.SpecificationType, ContentType.ArticleType, ContentType.ProductProperty })
                {
                    ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(type), ((int)type).ToString(CultureInfo.InvariantCulture)));
                }
                ProductCompleteness completeness = _productService.GetProductCompletenessById(ProductCompletenessId);
                if (completeness != null)
                {
                    // The type must be selected before LoadPropertyNames runs, because that method
                    // builds the property list from ddlContentType.SelectedValue. Without a stored
                    // record, the first type, SpecificationType, stays selected.
                    ddlContentType.SelectedValue = ((int)completeness.ContentType).ToString(CultureInfo.InvariantCulture);
                }
                LoadPropertyNames();
                if (completeness != null)
                {
                    // This is selected only after the list is loaded, because the value must be an
                    // item of the list that LoadPropertyNames has just built.
                    ddlPropertyName.SelectedValue = completeness.ContentPropertyId.ToString(CultureInfo.InvariantCulture);
                    txtCompletenessWeight.Text = completeness.CompletenessScore.ToString(CultureInfo.InvariantCulture);
                    txtIncompletenessWeight.Text = completeness.IncompletenessScore.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private void LoadPropertyNames()
        {
            // The list is cleared first so that a change of type replaces the items instead of
            // adding to them.
            ddlPropertyName.Items.Clear();
            int siteId = AdminContext.Current.Site.Id;
            switch ((ContentType)int.Parse(ddlContentType.SelectedValue, CultureInfo.InvariantCulture))
            {
                case ContentType.SpecificationType:
                    foreach (SpecificationType type in _productService.GetSpecifications(siteId))
                    {
                        ddlPropertyName.Items.Add(new ListItem(type.SpecType, type.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                    break;
                case ContentType.ArticleType:
                    foreach (ArticleType type in _articleService.GetArticleTypes(siteId))
                    {
                        ddlPropertyName.Items.Add(new ListItem(type.ArticleTypeName, type.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                    break;
                // This branch is reached for ProductProperty, the only other type in the list.
                // Each CompletenessFactor value becomes an item whose value is its number.
                default:
                    foreach (CompletenessFactor factor in Enum.GetValues(typeof(CompletenessFactor)))
                    {
                        ddlPropertyName.Items.Add(new ListItem(EnumHelper.GetCompletenessFactorName(factor), ((int)factor).ToString(CultureInfo.InvariantCulture)));
                    }
                    break;
            }
        }

        public override void OnSave()
        {
            // A new record gets the current site and starts enabled. An existing record keeps its
            // own site and Enabled value.
            ProductCompleteness completeness = _productService.GetProductCompletenessById(ProductCompletenessId) ?? new ProductCompleteness { SiteId = AdminContext.Current.Site.Id, Enabled = true };
            completeness.ContentType = (ContentType)int.Parse(ddlContentType.SelectedValue, CultureInfo.InvariantCulture);
            // A property must be selected. With an empty property list, SelectedValue is empty and
            // int.Parse throws.
            completeness.ContentPropertyId = int.Parse(ddlPropertyName.SelectedValue, CultureInfo.InvariantCulture);
            completeness.ContentPropertyName = ddlPropertyName.SelectedItem.Text;
            int weight;
            // A weight that isn't an integer becomes 0: "15" gives 15, while "" or "1.5" gives 0.
            // The same weight variable serves both fields in turn.
            completeness.CompletenessScore = int.TryParse(txtCompletenessWeight.Text, out weight) ? weight : 0;
            completeness.IncompletenessScore = int.TryParse(txtIncompletenessWeight.Text, out weight) ? weight : 0;
            try
            {
                _productService.SaveProductCompleteness(completeness);
                OnDialogEvent(this, DialogEventResult.Saved, "Content Property '" + completeness.ContentPropertyName + "' saved successfully.", true);
            }
            catch (ConstraintException)
            {
                // A ConstraintException from SaveProductCompleteness is reported with Unsuccessful
                // as the property already existing. Unlike the success call, no final true is
                // passed here.
                OnDialogEvent(this, DialogEventResult.Unsuccessful, "Content Property '" + completeness.ContentPropertyName + "' already exists.");
            }
        }
    }
}
