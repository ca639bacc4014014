/*
 * Admin page that lists a site's product completeness entries in a paged grid, which can be
 * filtered by content type and search text. Every load subscribes to pager clicks, reads the page
 * size from configuration and binds the grid. The filter, reset, pager and delete handlers each
 * end by calling that same binding method, so on those postbacks the grid is bound once in OnLoad
 * and again in the handler. Row binding fills each row's text and enables the edit and delete
 * links according to the user's Update and Delete rights.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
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
    /// This Page is used to list Product Completeness.
    /// </summary>
    public class ProductCompletenessList : PageBase
    {
        /// <summary>
        /// Used for listing, searching, resolving specification type names, and looking up and
        /// deleting entries; the article service is used only to resolve article type names.
        /// </summary>
        private ProductService _productService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<ProductService>();
        private ArticleService _articleService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// Zero until OnLoad reads the configured size, so the binding method must not run before
        /// that assignment.
        /// </summary>
        private int pageSize;

        protected System.Web.UI.WebControls.DropDownList ddlContentType;
        protected System.Web.UI.WebControls.TextBox txtSearchText;
        protected System.Web.UI.WebControls.Button btnFilter;
        protected System.Web.UI.WebControls.Button btnReset;
        protected System.Web.UI.WebControls.HyperLink lnkAddNewProperty;
        protected System.Web.UI.WebControls.GridView gvProductCompletenessList;
        /// <summary>
        /// The binding method reads the pager's CurrentPageNumber for each query and writes the
        /// result's total count back into it before rebuilding the page links.
        /// </summary>
        protected Pager pgrCompleteness;

        #region Properties

        /// <summary>
        /// The same subsystem is passed to every IsAuthorized check on this page, for Insert,
        /// Update and Delete.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ProductCompleteness;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }
        #endregion

        #region PageLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The dropdown is filled only on the first request, so postbacks keep the user's
            // selection instead of resetting it to "Select All".
            if (!IsPostBack)
            {
                // to load Content Type Dropdown list
                LoadContentType();

                // uses to set Selected items in Content Type Dropdown list
                ddlContentType.SelectedIndex = 0;

                // sets the navigation URL for Add New Property button.
                if (AdminContext.IsAuthorized(this.Subsystem, AdminOperation.Insert))
                {
                    // Passing no query string data opens the popup for a new entry, whereas row
                    // edit links pass a "pcid".
                    lnkAddNewProperty.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductCompleteness, null);
                }
                else
                {
                    // The leading space in " disabled" keeps any CSS classes already on the link.
                    lnkAddNewProperty.Enabled = false;
                    lnkAddNewProperty.CssClass += " disabled";
                }
            }
            // Event subscriptions do not survive between requests, so the handler is attached on
            // every load, postbacks included.
            pgrCompleteness.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);
            // This must come before binding, because the page size is passed to every service
            // call.
            pageSize = Configuration.GetDefaultPageSize();
            pgrCompleteness.RecordsPerPage = pageSize;
            BindProductCompletnessToGrid();
        }

        /// <summary>
        /// Function to Load the Content Type.
        /// </summary>
        private void LoadContentType()
        {
            // The "-1" value is never parsed; the binding method treats index 0 as "no content
            // type filter" and checks only SelectedIndex.
            ddlContentType.Items.Add(new ListItem("Select All", "-1"));
            // Each value is the enum's integer, which the binding method converts back to
            // ContentType.
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.SpecificationType), ((int)ContentType.SpecificationType).ToString(CultureInfo.CurrentCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ArticleType), ((int)ContentType.ArticleType).ToString(CultureInfo.CurrentCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ProductProperty), ((int)ContentType.ProductProperty).ToString(CultureInfo.CurrentCulture)));
        }

        #endregion
        #region Functions
        /// <summary>
        /// Bind the Product Completeness list to the Gridview.
        /// </summary>
        private void BindProductCompletnessToGrid()
        {
            
            // Set by exactly one of three service calls: search, list by content type, or list
            // all.
            ProductCompletenessCollection productCompletenessCollection;

            // Only non-empty text takes the search path; whitespace-only text still does, and
            // after trimming it becomes "[]".
            if (!string.IsNullOrEmpty(this.txtSearchText.Text))
            {
                // The trimmed text is wrapped in square brackets, for example "  color " becomes
                // "[color]".
                string searchText = String.Concat("[", this.txtSearchText.Text.Trim(), "]");

                ContentType? contentType;
                // Index 0 is "Select All", which becomes a null content type so the search is not
                // narrowed.
                if (ddlContentType.SelectedIndex != 0)
                {
                    contentType = (ContentType)Convert.ToInt32(ddlContentType.SelectedValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    contentType = null;
                }
                // The page size and the pager's current page number select which slice of the
                // results comes back.
                productCompletenessCollection = _productService.SearchProductCompleteness(this.SiteId, contentType, searchText, pageSize, pgrCompleteness.CurrentPageNumber);
            }
            else
            {
                //Get the productcompleteness list by Content type and Site Id.
                if (ddlContentType.SelectedIndex != 0)
                {
                    // A specific content type is chosen and there is no search text, so the list
                    // is filtered by type only.
                    productCompletenessCollection = _productService.GetProductCompleteness(this.SiteId, (ContentType)Convert.ToInt32(ddlContentType.SelectedValue, CultureInfo.InvariantCulture), pageSize, pgrCompleteness.CurrentPageNumber);
                }
                else
                {
                    // Neither filter is set, so every entry for the site is paged.
                    productCompletenessCollection = _productService.GetProductCompleteness(this.SiteId, pageSize, pgrCompleteness.CurrentPageNumber);
                }
            }
            //Set databound the product completeness list.
            pgrCompleteness.TotalRecords = productCompletenessCollection.TotalCount.Value;
            gvProductCompletenessList.DataSource = productCompletenessCollection;
            gvProductCompletenessList.DataBind();
            // Runs after TotalRecords is set, so the page links reflect the new result count.
            pgrCompleteness.CreatePager();
        }

        #region OnGridView
        /// <summary>
        /// Grid View Row DataBound.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvProductCompletenessList_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            //Get the Product completeness Data Item.
            ProductCompleteness pcItem = e.Row.DataItem as ProductCompleteness;
            // Rows without a ProductCompleteness data item, such as header and footer rows, are
            // skipped.
            if (pcItem != null)
            {
                System.Web.UI.WebControls.Literal ltlContentType = e.Row.FindControl("ltlContentType") as System.Web.UI.WebControls.Literal;
                if (ltlContentType != null)
                {
                    ltlContentType.Text = VerticalPlatform.Core.Helpers.EnumHelper.GetContentTypeName(pcItem.ContentType);
                }
                System.Web.UI.WebControls.Literal ltlPropertyName = e.Row.FindControl("ltlPropertyName") as System.Web.UI.WebControls.Literal;
                if (ltlPropertyName != null)
                {
                    // The name source depends on content type. Specification entries look up a
                    // specification type, article entries look up an article type, and any other
                    // entry casts ContentPropertyId to CompletenessFactor for its enum name. The
                    // first two cost one service call per row.
                    if (pcItem.ContentType == ContentType.SpecificationType)
                    {
                       ltlPropertyName.Text= GetSpecificationText(pcItem.ContentPropertyId);
                    }
                    else if (pcItem.ContentType == ContentType.ArticleType)
                    {
                        ltlPropertyName.Text = GetArticleTypeText(pcItem.ContentPropertyId);
                    }
                    else
                    {
                        ltlPropertyName.Text = VerticalPlatform.Core.Helpers.EnumHelper.GetCompletenessFactorName((CompletenessFactor)pcItem.ContentPropertyId);
                    }
                }
                System.Web.UI.WebControls.Literal litCompletenessWeight = e.Row.FindControl("ltlCompletenessWeight") as System.Web.UI.WebControls.Literal;
                if (litCompletenessWeight != null)
                {
                    // Both scores are formatted in the current culture for display.
                    litCompletenessWeight.Text = pcItem.CompletenessScore.ToString(CultureInfo.CurrentCulture);
                }
                System.Web.UI.WebControls.Literal ltlIncompletenessWeight = e.Row.FindControl("ltlIncompletenessWeight") as System.Web.UI.WebControls.Literal;
                if (ltlIncompletenessWeight != null)
                {
                    ltlIncompletenessWeight.Text = pcItem.IncompletenessScore.ToString(CultureInfo.CurrentCulture);
                }

                //Find the Edit Hyper Link Control.
                System.Web.UI.WebControls.HyperLink editLink = e.Row.FindControl("lnkEdit") as System.Web.UI.WebControls.HyperLink;
                if (editLink != null)
                {
                    //Check the User have permission to access this page.
                    if (AdminContext.IsAuthorized(this.Subsystem, AdminOperation.Update))
                    {
                        // The popup reads "pcid" to know which entry to edit.
                        Dictionary<string, string> quertStringData = new Dictionary<string, string>();
                        quertStringData.Add("pcid", pcItem.Id.ToString(CultureInfo.InvariantCulture));
                        editLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductCompleteness, quertStringData);
                    }
                    else
                    {
                        editLink.Enabled = false;
                        editLink.CssClass += " disabled";
                    }
                }

                //Find the Delete Link Button.
                System.Web.UI.WebControls.LinkButton deleteLinkButton = e.Row.FindControl("lbtnDelete") as System.Web.UI.WebControls.LinkButton;
                if (deleteLinkButton != null)
                {
                    if (AdminContext.IsAuthorized(this.Subsystem, AdminOperation.Delete))
                    {
                        string confirmMessage = "return confirm(\"Are you sure you want to remove product property '{0}' ?\");";
                        // JavaScriptStringEncode escapes the name for the double-quoted JavaScript
                        // string; for example, a name containing a double quote gets a backslash
                        // before it, so the confirm call stays valid.
                        string clientScript = string.Format(CultureInfo.InvariantCulture, confirmMessage, System.Web.HttpUtility.JavaScriptStringEncode(pcItem.ContentPropertyName));
                        deleteLinkButton.Attributes.Add("onclick", clientScript);
                        // The entry Id travels in CommandArgument and is parsed back in
                        // RowCommand.
                        deleteLinkButton.CommandArgument = pcItem.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        deleteLinkButton.Enabled = false;
                        deleteLinkButton.CssClass += " disabled";
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no specification type exists for the id.
        /// </summary>
        private string GetSpecificationText(int contentPropertyId)
        {
            string propertyName = string.Empty;
            SpecificationType specificationType = _productService.GetSpecificationType(contentPropertyId);
            if (specificationType != null)
            {
                propertyName = specificationType.SpecType;
            }
            return propertyName;
        }

        /// <summary>
        /// Returns an empty string when no article type exists for the id.
        /// </summary>
        private string GetArticleTypeText(int contentPropertyId)
        {
            string propertyName = string.Empty;
            ArticleType articleType = _articleService.GetArticleType(contentPropertyId);
            if (articleType != null)
            {
                propertyName = articleType.ArticleTypeName;
            }
            return propertyName;
        }

        /// <summary>
        /// Handles the RowCommand event of the product completeness grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void gvProductCompletenessList_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            //Check the command name.
            if (e.CommandName == "DeleteCompleteness" && AdminContext.IsAuthorized(this.Subsystem, AdminOperation.Delete))
            {
                //Get the Command ARgument.
                int productCompletenessId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                // The entry is looked up first. If it no longer exists, nothing is deleted and no
                // message is set, but the grid is still rebound.
                ProductCompleteness productCompleteness = _productService.GetProductCompletenessById(productCompletenessId);
                if (productCompleteness != null)
                {
                    string resultMessage = string.Empty;
                    string result;
                    // Only DataException is turned into an error message; any other exception
                    // thrown by the delete propagates.
                    try
                    {
                        _productService.DeleteProductCompletenessById(productCompletenessId);
                        resultMessage = "Content Property is deleted.";
                        result = "ok";
                    }
                    catch (VerticalPlatform.Core.Data.DataException)
                    {
                        resultMessage = "Content Property Delete failed.";
                        result = "error";
                    }
                // The second argument is "ok" on success and "error" on failure.
                NotifyHelper.SetMessage(resultMessage, result);

                }
                // Rebinds after the delete so the removed row disappears and the pager total
                // updates.
                BindProductCompletnessToGrid();
            }
        }
    #endregion

        #region Control Events
        /// <summary>
        /// Handles the Click event of the btnFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnFilter_Click(object sender, EventArgs e)
        {
            // The page is reset to 1 because a new filter can have fewer pages than the page
            // currently shown.
            pgrCompleteness.CurrentPageNumber = 1;
            BindProductCompletnessToGrid();
        }

        /// <summary>
        /// Handles the Click event of the btnReset control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Clearing the text sends binding back to the non-search branch.
            txtSearchText.Text = string.Empty;
            pgrCompleteness.CurrentPageNumber = 1;
            // Index 0 ("Select All") removes the content type filter.
            ddlContentType.SelectedIndex = 0;
            BindProductCompletnessToGrid();
        }

        #endregion
        #region Pager Events
        
        /// <summary>
        /// The parameterless signature matches the Pager.PageIndexClick delegate; binding uses
        /// whatever page number the pager holds when it raises the event.
        /// </summary>
        protected void pageIndex_Click()
        {
            BindProductCompletnessToGrid();
        }
        #endregion
    }
}
#endregion
