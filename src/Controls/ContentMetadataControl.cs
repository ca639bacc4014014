/*
 * Edits the title, keywords and description metadata of one piece of content inside a host page.
 * The host sets ContentTypeId and ContentId and calls LoadContentMetadata to fill the text boxes
 * from ContentService. Later it calls GetContentMetadata to get an entity built from the trimmed
 * input. All three ids live in view state, so they survive postbacks between those calls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using System.Globalization;


namespace EvlaRix.Controls
{
    /// <summary>
    /// Content metadata and no index control
    /// </summary>
    public class ContentMetadataControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Used only by LoadContentMetadata to read existing metadata.
        /// </summary>
        ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        private const string ContentTypeIdViewState = "ContentTypeId";
        private const string ContentIdViewState = "ContentId";
        private const string ContentMetadataIdViewState = "ContentMetadataId";

        protected TextBox txtTitle;

        protected TextBox txtKeywords;

        protected RegularExpressionValidator revKeywords;

        protected TextBox txtDescription;

        #endregion

        #region Properties

        /// <summary>
        /// Content Type Id
        /// </summary>
        public int ContentTypeId
        {
            get
            {
                // A missing or empty view state value reads as 0, which the public methods treat
                // as not set.
                if (ViewState[ContentTypeIdViewState] == null || string.IsNullOrEmpty(ViewState[ContentTypeIdViewState].ToString()))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(ViewState[ContentTypeIdViewState], CultureInfo.InvariantCulture);
                }
            }
            set
            {
                ViewState[ContentTypeIdViewState] = value;
            }
        }

        /// <summary>
        /// Content Id
        /// </summary>
        public int ContentId
        {
            get
            {
                if (ViewState[ContentIdViewState] == null || string.IsNullOrEmpty(ViewState[ContentIdViewState].ToString()))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(ViewState[ContentIdViewState], CultureInfo.InvariantCulture);
                }
            }
            set
            {
                ViewState[ContentIdViewState] = value;
            }
        }

        /// <summary>
        /// Content Metadata Id
        /// </summary>
        public int ContentMetadataId
        {
            // Stays 0 until LoadContentMetadata finds a record, so for content without stored
            // metadata the entity from GetContentMetadata carries Id 0.
            get
            {
                if (ViewState[ContentMetadataIdViewState] == null || string.IsNullOrEmpty(ViewState[ContentMetadataIdViewState].ToString()))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(ViewState[ContentMetadataIdViewState], CultureInfo.InvariantCulture);
                }
            }
            set
            {
                ViewState[ContentMetadataIdViewState] = value;
            }
        }

        /// <summary>
        /// Passes through to the keywords validator, so that validator runs with whatever
        /// validation group the host assigns.
        /// </summary>
        public string ValidationGroup
        {
            get
            {
                return this.revKeywords.ValidationGroup;
            }
            set
            {
                this.revKeywords.ValidationGroup = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads content metadata and set the control data.
        /// </summary>
        public void LoadContentMetadata()
        {
            // Both ids must be set, otherwise the text boxes keep what they already hold. The same
            // happens when no record exists.
            if (this.ContentTypeId != 0 && this.ContentId != 0)
            {
                ContentMetadata contentMetadata = this._contentService.GetContentMetadata(this.ContentTypeId, this.ContentId);

                if (contentMetadata != null)
                {
                    this.ContentMetadataId = contentMetadata.Id;
                    this.txtTitle.Text = contentMetadata.Title;
                    this.txtDescription.Text = contentMetadata.Description;
                    this.txtKeywords.Text = contentMetadata.Keywords;
                }
            }
        }

        /// <summary>
        /// Returns content metadata entity.
        /// </summary>
        /// <returns></returns>
        public ContentMetadata GetContentMetadata()
        {
            // Returns null when ContentTypeId is 0. Otherwise the texts are trimmed, the current
            // site is attached and Enabled is set to true.
            ContentMetadata contentMetadata = null;

            if (this.ContentTypeId != 0)
            {
                contentMetadata = new ContentMetadata();
                contentMetadata.Id = this.ContentMetadataId;
                contentMetadata.SiteId = AdminContext.Current.Site.Id;
                contentMetadata.ContentType = (ContentType)this.ContentTypeId;
                contentMetadata.Keywords = this.txtKeywords.Text.Trim();
                contentMetadata.Description = this.txtDescription.Text.Trim();
                contentMetadata.Title = this.txtTitle.Text.Trim();
                contentMetadata.Enabled = true;
            }

            return contentMetadata;
        }

        #endregion
    }
}
