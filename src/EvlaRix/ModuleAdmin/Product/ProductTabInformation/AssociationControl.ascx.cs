/*
 * Lets an admin view, add, edit and remove the content associations of a product, kept in the
 * shared ProductTabInformationModel rather than saved here. Init fills the content type dropdown
 * and binds the grid to the model's ContentToContentList. RowDataBound puts each row's index into
 * the Remove and Edit buttons, and RowCommand uses that index to delete an item, or to copy it
 * back into the form for editing. The Associate button validates the form, then either updates the
 * sort order of a matching association or builds a new one. A new one gets a temporary
 * non-positive id and an empty settings collection registered under that id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AssociationControl : ControlBase
    {
        /// <summary>
        /// Reads the model on each access, so every add, remove or sort order change here edits the
        /// shared model collection directly.
        /// </summary>
        private ContentToContentCollection ContentToContentList
        {
            get
            {
                return ProductTabInformationModel.ProductTabInformation.ContentToContentList;
            }
        }

        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PopulateDropDownData();
            SetControlData();
        }

        /// <summary>
        /// Runs on every request, postbacks included. The items must exist before the posted
        /// selection can be matched against them.
        /// </summary>
        private void PopulateDropDownData()
        {
            ddlAssociatedContentType.Items.Clear();
            // The empty value is how ValidateAssociation and btnAssociate_Click tell that no type
            // was chosen. The form is reset to this item after each association.
            ddlAssociatedContentType.Items.Add(new System.Web.UI.WebControls.ListItem("Select", string.Empty));
            // Values are the enum's integer as an invariant string, which btnAssociate_Click and
            // ValidateAssociation parse back into ContentType.
            ddlAssociatedContentType.Items.Add(new System.Web.UI.WebControls.ListItem(ContentType.Article.ToString(), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
            ddlAssociatedContentType.Items.Add(new System.Web.UI.WebControls.ListItem(ContentType.File.ToString(), ((int)ContentType.File).ToString(CultureInfo.InvariantCulture)));
        }


        private void SetControlData()
        {
            gvAssociation.DataSource = ContentToContentList;
            gvAssociation.DataBind();
        }

        /// <summary>
        /// CommandArgument is the row index set in gvAssociation_RowDataBound. That index is used
        /// directly as a position in ContentToContentList, so it assumes grid rows match list order
        /// one for one.
        /// </summary>
        protected void gvAssociation_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
            switch (e.CommandName)
            {
                case "RemoveAssociation":
                    // The id is read before RemoveAt, because once the item is gone the index no
                    // longer refers to it. Here it becomes the key for removing the matching
                    // settings entry.
                    int removedId = ContentToContentList[rowIndex].Id;
                    ContentToContentList.RemoveAt(rowIndex);
                    ProductTabInformationModel.ProductTabInformation.ContentToContentSettings.Remove(removedId);
                    // Rebinding renumbers the rows, so the CommandArguments of the remaining
                    // buttons again match their list positions.
                    SetControlData();
                    break;
                case "EditAssociation":
                    ContentToContent editedAssociation = ContentToContentList[rowIndex];
                    // File and ProductCompressionGroup associations keep the non-product item on
                    // the associated side. Other associations, such as Article to Product, keep it
                    // on the content side. The form is filled from whichever side that is.
                    bool usesAssociatedContent = editedAssociation.AssociatedContentType == ContentType.File || editedAssociation.AssociatedContentType == ContentType.ProductCompressionGroup;
                    ddlAssociatedContentType.SelectedValue = ((int)(usesAssociatedContent ? editedAssociation.AssociatedContentType : editedAssociation.ContentType)).ToString(CultureInfo.InvariantCulture);
                    txtAssociatedContentId.Text = (usesAssociatedContent ? editedAssociation.AssociatedContentId : editedAssociation.ContentId).ToString(CultureInfo.InvariantCulture);
                    // Only the form is filled here. When Associate is pressed, btnAssociate_Click
                    // finds this same association by type and id and changes only its sort order.
                    sortOrderInput.Text = ContentToContentList[rowIndex].SortOrder.ToString(CultureInfo.InvariantCulture);
                    break;
            }
        }

        protected void gvAssociation_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header and footer rows have no ContentToContent data item, so the cast gives null
            // and they are skipped.
            ContentToContent itemData = e.Row.DataItem as ContentToContent;
            if (itemData != null)
            {
                System.Web.UI.WebControls.Label lblContentTypeId = e.Row.FindControl("lblContentTypeId") as System.Web.UI.WebControls.Label;
                if (lblContentTypeId != null)
                {
                    // Same side rule as in the edit command: for a File association the label
                    // shows the File type and AssociatedContentId, otherwise it shows the content
                    // side.
                    if(itemData.AssociatedContentType == ContentType.File || itemData.AssociatedContentType == ContentType.ProductCompressionGroup)
                    {
                        lblContentTypeId.Text = ((int)itemData.AssociatedContentType).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lblContentTypeId.Text = ((int)itemData.ContentType).ToString(CultureInfo.InvariantCulture);
                    }
                }
                System.Web.UI.WebControls.Label lblContentType = e.Row.FindControl("lblContentType") as System.Web.UI.WebControls.Label;
                if (lblContentType != null)
                {
                    if (itemData.AssociatedContentType == ContentType.File || itemData.AssociatedContentType == ContentType.ProductCompressionGroup)
                    {
                        lblContentType.Text = itemData.AssociatedContentType.ToString();
                    }
                    else if (itemData.ContentType == ContentType.Article)
                    {
                        // Article rows show the article's type name, for example "Article - <type
                        // name>", via GetArticleType.
                        lblContentType.Text = GetArticleType(itemData.ContentType, itemData.ContentId);
                    }
                    else
                    {
                        lblContentType.Text = itemData.ContentType.ToString();
                    }

                }
                System.Web.UI.WebControls.Label lblContentId = e.Row.FindControl("lblContentId") as System.Web.UI.WebControls.Label;
                if (lblContentId != null)
                {
                    if (itemData.AssociatedContentType == ContentType.File || itemData.AssociatedContentType == ContentType.ProductCompressionGroup)
                    {
                        lblContentId.Text = itemData.AssociatedContentId.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lblContentId.Text = itemData.ContentId.ToString(CultureInfo.InvariantCulture);
                    }
                    
                }
                System.Web.UI.WebControls.Label lblAssociatedContentName = e.Row.FindControl("lblAssociatedContentName") as System.Web.UI.WebControls.Label;
                if (lblAssociatedContentName != null)
                {
                    lblAssociatedContentName.Text = GetAssociatedContentName(itemData);
                }
                System.Web.UI.WebControls.Label lblSiteId = e.Row.FindControl("lblSiteId") as System.Web.UI.WebControls.Label;
                if(lblSiteId != null)
                {
                    lblSiteId.Text = itemData.SiteId.ToString(CultureInfo.InvariantCulture);
                }
                System.Web.UI.WebControls.Label lblSiteName = e.Row.FindControl("lblSiteName") as System.Web.UI.WebControls.Label;
                if (lblSiteName != null)
                {
                    // A SiteService is created and queried for every data row.
                    SiteService siteService = ServiceFactory.CreateService<SiteService>();
                    lblSiteName.Text = siteService.GetSite(itemData.SiteId).Name;
                }
                System.Web.UI.WebControls.LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as System.Web.UI.WebControls.LinkButton;
                if (lbtnRemove != null)
                {
                    // The row index links the button to its list item for
                    // gvAssociation_RowCommand.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
                System.Web.UI.WebControls.LinkButton editButton = e.Row.FindControl("editButton") as System.Web.UI.WebControls.LinkButton;
                if (editButton != null)
                {
                    editButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
                System.Web.UI.WebControls.HyperLink lnkSetting = e.Row.FindControl("lnkSetting") as System.Web.UI.WebControls.HyperLink;
                if (lnkSetting != null)
                {
                    // Only Article to Product, Article to Image and Product to File associations
                    // get a settings link. For all others the link is hidden.
                    if (IsContentTypeAssociationHasSettings(itemData))
                    {
                        SetSettingPopupUrl(lnkSetting, itemData.Id, itemData.ContentType, itemData.AssociatedContentType);
                    }
                    else
                    {
                        lnkSetting.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "&lt;contentType&gt; - &lt;article type name&gt;" when the article exists,
        /// otherwise just the content type's name.
        /// </summary>
        private string GetArticleType(ContentType contentType, int contentId)
        {
            ArticleService  articleService = ServiceFactory.CreateService<ArticleService>();
            Article article = articleService.GetArticle(contentId);
            if (null != article)
            {
                ArticleType articleType = articleService.GetArticleType(article.TypeId);
                string articleTypeName = articleType.ArticleTypeName;
                return contentType.ToString() + " - " + articleTypeName;
            }
            
            return contentType.ToString();
        }
        /// <summary>
        /// Applies the same side rule as the grid labels, so the name shown belongs to the item
        /// whose type and id are displayed.
        /// </summary>
        private string GetAssociatedContentName(ContentToContent association)
        {
            ContentType contentType = association.ContentType;
            int contentId = association.ContentId;
            if(association.AssociatedContentType == ContentType.File || association.AssociatedContentType == ContentType.ProductCompressionGroup)
            {
                contentType = association.AssociatedContentType;
                contentId = association.AssociatedContentId;
            }

            return _contentService.GetContentName(contentType, contentId);
        }

        protected void btnAssociate_Click(object sender, EventArgs e)
        {
            if (ValidateAssociation())
            {
                ContentType selectedContentType = (ContentType)int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture);
                int contentId = int.Parse(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture);
                // Matches an existing association on either side, so re-entering an item already
                // in the list updates it instead of adding a second copy.
                ContentToContent association = ContentToContentList.FirstOrDefault(a => (a.ContentType == selectedContentType && a.ContentId == contentId) || (a.AssociatedContentType == selectedContentType && a.AssociatedContentId == contentId));
                if (null == association)
                {
                    association = new ContentToContent();
                    switch (selectedContentType)
                    {
                        // For an article, the article is the content side and the product is the
                        // associated side. The site comes from the article and the associated site
                        // from the admin's current site. The flag tells the model that article
                        // search content changed.
                        case ContentType.Article:
                            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
                            Article article = articleService.GetArticle(contentId);
                            association.SiteId = article.SiteId;
                            association.ContentType = selectedContentType;
                            association.AssociatedContentType = ContentType.Product;
                            association.ContentId = contentId;
                            association.AssociatedSiteId = AdminContext.Current.Site.Id;
                            ProductTabInformationModel.ArticleSearchContentModified = true;
                            break;
                        // For a file, the product is the content side and the file is the
                        // associated side. The sites are swapped compared with the article case.
                        case ContentType.File:
                            FileService fileService = ServiceFactory.CreateService<FileService>();
                            File file = fileService.GetFile(contentId);
                            association.SiteId = AdminContext.Current.Site.Id;
                            association.ContentType = ContentType.Product;
                            association.AssociatedContentType = selectedContentType;
                            association.AssociatedContentId = contentId;
                            association.AssociatedSiteId = file.SiteId;
                            break;
                        case ContentType.ProductCompressionGroup:
                            ProductService productService = ServiceFactory.CreateService<ProductService>();
                            ProductCompressionGroup productCompressionGroup = productService.GetProductCompressionGroupById(contentId);
                            association.SiteId = AdminContext.Current.Site.Id;
                            association.ContentType = ContentType.Product;
                            association.AssociatedContentType = selectedContentType;
                            association.AssociatedContentId = contentId;
                            association.AssociatedSiteId = productCompressionGroup.SiteId;
                            break;
                        // Any other type from the dropdown leaves both sides unset. The
                        // association is still enabled, given a sort order and added.
                        default:
                            break;
                    }
                    association.Enabled = true;
                    association.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                    // Must run before Add. UpdateContentToContentSettings picks the new id from
                    // the minimum of the current list, so the new item must not be counted yet.
                    UpdateContentToContentSettings(association);
                    ContentToContentList.Add(association);
                }
                else
                {
                    association.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                }
                ddlAssociatedContentType.SelectedValue = string.Empty;
                txtAssociatedContentId.Text = string.Empty;
                sortOrderInput.Text = string.Empty;
                SetControlData();
            }
        }
        /// <summary>
        /// Checks every field and collects all messages before showing them together, instead of
        /// stopping at the first error. For example, an empty id box adds both the "select" and the
        /// "valid" messages, because TryParse also fails on empty text.
        /// </summary>
        private bool ValidateAssociation()
        {
            bool result = true;
            System.Text.StringBuilder errorMessage = new System.Text.StringBuilder();
            bool contentTypeSelected = true;
            if(string.IsNullOrEmpty(ddlAssociatedContentType.SelectedValue))
            {
                result = false;
                contentTypeSelected = false;
                errorMessage.Append("Please select a content type. ");
            }
            if (string.IsNullOrEmpty(txtAssociatedContentId.Text.Trim()))
            {
                result = false;
                errorMessage.Append("Please select a content type id. ");
            }
            int contentTypeId;
            if (!int.TryParse(txtAssociatedContentId.Text.Trim(), out contentTypeId))
            {
                result = false;
                errorMessage.Append("Please enter a valid content type id. ");
            }
            else if (contentTypeSelected)
            {
                ContentType selectedContentType = (ContentType)int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture);
                // Checks that an entity of the chosen type with that id exists, so
                // btnAssociate_Click can rely on its service lookup finding the item.
                EntityBase entity = _contentService.GetEntity(selectedContentType, contentTypeId);
                if (entity == null)
                {
                    result = false;
                    errorMessage.Append("Please enter a valid content type id. ");
                }
            }
            int sortOrderInTest = 0;
            // Unlike the id, the sort order is not trimmed before parsing.
            if (!int.TryParse(sortOrderInput.Text, out sortOrderInTest))
            {
                result = false;
                errorMessage.Append("Please enter a number to sort order.");
            }
            if (!result)
            {
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }
            return result;
        }

        private bool IsContentTypeAssociationHasSettings(ContentToContent contentToContent)
        {
            bool result = false;
            if (contentToContent.ContentType == ContentType.Article && (contentToContent.AssociatedContentType == ContentType.Product ||
                contentToContent.AssociatedContentType == ContentType.Image))
            {
                result = true;
            }
            else if (contentToContent.ContentType == ContentType.Product && contentToContent.AssociatedContentType == ContentType.File)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Passes the association id and both content type integers to the popup. For an unsaved
        /// association the id is the temporary non-positive one.
        /// </summary>
        private void SetSettingPopupUrl(System.Web.UI.WebControls.HyperLink lnkSetting, int contentToContentId, ContentType contentType, ContentType associatedContentType)
        {
            var data = new Dictionary<string, string>();
            data.Add("ccid", contentToContentId.ToString(CultureInfo.InvariantCulture));
            data.Add("ctid", ((int)contentType).ToString(CultureInfo.InvariantCulture));
            data.Add("actid", ((int)associatedContentType).ToString(CultureInfo.InvariantCulture));
            lnkSetting.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentToContentProductSetting, data);
        }

        /// <summary>
        /// Gives each unsaved association a unique non-positive id that keys its settings
        /// collection. With ids {5, 0, -1} the minimum is -1, so the new id is -2. With ids {5, 7}
        /// or an empty list the new id is 0. The next one added after that gets -1.
        /// </summary>
        private void UpdateContentToContentSettings(ContentToContent association)
        {
            int associationId = 0;
            if (ContentToContentList.Count > 0)
            {
                int minId = ContentToContentList.Min(c => c.Id);
                if (minId <= 0) associationId = minId - 1;
            }
            association.Id = associationId;
            ProductTabInformationModel.ProductTabInformation.ContentToContentSettings.Add(associationId, new ContentToContentSettingCollection());
        }
    }
}
