using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Linq;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// User Control to Add and Edit Associations.
    /// </summary>
    public partial class AssociationControl : ControlBase
    {
        private const int PageSize = 20;

        /// <summary>
        /// Gets/sets the page index.
        /// </summary>
        /// <value>The page index.</value>
        private int PageIndex
        {
            get
            {
                if (ViewState["PageIndex"] == null || string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }

                return Convert.ToInt32(ViewState["PageIndex"], System.Globalization.CultureInfo.InvariantCulture);
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        #region Controls.

        // Add or Edit Associations
        protected DropDownList ddlAssociatedContentType;

        protected RequiredFieldValidator rfvAssociatedContentType;

        protected TextBox txtAssociatedContentId;

        protected RequiredFieldValidator rfvAssociatedContentId;

        protected TextBox sortOrderInput;

        protected RequiredFieldValidator sortOrderValidator;

        protected Button btnAssociate;

        // Display Associations
        protected GridView gvAssociation;

        protected Pager pgrContentToContent;

        #endregion Controls

        #region Page Events and Methods

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.init"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            CategoryInfoModel.LoadAssociations();

            // set Pager properties
            pgrContentToContent.RecordsPerPage = PageSize;

            // populate Drop Down Data
            PopulateDropDownData();

            // populates the Grid
            PopulateContentToContentGrid();
        }

        /// <summary>
        /// Populates the drop down data.
        /// </summary>
        private void PopulateDropDownData()
        {
            ddlAssociatedContentType.Items.Clear();
            ddlAssociatedContentType.Items.Add(new ListItem("Select", string.Empty));
            ddlAssociatedContentType.Items.Add(new ListItem((ContentType.Article).ToString(), ((int)(ContentType.Article)).ToString(CultureInfo.InvariantCulture)));
        }
        
        /// <summary>
        /// Populates the Associations Grid.
        /// </summary>
        private void PopulateContentToContentGrid()
        {
            pgrContentToContent.TotalRecords = CategoryInfoModel.Associations.Count;
            pgrContentToContent.CreatePager();

            gvAssociation.DataSource = CategoryInfoModel.Associations;
            gvAssociation.AllowPaging = true;
            gvAssociation.PageSize = PageSize;
            gvAssociation.PageIndex = PageIndex - 1;
            gvAssociation.DataBind();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the RowCommand event of the gvAssociation control to remove associations.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewCommandEventArgs"/> instance containing the event data.</param>
        protected void gvAssociation_RowCommand(Object sender, GridViewCommandEventArgs e)
        {

            int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
            switch (e.CommandName)
            {
                case "RemoveAssociation":
                    {
                        UpdateAssociations(CategoryInfoModel.Associations[rowIndex], false);
                        CategoryInfoModel.Associations.RemoveAt(rowIndex);
                        PopulateContentToContentGrid();
                        break;
                    }
                case "EditAssociation":
                    {
                        ddlAssociatedContentType.SelectedValue = ((int)(CategoryInfoModel.Associations[rowIndex].ContentType)).ToString(CultureInfo.InvariantCulture);
                        txtAssociatedContentId.Text = CategoryInfoModel.Associations[rowIndex].ContentId.ToString(CultureInfo.InvariantCulture);
                        sortOrderInput.Text = CategoryInfoModel.Associations[rowIndex].SortOrder.ToString(CultureInfo.InvariantCulture);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvAssociation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvAssociation_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            ContentToContent association = e.Row.DataItem as ContentToContent;
            if (association != null)
            {
                // Set up the Associated Content Type
                var associatedContentTypeLabel = e.Row.FindControl("lblAssociatedContentType") as Label;
                if (associatedContentTypeLabel != null)
                {
                    if (association.ContentType == ContentType.Article)
                    {
                        // If this is an ARTICLE we show additional details about the ARTICLE TYPE/PAGE/SKETCH etc.
                        associatedContentTypeLabel.Text = GetArticleType(association.ContentType, association.ContentId);
                    }
                    else
                    {
                        // Otherwise just display the CONTENT TYPE.
                        associatedContentTypeLabel.Text = association.ContentType.ToString();
                    }
                }

                // Set up the Associated Content Id
                var associatedContentIdLabel = e.Row.FindControl("lblAssociatedContentId") as Label;
                if (associatedContentIdLabel != null)
                {
                    associatedContentIdLabel.Text = association.ContentId.ToString(CultureInfo.InvariantCulture);
                }

                // Set up the Content Name
                var associatedContentNameLabel = e.Row.FindControl("lblAssociatedContentName") as Label;
                if (associatedContentNameLabel != null)
                {
                    associatedContentNameLabel.Text = GetAssociatedContentName(association);
                }

                // Set up the Site Id
                var siteIdLabel = e.Row.FindControl("lblSiteId") as Label;
                if (siteIdLabel != null)
                {
                    siteIdLabel.Text = association.SiteId.ToString(CultureInfo.InvariantCulture);
                }

                // Set up the SiteName
                var siteNameLabel = e.Row.FindControl("lblSiteName") as Label;
                if (siteNameLabel != null)
                {
                    SiteService siteService = ServiceFactory.CreateService<SiteService>();
                    siteNameLabel.Text = siteService.GetSite(association.SiteId).Name;
                }

                // Set up the Delete Button functionality
                LinkButton removeButton = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (removeButton != null)
                {
                    removeButton.CommandArgument = e.Row.DataItemIndex.ToString(CultureInfo.InvariantCulture);
                }

                // Set up the Edit Button functionality
                LinkButton editButton = e.Row.FindControl("editButton") as LinkButton;
                if (editButton != null)
                {
                    editButton.CommandArgument = e.Row.DataItemIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Gets the article type of a given Article.
        /// </summary>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="contentId">Content Id</param>
        /// <returns></returns>
        private string GetArticleType(ContentType contentType, int contentId)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();

            // Retrieve the ARTICLE
            Article article = articleService.GetArticle(contentId);

            if (article != null)
            {
                // Retrieve the ARTICLE TYPE
                ArticleType type = articleService.GetArticleType(article.TypeId);
                string typeName = type.ArticleTypeName;

                return contentType.ToString() + " - " + typeName;
            }

            return contentType.ToString();
        }

        /// <summary>
        /// Gets the associated content name.
        /// </summary>
        /// <param name="association">The association.</param>
        /// <returns></returns>
        private string GetAssociatedContentName(ContentToContent association)
        {
            return _contentService.GetContentName(association.ContentType, association.ContentId);
        }

        /// <summary>
        /// Handles the Click event of the btnAssociate control to add new associations.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnAssociate_Click(object sender, EventArgs e)
        {

            if (ValidateAssociation())
            {
                var selectedContentType = (ContentType)(int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture));
                int contentId = int.Parse(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture);
                ContentToContent association = CategoryInfoModel.Associations.FirstOrDefault(a => a.ContentType == selectedContentType && a.ContentId == contentId);

                if (association == null)
                {
                    association = new ContentToContent();
                    switch (selectedContentType)
                    {
                        case ContentType.Article:
                            {
                                ArticleService as1 = ServiceFactory.CreateService<ArticleService>();
                                Article article = as1.GetArticle(contentId);
                                association.SiteId = article.SiteId;
                                break;
                            }
                    }

                    association.ContentType = selectedContentType;
                    association.AssociatedContentType = ContentType.Category;
                    association.ContentId = contentId;
                    association.AssociatedSiteId = AdminContext.Current.Site.Id;
                    association.Enabled = true;

                    association.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                    CategoryInfoModel.Associations.Add(association);
                    UpdateAssociations(association, true);
                }
                else
                {
                    association.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                }

                // reset Controls
                ddlAssociatedContentType.SelectedValue = string.Empty;
                txtAssociatedContentId.Text = string.Empty;
                sortOrderInput.Text = string.Empty;

                // repopulate the Grid
                PopulateContentToContentGrid();
            }
        }

        /// <summary>
        /// Handles the PageIndexClick event of the pgrContentToContent control.
        /// </summary>
        protected void pgrContentToContent_PageIndexClick()
        {
            PageIndex = pgrContentToContent.CurrentPageNumber;
            PopulateContentToContentGrid();
        }

        #endregion

        #region Validation and Utility Methods

        /// <summary>
        /// Validates the association to be added.
        /// </summary>
        /// <returns></returns>
        private bool ValidateAssociation()
        {
            bool valid = true;
            StringBuilder message = new StringBuilder();
            bool validIds = true;

            if (string.IsNullOrEmpty(ddlAssociatedContentType.SelectedValue))
            {
                valid = false;
                validIds = false;
                message.Append("Please select a content type. ");
            }

            if (string.IsNullOrEmpty(txtAssociatedContentId.Text.Trim()))
            {
                valid = false;
                message.Append("Please select a content type id. ");
            }

            int id;
            if (!int.TryParse(txtAssociatedContentId.Text.Trim(), out id))
            {
                valid = false;
                message.Append("Please enter a valid content type id. ");
            }
            else if (validIds)
            {
                var selectedContentType = (ContentType)(int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture));
                EntityBase entity = _contentService.GetEntity(selectedContentType, id);

                if (entity == null)
                {
                    valid = false;
                    message.Append("Please enter a valid content type id. ");
                }
            }

            int sortOrder = 0;

            if (!int.TryParse(sortOrderInput.Text, out sortOrder))
            {
                valid = false;
                message.Append("The sort order cannot be empty and must be a number.");
            }

            if (!valid)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }

            return valid;
        }

        /// <summary>
        /// Updates the association collections (NEW and DELETED Associations)
        /// </summary>
        /// <param name="association">The association.</param>
        /// <param name="isAnInsert">if set to <c>true</c> [is An insert].</param>
        private void UpdateAssociations(ContentToContent association, bool isAnInsert)
        {
            // if we are adding the association or deleting an association which has not yet been persisted (has an ID of zero)
            if (isAnInsert)
            {
                CategoryInfoModel.NewAssociations.Add(association);
            }
            else
            {
                // otherwise, add this association to the collection of deleted associations (which will get deleted post page save).
                if (association.Id > 0)
                {
                    CategoryInfoModel.DeletedAssociations.Add(association);
                }
                else
                {
                    CategoryInfoModel.NewAssociations.Remove(association);
                }
            }
        }

        #endregion

        #region ServiceProperties

        /// <summary>
        /// Gets the content service.
        /// </summary>
        /// <value>The content service.</value>
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion
    }
}
