/*
 * Popup dialog that edits the metadata of the content named by the cid and ctid query values. On
 * load it fetches the existing metadata once and keeps its id in view state, so later postbacks
 * keep the user's edits. OnSave fetches that record again by id, or starts a new one, copies the
 * trimmed fields in and saves it through ContentService.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.Controls
{
    public class MetadataPopupControl : DialogBase
    {
        #region Fields
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.RegularExpressionValidator revKeywords;
        protected System.Web.UI.WebControls.TextBox txtDescription;

        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion

        #region Properties

        private int ContentMetadataId
        {
            get
            {
                // Stored in view state rather than read from the query string, so a non-zero value
                // means a record has already been loaded in this dialog.
                if (ViewState["ContentMetadataId"] != null && !String.IsNullOrEmpty(ViewState["ContentMetadataId"].ToString()))
                {
                    return Convert.ToInt32(ViewState["ContentMetadataId"].ToString(), CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["ContentMetadataId"] = value;
            }
        }

        private int ContentId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    // Convert.ToInt32 throws FormatException for a non-numeric cid. An absent cid
                    // gives 0.
                    return Convert.ToInt32(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
        }

        private ContentType ContentType
        {
            get
            {
                // A missing or non-numeric ctid yields Unknown, and that value is still passed to
                // the service as its integer.
                ContentType contentType = ContentType.Unknown;

                if (!String.IsNullOrEmpty(Request.QueryString["ctid"]))
                {
                    int contentTypeId = 0;

                    if (Int32.TryParse(Request.QueryString["ctid"], out contentTypeId))
                    {
                        contentType = (ContentType)contentTypeId;
                    }
                }

                return contentType;
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit Metadata";
            }
        }

        #endregion
        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SetControlData();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Set the control data based on content info.
        /// </summary>
        private void SetControlData()
        {
            // Skips the lookup once an id is stored, so postbacks do not overwrite edited text.
            // When no record exists the id stays 0, and each postback repeats the lookup without
            // changing the text boxes.
            if (ContentMetadataId == 0)
            {
                ContentMetadata contentMetadata = this._contentService.
                    GetContentMetadata((int)ContentType, ContentId);

                if (contentMetadata != null)
                {
                    ContentMetadataId = contentMetadata.Id;
                    txtTitle.Text = contentMetadata.Title;
                    txtDescription.Text = contentMetadata.Description;
                    txtKeywords.Text = contentMetadata.Keywords;
                }
            }
        }
        #endregion
        public override void OnSave()
        {
            base.OnSave();

            // When an id was loaded, the record is fetched again by that id and updated. Otherwise
            // this new entity is filled in and saved.
            ContentMetadata contentMetadata = new ContentMetadata();

            if (this.ContentMetadataId > 0)
            {
                contentMetadata = this._contentService.GetContentMetadata(this.ContentMetadataId);
            }

            contentMetadata.ContentId = this.ContentId;
            contentMetadata.ContentType = this.ContentType;

            contentMetadata.SiteId = AdminContext.Current.Site.Id;
            contentMetadata.Enabled = true;

            contentMetadata.Title = txtTitle.Text.Trim();
            contentMetadata.Description = txtDescription.Text.Trim();
            contentMetadata.Keywords = txtKeywords.Text.Trim();

            this._contentService.SaveContentMetadata(contentMetadata);

            base.OnDialogEvent(this, DialogEventResult.None, "Content Metadata saved Successfully.", true);
        }
    }
}
