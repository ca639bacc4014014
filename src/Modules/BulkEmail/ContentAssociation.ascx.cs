namespace EvlaRix.ModuleAdmin.BulkEmail
{
    using System;
    using System.Globalization;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    /// <summary>
    /// This modal dialog box is used to associate the content with other content.
    /// Example:Association of one article to another article.
    /// </summary>
    public class ContentAssociation : DialogBase
    {
        /// <summary>
        /// Service to Create Content, Site.
        /// </summary>
        private readonly ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        /// <summary>
        /// Site Service is used to get the site data related to different content 
        /// </summary>
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        /// <summary>
        ///  ContentId of the content selected to associate.
        /// </summary>
        private int _contentId = 0;

        /// <summary>
        /// Selected content type 
        /// </summary>
        private ContentType _contentType;

        /// <summary>
        /// Content type list of the content to associate.
        /// </summary>
        protected DropDownList ddlAssociatedContentType;

        /// <summary>
        /// Id of the content to associate.
        /// </summary>
        protected TextBox txtAssociatedContent;

        /// <summary>
        /// Validator of the content id to associate.
        /// </summary>
        protected CompareValidator cvAssociatedContent;

        /// <summary>
        /// Enabled state of the association.
        /// </summary>
        protected CheckBox chkAssociationEnabled;

        /// <summary>
        /// Save button.
        /// </summary>
        protected Button btnSaveCampaignContentData;

        /// <summary>
        /// Reset button.
        /// </summary>
        protected Button btnReset;

        /// <summary>
        /// Grid of the associated contents.
        /// </summary>
        protected GridView gvContentToContent;

        /// <summary>
        /// Gets the Title of the dialog box.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Associated Content to - " + _contentService.GetContentName(_contentType, _contentId);
            }
        }

        /// <summary>
        /// Refresh the parent page on closing dialog box
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Page Load Event 
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
            { 
               _contentId = Convert.ToInt32(Request.QueryString["cid"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
            { 
               _contentType = (ContentType)Convert.ToInt32(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
            }

            if (!IsPostBack)
            {
                PopulateAssociateContentTypes();
                this.GridViewDataBind();
            }
        }

        /// <summary>
        /// Gets the dialog buttons to be displayed in the dialog box.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Cancel;  // showing only Cancel button. Because the Save Button is hidden inside the dialog box
            }
        }

        /// <summary>
        /// Populate lists with content types to associate
        /// </summary>
        private void PopulateAssociateContentTypes()
        {
            string[] contentTypes = null;

            switch (_contentType)
            {
                case ContentType.Article:
                case ContentType.PressRelease:
                case ContentType.MemberArticle:
                    contentTypes = new string[] { ContentType.ExpertOpinion.ToString() };
                    break;
                case ContentType.ContentPage:
                case ContentType.Page:
                default:
                    contentTypes = new string[] { ContentType.ExpertOpinion.ToString(), ContentType.PressRelease.ToString(), ContentType.Article.ToString(), ContentType.MemberArticle.ToString() };
                    break;
            }

            this.ddlAssociatedContentType.DataSource = contentTypes;
            this.ddlAssociatedContentType.DataBind();
        }

        /// <summary>
        /// Close button Click Event
        /// </summary>
        public override void OnOk()
        {
            OnDialogEvent(this, DialogEventResult.Cancel, string.Empty, true);
        }

       /// <summary>
        /// Event Raised while Row is bound in the grid view
       /// </summary>
       /// <param name="sender">The Sender</param>
       /// <param name="e">The event Argument</param>
        protected void gvContentToContent_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ContentToContent contentToContent = e.Row.DataItem as ContentToContent;
            if (contentToContent != null)
            {
                Label label = e.Row.FindControl("lblContentName") as Label;
                if (label != null)
                {
                    label.Text = _contentService.GetContentName(contentToContent.ContentType, contentToContent.ContentId);
                }

                label = e.Row.FindControl("lblSite") as Label;
                if (label != null)
                {
                    Site site = _siteService.GetSite(contentToContent.SiteId);
                    label.Text = site.Name;
                }

                label = e.Row.FindControl("lblAssociatedContentName") as Label;
                if (label != null)
                {
                    label.Text = _contentService.GetContentName(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);
                }

                label = e.Row.FindControl("lblAssociatedSite") as Label;
                if (label != null)
                {
                    Site associatedSite = _siteService.GetSite(contentToContent.AssociatedSiteId);
                    label.Text = associatedSite.Name;
                }

                LinkButton linkButton = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (linkButton != null)
                {
                    linkButton.CommandArgument = contentToContent.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Event Raised while Clicking a Link button in grid to Delete Content To Content
        /// </summary>
        /// <param name="sender">The Sender</param>
        /// <param name="e">The Event Argument</param>
        protected void gvContentToContent_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteContentToContent")
            {
                int contentToContentId = 0;

                if (int.TryParse(e.CommandArgument.ToString(), out contentToContentId))
                {
                    try
                    {
                        _contentService.DeleteContentToContentById(contentToContentId);
                        this.GridViewDataBind();
                    }
                    catch (DataException exception)
                    {
                        NotifyHelper.SetMessage("Content deletion failed.", "error");
                        VerticalPlatform.Core.Log.Error(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Data Bind the Grid View
        /// </summary>
        private void GridViewDataBind()        
        {
            if (this._contentId > 0 && this._contentType != ContentType.None)
            {
                ContentToContentCollection collection = new ContentToContentCollection();

                switch (_contentType)
                {
                    case ContentType.PressRelease:
                    case ContentType.Article:
                    case ContentType.MemberArticle:
                        {
                            collection = _contentService.GetContentToContentByContentTypesAssociatedContentId(null, _contentType, this._contentId, null);
                            break;
                        }

                    case ContentType.ContentPage:
                    case ContentType.Page:
                    default:
                        {
                            collection = _contentService.GetContentToContentByContentTypes(_contentService.GetAssociatedContentSiteId(_contentType, _contentId), _contentType, null, this._contentId);
                            break;
                        }
                }
                   
                this.gvContentToContent.DataSource = collection;
                this.gvContentToContent.DataBind();
            }
        }

        /// <summary>
        /// Saving of content data.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void btnSaveContentData_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtAssociatedContent.Text))
            {
                ContentToContent contentToContent = new ContentToContent();

                switch (_contentType)
                {
                    case ContentType.Article:
                    case ContentType.MemberArticle:
                    case ContentType.PressRelease:
                        {
                            contentToContent.AssociatedContentId = _contentId;
                            contentToContent.AssociatedContentType = _contentType;
                            contentToContent.AssociatedSiteId = _contentService.GetAssociatedContentSiteId(_contentType, this._contentId);

                            ContentType associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), this.ddlAssociatedContentType.SelectedValue);
                            int associatedContentToContentId = Convert.ToInt32(txtAssociatedContent.Text, CultureInfo.InvariantCulture);

                            int associatedContentSiteId = _contentService.GetAssociatedContentSiteId(associatedContentType, associatedContentToContentId);

                            contentToContent.ContentId = associatedContentToContentId;
                            contentToContent.ContentType = associatedContentType;
                            contentToContent.SiteId = associatedContentSiteId;

                            break;
                        }

                    case ContentType.Page:
                    case ContentType.ContentPage:
                    default:
                        {
                            contentToContent.ContentId = _contentId;
                            contentToContent.ContentType = _contentType;
                            contentToContent.SiteId = _contentService.GetAssociatedContentSiteId(_contentType, this._contentId);

                            ContentType associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), this.ddlAssociatedContentType.SelectedValue);
                            int associatedContentToContentId = Convert.ToInt32(txtAssociatedContent.Text, CultureInfo.InvariantCulture);

                            int associatedContentSiteId = _contentService.GetAssociatedContentSiteId(associatedContentType, associatedContentToContentId);

                            contentToContent.AssociatedContentId = associatedContentToContentId;
                            contentToContent.AssociatedContentType = associatedContentType;
                            contentToContent.AssociatedSiteId = associatedContentSiteId;

                            break;
                        }
                }

                contentToContent.Enabled = this.chkAssociationEnabled.Checked;

                try
                {
                    _contentService.SaveContentToContent(contentToContent);
                    this.GridViewDataBind();
                    this.OnDialogEvent(this, DialogEventResult.Save, "Content successfully associated.");

                    this.ClearControls();
                }
                catch (ConstraintException)
                {
                    this.OnDialogEvent(this, DialogEventResult.Close, "These contents are already associated.");
                }
            }
        }

        /// <summary>
        /// Reset Controls
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The event of arguments</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            this.ClearControls();
        }

        /// <summary>
        /// Clear the form controls.
        /// </summary>
        private void ClearControls()
        {
            this.txtAssociatedContent.Text = string.Empty;
            this.chkAssociationEnabled.Checked = true;
        }
    }
}
