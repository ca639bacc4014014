/*
 * Shows the completeness factors of the current site in a grid and lets users add, edit and delete
 * them according to their rights. The grid is bound on every load, and each row is filled in
 * RowDataBound. There the content name is resolved from the factor's content type: a specification
 * type name through ProductService, an article type name through ArticleService, or otherwise a
 * CompletenessFactor enum name. The delete button in a row posts back a DeleteCompleteness command
 * carrying the factor id. RowCommand then deletes the factor, reports the result and rebinds the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Lists the product completeness factors and allows adding, editing and deleting them.
    /// </summary>
    public partial class ProductCompletenessFactorsList : PageBase
    {
        /// <summary>
        /// The same subsystem is passed to every IsAuthorized call below, so the add, edit and
        /// delete rights are checked against it.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.geo_taxonomy_def_mgmt; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.ShowSelect; }
        }

        #region Services

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        #endregion

        /// <summary>
        /// Handles the Load event of the page.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                // Runs only on the first request. Unlike the edit link, no pcfid parameter is
                // passed, so the popup opens without an existing factor id.
                if (AdminContext.IsAuthorized(Subsystem, AdminOperation.ShowAdd))
                {
                    addNewFactorButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductCompletenessFactor, null);
                }
                else
                {
                    addNewFactorButton.Enabled = false;
                    // The class is appended rather than replaced, so any existing classes stay;
                    // for example "btn" becomes "btn disabled".
                    addNewFactorButton.CssClass += " disabled";
                }
            }

            // Called on every request, postbacks included, so the grid is bound before any row
            // command runs. A delete then rebinds it again to show the new list.
            LoadProductCompletenessFactors();
        }

        private void LoadProductCompletenessFactors()
        {
            // Only factors stored under the Site content type for the current site id are listed.
            productCompletenessFactorsList.DataSource = _productService.GetProductCompletenessFactors(ContentType.Site, AdminContext.Current.Site.Id);
            productCompletenessFactorsList.DataBind();
        }

        /// <summary>
        /// Handles the RowDataBound event of the productCompletenessFactorsList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void productCompletenessFactorsList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is not a factor for header and footer rows, so the cast gives null and
            // those rows are skipped.
            ProductCompletenessFactor factor = e.Row.DataItem as ProductCompletenessFactor;

            if (factor != null)
            {
                Literal factorContentType = e.Row.FindControl("factorContentType") as Literal;

                if (factorContentType != null)
                {
                    factorContentType.Text = EnumHelper.GetContentTypeName(factor.FactorContentType);
                }

                Literal factorContentName = e.Row.FindControl("factorContentName") as Literal;

                if (factorContentName != null)
                {
                    // FactorContentId means different things by type: a specification type id, an
                    // article type id, or otherwise a CompletenessFactor enum value.
                    if (factor.FactorContentType == ContentType.Specification)
                    {
                        factorContentName.Text = GetSpecificationText(factor.FactorContentId);
                    }
                    else if (factor.FactorContentType == ContentType.Article)
                    {
                        factorContentName.Text = GetArticleTypeText(factor.FactorContentId);
                    }
                    else
                    {
                        // The id is cast straight to the enum, so its integer value selects the
                        // enum member whose name is shown.
                        factorContentName.Text = EnumHelper.GetCompletenessFactorName((CompletenessFactor) factor.FactorContentId);
                    }
                }

                Literal completenessWeight = e.Row.FindControl("completenessWeight") as Literal;

                if (completenessWeight != null)
                {
                    // Both scores are formatted with the current culture, so decimal separators
                    // follow the user's settings.
                    completenessWeight.Text = factor.CompletenessScore.ToString(CultureInfo.CurrentCulture);
                }

                Literal incompletenessWeight = e.Row.FindControl("incompletenessWeight") as Literal;

                if (incompletenessWeight != null)
                {
                    incompletenessWeight.Text = factor.IncompletenessScore.ToString(CultureInfo.CurrentCulture);
                }

                HyperLink editButton = e.Row.FindControl("editButton") as HyperLink;

                if (editButton != null)
                {
                    // Without edit rights, the link gets no URL and is shown as disabled.
                    if (AdminContext.IsAuthorized(Subsystem, AdminOperation.ShowEdit))
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("pcfid", factor.Id.ToString(CultureInfo.InvariantCulture));
                        editButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductCompletenessFactor, parameters);
                    }
                    else
                    {
                        editButton.Enabled = false;
                        editButton.CssClass += " disabled";
                    }
                }

                LinkButton deleteButton = e.Row.FindControl("deleteButton") as LinkButton;

                if (deleteButton != null)
                {
                    if (AdminContext.IsAuthorized(Subsystem, AdminOperation.ShowDelete))
                    {
                        // The browser confirm dialog returns false on cancel, which stops the
                        // postback, so the delete command is never raised.
                        string confirmDeleteResponse = "return confirm(\"Are you sure you want to remove product completeness factor?\");";
                        deleteButton.Attributes.Add("onclick", confirmDeleteResponse);
                        // The id is written with the invariant culture and parsed back with the
                        // same culture in RowCommand.
                        deleteButton.CommandArgument = factor.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        deleteButton.Enabled = false;
                        deleteButton.CssClass += " disabled";
                    }
                }
            }
        }

        protected void productCompletenessFactorsList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Any other command name is ignored, and no reload happens for it.
            if (e.CommandName == "DeleteCompleteness")
            {
                // Parse the product Completeness factor id.
                int productCompletenessFactorId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

                // Retrieves the product Completeness Factor.
                ProductCompletenessFactor factor = _productService.GetProductCompletenessFactor(productCompletenessFactorId);

                // Check if the product Completeness factor is not null.
                if (factor != null)
                {
                    // Only a DataException is turned into an error message; any other exception
                    // propagates. If the factor is not found, no message is shown and the grid is
                    // simply reloaded.
                    try
                    {
                        // Try to delete the product Completeness factor.
                        _productService.DeleteProductCompletenessFactor(productCompletenessFactorId);

                        NotifyHelper.SetMessage("Product completeness factor is deleted.", "ok");
                    }
                    catch (DataException)
                    {
                        NotifyHelper.SetMessage("Product completeness factor delete failed.", "error");
                    }
                }

                // Load latest list in control.
                LoadProductCompletenessFactors();
            }
        }

		/// <summary>
		/// Gets the Spec Type text.
		/// </summary>
		/// <param name="contentPropertyId">The contentPropertyId is SpecType Id.</param>
		/// <returns>Returns the SpecType name.</returns>
		private string GetSpecificationText(int contentPropertyId)
		{
			// An empty string is returned when the specification type is not found, so the cell is
			// left blank.
			string specTypeText = string.Empty;

			SpecificationType currentSpecType = _productService.GetSpecificationType(contentPropertyId);

			if (currentSpecType != null)
			{
				specTypeText = currentSpecType.SpecType;
			}

			return specTypeText;
        }

		/// <summary>
		/// Gets the Article Type text.
		/// </summary>
		/// <param name="contentPropertyId">The contentPropertyId is ArticleType Id.</param>
		/// <returns>Returns the ArticleType name.</returns>
		private string GetArticleTypeText(int contentPropertyId)
		{
			string specTypeText = string.Empty;

			// Same pattern as GetSpecificationText, but it reads the article type name from
			// ArticleService; a missing type gives an empty string.
			ArticleType currentSpecType = _articleService.GetArticleType(contentPropertyId);

			if (currentSpecType != null)
			{
				specTypeText = currentSpecType.ArticleTypeName;
			}

			return specTypeText;
        }
    }
}
