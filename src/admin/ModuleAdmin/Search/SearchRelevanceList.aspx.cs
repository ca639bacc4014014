/*
 * Shows one site's search relevance weights as a paged grid, filtered by a content type drop-down
 * and an optional property search text. OnLoad builds the drop-down and the add link only on the
 * first request, then on every request wires the pager, sets the page size and calls
 * LoadRelevancyList. LoadRelevancyList reads the current filter controls and pager page, and picks
 * one of three SearchService queries. RowDataBound fills each row and hides edit and delete behind
 * permission checks. The search, reset, type, pager and delete handlers change the filter or data
 * and then reload the grid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Search
{
    public partial class SearchRelevanceList : PageBase
    {
        #region Fields
        /// <summary>
        /// Each page instance creates its own services; _productService and _searchCategoryService
        /// are used only to resolve row labels for ProductTabs and SearchGroups.
        /// </summary>
        private SearchService _searchService = ServiceFactory.CreateService<SearchService>();
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Display labels that BuildContentLabel puts in place of a few raw property names.
        /// </summary>
        private const string ArticleTitleText = "Article Title";
        private const string ArticleSectionText = "Section Text";
        private const string ProductCatalogNumberText = "Catalog Number";

        /// <summary>
        /// Read from configuration on every request in OnLoad, and passed to the service as the
        /// page size.
        /// </summary>
        private int pageSize;
        /// <summary>
        /// -1 means all content types. LoadRelevancyList overwrites it from the drop-down on every
        /// load.
        /// </summary>
        private int _contentTypeId;

        #endregion

        #region Overrides

        /// <summary>
        /// Also passed to AdminContext.IsAuthorized for the add, edit and delete checks on this
        /// page.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.SearchRelevance; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The drop-down items and the add link are set only on the first request. On postbacks
            // they come back from view state, so adding the items again would duplicate them.
            if (!IsPostBack)
            {
                _contentTypeId = -1;
                LoadContentType();

                if (AdminContext.IsAuthorized(Subsystem, AdminOperation.AddNew))
                {
                    lnkAddNewProperty.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SearchRelevance, null);
                }
                else
                {
                    lnkAddNewProperty.Enabled = false;
                    lnkAddNewProperty.CssClass += " disabled";
                }
            }
            // Event subscriptions do not survive between requests, so the pager handler is
            // attached on every request, postbacks included.
            contentPager.PageIndexClickEvent += new Pager.PageIndexClick(pageIndex_Click);

            // Must be set before LoadRelevancyList, which passes pageSize to the service.
            pageSize = Configuration.GetDefaultPageSize();
            contentPager.RecordsPerPage = pageSize;

            // Runs on every request before control event handlers. Search, reset, type change and
            // delete then reload the list again with the updated filter or data.
            LoadRelevancyList();
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Maps a raw property name to a readable label for Article and Products rows and passes
        /// other names through. Underscores become spaces and the result is title-cased in the
        /// current culture. For example, Products "catalog" gives "Catalog Number", and Article
        /// "meta_keywords" falls to the default and gives "Meta Keywords".
        /// </summary>
        private static string BuildContentLabel(string contentProperty, ContentType contentType)
        {
            string labelResult = string.Empty;
            if (contentType == ContentType.Article)
            {
                switch (contentProperty)
                {
                    case "sections":
                        labelResult = ArticleSectionText;
                        break;
                    case "name":
                        labelResult = ArticleTitleText;
                        break;
                    default:
                        labelResult = contentProperty;
                        break;
                }
            }
            else if (contentType == ContentType.Products)
            {
                switch (contentProperty)
                {
                    case "catalog":
                        labelResult = ProductCatalogNumberText;
                        break;
                    default:
                        labelResult = contentProperty;
                        break;
                }
            }
            else
            {
                labelResult = contentProperty;
            }
            string converted = labelResult.Replace("_", " ");
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(converted);
        }

        private void LoadContentType()
        {
            // "-1" is the all-types value that LoadRelevancyList checks. Every other value is the
            // enum's integer written in invariant culture, so int.Parse turns it back into a
            // ContentType.
            ddlContentType.Items.Add(new ListItem("Select All", "-1"));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Article), ((int)ContentType.Article).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Category), ((int)ContentType.Category).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Products), ((int)ContentType.Products).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ProductTabs), ((int)ContentType.ProductTabs).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.SearchGroups), ((int)ContentType.SearchGroups).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        private void LoadRelevancyList()
        {
            // Every item value comes from LoadContentType, so it parses as an integer.
            _contentTypeId = int.Parse(ddlContentType.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);

            ContentRelevancyCollection relevancyList;
            string searchProperty = txtSearchProperty.Text.Trim();
            // A non-empty, trimmed search text takes priority. The type filter is then passed as a
            // nullable, with null meaning no type restriction.
            if (!string.IsNullOrEmpty(searchProperty))
            {
                ContentType? contentType = ((_contentTypeId == -1) ? (ContentType?)null : (ContentType)_contentTypeId);
                relevancyList = _searchService.SearchContentRelevancy(SiteId,
                    contentType,
                    txtSearchProperty.Text.Trim(),
                    pageSize,
                    contentPager.CurrentPageNumber);
            }
            else
            {
                // Without search text, the type-specific overload is used for a chosen type and
                // the site-wide overload for "Select All".
                if (_contentTypeId != -1)
                {


                    relevancyList = _searchService.GetContentRelevancy(SiteId,
                                                    (ContentType)_contentTypeId,
                                                    pageSize,
                                                    contentPager.CurrentPageNumber);
                }
                else
                {
                    relevancyList = _searchService.GetContentRelevancy(SiteId,
                                                 pageSize,
                                                 contentPager.CurrentPageNumber);
                }
            }
            // The pager's total is set before CreatePager so the page links match this result.
            contentPager.TotalRecords = relevancyList.TotalCount.Value;
            gvRelevancyList.DataSource = relevancyList;
            gvRelevancyList.DataBind();
            contentPager.CreatePager();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The add link gets the chosen type under the "type" key, so a new entry is added for that
        /// type. The current pager page number is kept.
        /// </summary>
        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Int32.TryParse(ddlContentType.SelectedValue, out _contentTypeId))
            {
                Dictionary<string, string> idList = new Dictionary<string, string>() { {"type",_contentTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture)
                }};
                lnkAddNewProperty.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SearchRelevance, idList);
            }
            LoadRelevancyList();
        }

        /// <summary>
        /// Returns the SpecType of the specification type with this id, or an empty string when
        /// none is found.
        /// </summary>
        private string GetSpecificationText(int contentPropertyId)
        {
            string specGroupTypeCode = string.Empty;
            var retspecificationType = _productService.GetSpecificationType(contentPropertyId);
            if (retspecificationType != null)
            {
                specGroupTypeCode = retspecificationType.SpecType;
            }
            return specGroupTypeCode;
        }

        /// <summary>
        /// Returns the name of the search group with this id, or an empty string when none is
        /// found.
        /// </summary>
        private string GetSearchGroupText(int contentPropertyId)
        {
            string searchGroupTypeCode = string.Empty;
            var groupTypesCollection = _searchCategoryService.GetSearchGroup(contentPropertyId);
            if (groupTypesCollection != null)
            {
                searchGroupTypeCode = groupTypesCollection.Name;
            }
            return searchGroupTypeCode;
        }

        /// <summary>
        /// The command argument is the relevancy Id that RowDataBound set on the delete link. If no
        /// record has that id, no message is shown, but the list is still reloaded.
        /// </summary>
        protected void gvRelevancyList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteRelevancy")
            {
                int sid;

                if (Int32.TryParse(e.CommandArgument.ToString(), out sid))
                {
                    var currentRelevancy = _searchService.GetContentRelevancyById(sid);
                    if (currentRelevancy != null)
                    {
                        string message = string.Empty;
                        string messageType;

                        // Only a DataException is turned into an error message; any other
                        // exception leaves this handler. NotifyHelper receives "ok" or "error" as
                        // the message type.
                        try
                        {
                            _searchService.DeleteContentRelevancyById(sid);
                            message = "Content Property '" + currentRelevancy.ContentPropertyName + "' deleted.";
                            messageType = "ok";
                        }
                        catch (DataException)
                        {
                            message = "Content Property '" + currentRelevancy.ContentPropertyName + "' Delete failed.";
                            messageType = "error";
                        }
                        NotifyHelper.SetMessage(message, messageType);
                    }
                    LoadRelevancyList();
                }
            }
        }


        protected void gvRelevancyList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no ContentRelevancy DataItem, so the as-cast yields null
            // and those rows are skipped.
            ContentRelevancy contentRelevancy = (e.Row.DataItem as ContentRelevancy);
            if (contentRelevancy != null)
            {
                Literal contentType = (e.Row.FindControl("ltlContentType") as Literal);
                if (contentType != null)
                {
                    contentType.Text = EnumHelper.GetContentTypeName(contentRelevancy.ContentType);
                }
                Literal contentPropertyName = (e.Row.FindControl("ltlPropertyName") as Literal);
                if (contentPropertyName != null)
                {
                    // For ProductTabs and SearchGroups rows, ContentPropertyId holds an id and the
                    // label is looked up with one service call per row. Other types format
                    // ContentPropertyName instead.
                    if (contentRelevancy.ContentType == ContentType.ProductTabs)
                    {
                        contentPropertyName.Text = GetSpecificationText(contentRelevancy.ContentPropertyId.Value);
                    }
                    else if (contentRelevancy.ContentType == ContentType.SearchGroups)
                    {
                        contentPropertyName.Text = GetSearchGroupText(contentRelevancy.ContentPropertyId.Value);
                    }
                    else
                    {
                        contentPropertyName.Text = BuildContentLabel(contentRelevancy.ContentPropertyName, contentRelevancy.ContentType);
                    }
                }
                Literal relevanceWeight = (e.Row.FindControl("ltlRelevanceWeight") as Literal);
                if (relevanceWeight != null)
                {
                    relevanceWeight.Text = contentRelevancy.RelevancyScore.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                HyperLink lnkEdit = (e.Row.FindControl("lnkEdit") as HyperLink);
                if (lnkEdit != null)
                {
                    if (AdminContext.IsAuthorized(Subsystem, AdminOperation.Edit))
                    {
                        // The edit link always carries the row's type. "cpid" is added only when
                        // the row has a non-zero Id.
                        Dictionary<string, string> idList = new Dictionary<string, string>() { {"type",((int)contentRelevancy.ContentType).ToString(System.Globalization.CultureInfo.InvariantCulture)
                        }};
                        if (contentRelevancy.Id != 0)
                            idList.Add("cpid", contentRelevancy.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SearchRelevance, idList);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass += " disabled";
                    }
                }

                LinkButton deleteLink = (e.Row.FindControl("lbtnDelete") as LinkButton);
                if (deleteLink != null)
                {
                    if (AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
                    {
                        // The property name is JavaScript-encoded so quotes in it cannot break the
                        // script. Returning the confirm result cancels the postback when the user
                        // clicks Cancel.
                        string deleteMsg = "return confirm(\"Are you sure to remove content property '{0}' ?\");";
                        string confirmationMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, deleteMsg, HttpUtility.JavaScriptStringEncode(contentRelevancy.ContentPropertyName));
                        deleteLink.Attributes.Add("onclick", confirmationMessage);

                        // Read back by gvRelevancyList_RowCommand as the id to delete.
                        deleteLink.CommandArgument = contentRelevancy.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        deleteLink.Enabled = false;
                        deleteLink.CssClass += " disabled";
                    }
                }
            }
        }

        protected void btnSearchClick(object sender, EventArgs e)
        {
            // Goes back to page 1 so a smaller result set is not requested at a page number past
            // its end.
            contentPager.CurrentPageNumber = 1;
            LoadRelevancyList();
        }

        protected void btnResetClick(object sender, EventArgs e)
        {
            contentPager.CurrentPageNumber = 1;
            txtSearchProperty.Text = string.Empty;
            // "-1" selects the "Select All" item added in LoadContentType.
            ddlContentType.SelectedValue = "-1";
            LoadRelevancyList();
        }

        /// <summary>
        /// Called by the pager when a page link is clicked. It reloads using the pager's current
        /// page number.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadRelevancyList();
        }
        #endregion
    }
}
