/*
 * Lists a category's product completeness factors in a grid and lets an admin add, edit or remove
 * them. On every load it sets the add link and then binds the grid to
 * CategoryInfoModel.CompletenessFactors. The row-bound handler fills each row's cells and writes
 * the row index into that row's edit link and delete command. The delete command removes the item
 * at that index from the same list and rebinds, so grid rows and list positions must stay in the
 * same order. Adding and editing happen in a popup that receives the index as colIndx.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class ProductCompletenessFactorControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Event Handling

        /// <summary>
        /// Runs on first load and on every postback. Row commands are raised after Load, so the
        /// grid is already bound when a delete arrives, and the delete handler binds it again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitializeLinks();
            SetControlData();
        }

        #endregion
                
        #region Helper Methods

        /// <summary>
        /// Initialize page links.
        /// </summary>
        private void InitializeLinks()
        {
            var queryString = new Dictionary<string, string>();            
            // A colIndx of -1 names no existing row, so the popup opens for a new factor; the edit
            // links below pass a real row index instead.
            queryString.Add("colIndx", "-1");
            addFactor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CategoryProductCompletenessFactor, queryString);
        }

        /// <summary>
        /// Set control data.
        /// </summary>
        private void SetControlData()
        {
            // The grid is bound straight to the model's list, so each data row's RowIndex is also
            // that item's position in the list, which the edit links and the delete command rely
            // on.
            productCompletenessFactorsList.DataSource = CategoryInfoModel.CompletenessFactors;
            productCompletenessFactorsList.DataBind();
        }

        #endregion

        #region Event handling

        /// <summary>
        /// To handle data in each row of grid.
        /// </summary>
        /// <param name="sender">Sender control</param>
        /// <param name="e">Grid view row event arguments</param>
        protected void productCompletenessFactorsList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and other non-data rows carry no ProductCompletenessFactor, so the
            // cast yields null and the row is left untouched.
            var productCompletenessFactor = e.Row.DataItem as ProductCompletenessFactor;
            if (productCompletenessFactor != null)
            {
                //Find and set Factor content type            
                var factorContentType = e.Row.FindControl("factorContentType") as Literal;
                if (factorContentType != null)
                {
                    factorContentType.Text = EnumHelper.GetContentTypeName(productCompletenessFactor.FactorContentType);
                }

                var factorContentName = e.Row.FindControl("factorContentName") as Literal;
                if (factorContentName != null)
                {
                    // The meaning of FactorContentId depends on the content type. For
                    // Specification and ArticleType it is a record id looked up through a service.
                    // For any other type it is cast to a CompletenessFactor value and shown by
                    // that value's name.
                    if (productCompletenessFactor.FactorContentType == ContentType.Specification)
                    {
                        factorContentName.Text = GetSpecificationText(productCompletenessFactor.FactorContentId);
                    }
                    else if (productCompletenessFactor.FactorContentType == ContentType.ArticleType)
                    {
                        factorContentName.Text = GetArticleTypeText(productCompletenessFactor.FactorContentId);
                    }
                    else
                    {
                        factorContentName.Text = EnumHelper.GetCompletenessFactorName(
                                                        (CompletenessFactor)productCompletenessFactor.FactorContentId);
                    }
                }

                //Find and set Complete percentage
                var completenessScoreLabel = e.Row.FindControl("completenessWeight") as Literal;
                if (completenessScoreLabel != null)
                {
                    // Scores are only displayed, so they use the current culture. Row indexes
                    // below use the invariant culture so they can be parsed back reliably.
                    completenessScoreLabel.Text = productCompletenessFactor.CompletenessScore.ToString(
                                                        CultureInfo.CurrentCulture);
                }

                //Find and set Incomplete Percentage
                var incompletenessScoreLabel = e.Row.FindControl("incompletenessWeight") as Literal;
                if (incompletenessScoreLabel != null)
                {
                    incompletenessScoreLabel.Text = productCompletenessFactor.IncompletenessScore.ToString(
                                                        CultureInfo.CurrentCulture);
                }

                var editButton = e.Row.FindControl("editButton") as HyperLink;
                if (editButton != null)
                {
                    var queryString = new Dictionary<string, string>();
                    // The row index tells the popup which list entry to edit; for the fourth data
                    // row it is "3".
                    queryString.Add("colIndx", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    editButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CategoryProductCompletenessFactor, queryString);
                }

                var deleteButton = e.Row.FindControl("deleteButton") as LinkButton;
                if (deleteButton != null)
                {
                    // Stored as invariant text so that RowCommand can parse it back with the same
                    // culture.
                    deleteButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// To handle action on a row.
        /// </summary>
        /// <param name="sender">Sender control</param>
        /// <param name="e">Grid view command event arguments</param>
        protected void productCompletenessFactorsList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteCompleteness")
            {
                // Parses the row index written during binding; an argument of "2" removes the
                // third factor in the list.
                var colIndx = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CategoryInfoModel.CompletenessFactors.RemoveAt(colIndx);
                // Rebinding after the removal keeps the grid in step with the list, because the
                // binding in OnLoad ran before this event.
                SetControlData();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Get the specification name for the specified ContentPropertyID.
        /// </summary>
        /// <param name="contentPropertyId">ContentPropertyID is used to refer to unique specification.</param>
        /// <returns>Returns the content name for the specified ContentPropertyID.</returns>
        private string GetSpecificationText(int contentPropertyId)
        {
            // An empty string is returned when no specification type is found for the id, so the
            // cell shows nothing for an unknown id.
            var specificationText = string.Empty;
            // A new service is created on each call, which means one lookup per specification row
            // while the grid binds.
            var productService = ServiceFactory.CreateService<ProductService>();
            var specificationtype = productService.GetSpecificationType(contentPropertyId);
            if (specificationtype != null)
            {
                specificationText = specificationtype.SpecType;
            }

            return specificationText;
        }
        
        /// <summary>
        /// Get the articletype name for the specified ContentPropertyId.
        /// </summary>
        /// <param name="contentPropertyId">ContentPropertyID is used to refer to unique ArticleType.</param>
        /// <returns>Returns the content name for the specified ContentPropertyID.</returns>
        private string GetArticleTypeText(int contentPropertyId)
        {
            // Works like GetSpecificationText: an article type id that the service cannot find
            // yields an empty string.
            var articleTypeName = string.Empty;
            var articleService = ServiceFactory.CreateService<ArticleService>();
            var articleType = articleService.GetArticleType(contentPropertyId);
            if (articleType != null)
            {
                articleTypeName = articleType.ArticleTypeName;
            }

            return articleTypeName;
        }

        #endregion        
    }
}
