/*
 * Edits the vendor's list of associated content, held in VendorInfoModel.AssociationList, where
 * Article is the only content type offered. SetControlData resets the form and binds the grid to
 * that list, so each grid row index equals the item's position in the list. RowDataBound fills
 * each row's labels and stores the row index in the Remove and Edit buttons, and RowCommand uses
 * that index to remove the item or load it into the form. btnAssociate_Click validates the form,
 * then adds a new association or, if one with the same type and id exists, changes only its sort
 * order. Adding or removing an article association sets ArticleSearchContentModified on the model.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AssociationControl : ControlBase
    {
        /// <summary>
        /// One content service per control instance, used both for display names in the grid and
        /// for the existence check in ValidateAssociation.
        /// </summary>
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // OnInit runs before posted values are loaded and before control events fire, so the
            // reset form still receives the posted input and the dropdown already holds the items
            // that the posted value must match.
            SetControlData();
        }

        private void SetControlData()
        {
            // Hides and unchecks the "associate all products" option; it shows again only when
            // Article is chosen in the dropdown.
            SetCheckboxControl(false);
            txtAssociatedContentId.Enabled = true;
            ddlAssociatedContentType.Enabled = true;
            txtAssociatedContentId.Text = string.Empty;
            sortOrderInput.Text = string.Empty;
            ddlAssociatedContentType.Items.Clear();
            // The placeholder has an empty value, which ValidateAssociation rejects with
            // IsNullOrEmpty.
            ddlAssociatedContentType.Items.Add(new ListItem("Select", string.Empty));
            // The item value is the enum's integer as invariant text, which btnAssociate_Click and
            // ValidateAssociation parse back into a ContentType.
            ddlAssociatedContentType.Items.Add(new ListItem(ContentType.Article.ToString(), ((int)ContentType.Article).ToString(System.Globalization.CultureInfo.InvariantCulture)));

            // Binding straight to the model list keeps row N equal to list item N, which
            // RowCommand relies on.
            gvAssociation.DataSource = VendorInfoModel.AssociationList;
            gvAssociation.DataBind();
        }

        protected void gvAssociation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The argument is the row index written in RowDataBound and is used directly as a list
            // position.
            int association = Convert.ToInt32(e.CommandArgument, System.Globalization.CultureInfo.InvariantCulture);            
            var assoc = VendorInfoModel.AssociationList[association];
            switch (e.CommandName)
            {
                case "RemoveAssociation":

                    if (assoc.ContentToContent.ContentType == ContentType.Article)
                    {
                        VendorInfoModel.ArticleSearchContentModified = true;
                    }

                    VendorInfoModel.AssociationList.RemoveAt(association);

                    // Rebinding renumbers the rows after RemoveAt shifts later items down, so the
                    // next command indexes the right item.
                    SetControlData();
                    break;

                // Edit leaves the list unchanged. It fills the form and locks type and id, so the
                // next Associate click matches the same entry and updates only its sort order.
                case "EditAssociation":
                    {
                        ddlAssociatedContentType.SelectedValue = ((int)assoc.ContentToContent.ContentType).ToString(System.Globalization.CultureInfo.InvariantCulture);
                        txtAssociatedContentId.Text = assoc.ContentToContent.ContentId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        sortOrderInput.Text = assoc.ContentToContent.SortOrder.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        txtAssociatedContentId.Enabled = false;
                        ddlAssociatedContentType.Enabled = false;
                    }

                    break;
            }
        }

        protected void gvAssociation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no DataItem, so the null check skips them.
            var association = e.Row.DataItem as VendorToContentAssociation;

            if (association != null)
            {
                var lblContentType = e.Row.FindControl("lblContentType") as Label;

                if (lblContentType != null)
                {
                    if (association.ContentToContent.ContentType == ContentType.Article)
                    {
                        // Article rows show the type with its article type name, for example
                        // "Article - " followed by the name that GetArticleType looks up.
                        lblContentType.Text = this.GetArticleType(association.ContentToContent.ContentType, association.ContentToContent.ContentId);
                    }
                    else
                    {
                        lblContentType.Text = association.ContentToContent.ContentType.ToString();
                    }
                }

                var lblContentId = e.Row.FindControl("lblContentId") as Label;

                if (lblContentId != null)
                {
                    lblContentId.Text = association.ContentToContent.ContentId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var lblAssociatedContentName = e.Row.FindControl("lblAssociatedContentName") as Label;

                if (lblAssociatedContentName != null)
                {
                    lblAssociatedContentName.Text = this.GetAssociatedContentName(association.ContentToContent);
                }

                var lblSiteId = e.Row.FindControl("lblSiteId") as Label;

                if (lblSiteId != null)
                {
                    lblSiteId.Text = association.ContentToContent.SiteId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var lblSiteName = e.Row.FindControl("lblSiteName") as Label;

                if (lblSiteName != null)
                {
                    // A site service is created and GetSite called once for each bound row.
                    SiteService siteService = ServiceFactory.CreateService<SiteService>();

                    lblSiteName.Text = siteService.GetSite(association.ContentToContent.SiteId).Name;
                }

                var sortOrderLabel = e.Row.FindControl("sortOrderLabel") as Label;

                if (sortOrderLabel != null)
                {
                    sortOrderLabel.Text = association.ContentToContent.SortOrder.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var removeLinkButton = e.Row.FindControl("lbtnRemove") as LinkButton;

                if (removeLinkButton != null)
                {
                    // Both buttons carry the row index rather than a content id, so removal and
                    // editing work by position.
                    removeLinkButton.CommandArgument = e.Row.RowIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var editLinkButton = e.Row.FindControl("editButton") as LinkButton;

                if (editLinkButton != null)
                {
                    editLinkButton.CommandArgument = e.Row.RowIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Returns "&lt;content type&gt; - &lt;article type name&gt;" when the article is found,
        /// and only the content type name when GetArticle returns null.
        /// </summary>
        private string GetArticleType(ContentType contentType, int contentId)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            var article = articleService.GetArticle(contentId);
            if (article != null)
            {
                var articleType = articleService.GetArticleType(article.TypeId);

                string articleName = articleType.ArticleTypeName;

                return contentType.ToString() + " - " + articleName;
            }
            else
                return contentType.ToString();

        }

        private string GetAssociatedContentName(ContentToContent association)
        {
            return this._contentService.GetContentName(association.ContentType, association.ContentId);
        }

        protected void btnAssociate_Click(object sender, EventArgs e)
        {
            // Re-enables the fields that edit mode locked, so the form is editable again whatever
            // the outcome.
            txtAssociatedContentId.Enabled = true;
            ddlAssociatedContentType.Enabled = true;

            if (ValidateAssociation())
            {
                int contentId;
                // ValidateAssociation has already rejected an empty selection, so this parse gets
                // the placeholder's empty value only when that check is bypassed.
                ContentType associatedContentType = (ContentType)int.Parse(ddlAssociatedContentType.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);

                if (int.TryParse(txtAssociatedContentId.Text.Trim(), out contentId))
                {
                    // Type plus id identifies an association. A match, whether from Edit or from
                    // re-entering the same pair, leads to the sort-order update below instead of a
                    // duplicate.
                    var assoc = VendorInfoModel.AssociationList.FirstOrDefault(a => a.ContentToContent.ContentType == associatedContentType && a.ContentToContent.ContentId == contentId);
                    if (assoc == null)
                    {
                        assoc = new VendorToContentAssociation();
                        var association = new ContentToContent();
                        association.AssociatedContentType = ContentType.Vendor;
                        association.ContentType = associatedContentType;
                        association.ContentId = int.Parse(txtAssociatedContentId.Text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        // The associated site is the current admin site, while SiteId below comes
                        // from the article itself.
                        association.AssociatedSiteId = AdminContext.Current.Site.Id;
                        association.Enabled = true;
                        association.SortOrder = int.Parse(sortOrderInput.Text, System.Globalization.CultureInfo.InvariantCulture);
                        assoc.ContentToContent = association;

                        // The checkbox is visible only after Article was picked, so otherwise
                        // AssociateAllVendorProducts keeps its default.
                        if (chkAssociateAllProducts.Visible)
                        {
                            assoc.AssociateAllVendorProducts = chkAssociateAllProducts.Checked;                           
                        }

                        ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
                        var article = articleService.GetArticle(assoc.ContentToContent.ContentId);

                        // The row's site id and site name come from the article record, not from
                        // the admin site.
                        assoc.ContentToContent.SiteId = article.SiteId;

                        VendorInfoModel.AssociationList.Add(assoc);

                        ddlAssociatedContentType.SelectedValue = string.Empty;

                        txtAssociatedContentId.Text = string.Empty;

                        if (association.ContentType == ContentType.Article)
                        {
                            VendorInfoModel.ArticleSearchContentModified = true;
                        }

                        this.SetControlData();
                    }
                    else
                    {
                        //updating sortOrder
                        assoc.ContentToContent.SortOrder = int.Parse(sortOrderInput.Text, System.Globalization.CultureInfo.InvariantCulture);
                        this.SetControlData();
                    }
                }
            }

            // Runs whether or not validation passed, so rejected input has to be typed again.
            sortOrderInput.Text = string.Empty;
            txtAssociatedContentId.Text = string.Empty;
        }

        /// <summary>
        /// Runs every check and joins all failures into one error message. validationFlag records
        /// that a type was chosen, because only then can the value be parsed for the existence
        /// check. Example: no type and id "abc" give "Please select a content type. Please enter a
        /// valid content type id. ", plus the sort-order message if that is also invalid.
        /// </summary>
        private bool ValidateAssociation()
        {
            bool isValid = true;
            StringBuilder validationMessage = new StringBuilder();

            bool validationFlag = true;

            if (string.IsNullOrEmpty(ddlAssociatedContentType.SelectedValue))
            {
                isValid = false;
                validationFlag = false;
                validationMessage.Append("Please select a content type. ");
            }

            // An empty id fails here and again at TryParse below, so the user sees both the
            // "select" and the "valid" id messages.
            if (string.IsNullOrEmpty(txtAssociatedContentId.Text.Trim()))
            {
                isValid = false;
                validationMessage.Append("Please select a content type id. ");
            }

            int contentId;

            if (!int.TryParse(txtAssociatedContentId.Text.Trim(), out contentId))
            {
                isValid = false;
                validationMessage.Append("Please enter a valid content type id. ");
            }
            else
            {
                if (validationFlag)
                {
                    //check if the entity exists
                    ContentType associatedContentType = (ContentType)int.Parse(ddlAssociatedContentType.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
                    // An id that parses but has no matching entity of the chosen type is reported
                    // with the same message as a malformed id.
                    var entity = _contentService.GetEntity(associatedContentType, contentId);

                    if (entity == null)
                    {
                        isValid = false;
                        validationMessage.Append("Please enter a valid content type id. ");
                    }
                }
            }

            int sortOrder = 0;
            if (!int.TryParse(sortOrderInput.Text, out sortOrder))
            {
                isValid = false;
                validationMessage.Append("Please enter a valid sort order. ");
            }

            if (!isValid)
            {
                NotifyHelper.SetMessage(validationMessage.ToString(), "error");
            }

            return isValid;
        }

        protected void ddlAssociatedContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares display text, which for the Article item is ContentType.Article.ToString(),
            // so the placeholder hides the checkbox.
            if (ddlAssociatedContentType.SelectedItem.Text == ContentType.Article.ToString())
            {
                SetCheckboxControl(true);
            }
            else
            {                
                SetCheckboxControl(false);
            }
        }

        private void SetCheckboxControl(bool visibility)
        {
            chkAssociateAllProducts.Visible = visibility;
            lblAssociateAllProducts.Visible = visibility;
            // Unchecks on every call, so changing the type clears any earlier choice.
            chkAssociateAllProducts.Checked = false;
        }
    }
}
