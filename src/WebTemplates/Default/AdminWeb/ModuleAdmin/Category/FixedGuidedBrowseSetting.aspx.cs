/*
 * Edits one fixed guided browse from CategoryInfoModel.FixedGuidedBrowses, picked by the "colIndx"
 * query value: its module-title naming rule, its fixed URL and its metadata. The metadata control
 * is built and attached on every request, while the URL and naming-rule boxes are filled only on
 * the first. Validate checks the URL's format and uniqueness. OnSave checks the naming rule and,
 * only when it passes, copies the URL, saves the metadata and closes with success. All changes go
 * into the in-memory model objects rather than through a service in this class.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Controls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace EvlaRix.ModuleAdmin.Category
{
    public class FixedGuidedBrowseSetting : DialogBase
    {

        private MetadataControl _metadata;

        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();

        #region DialogBase Overrides

        /// <summary>
        /// Gets the title for this dialog.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            // The title indexes the collection directly with CollectionIndex.
            get { return "'" + CategoryInfoModel.FixedGuidedBrowses[this.CollectionIndex].FixedGuidedBrowse.Name + "' Fixed Guided Browse Settings"; }
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the index into the CategoryInfoModel's FixedGuidedBrowse collection.
        /// </summary>
        /// <value>The index of the collection.</value>
        public int CollectionIndex
        {
            get
            {
                // Returns -1 when colIndx is missing or not an integer; for example, "colIndx=2"
                // gives 2.
                int fixedGuidedBrowseIndex = -1;
                int parsedFixedGuidedBrowseIndex;
                if (Int32.TryParse(Request.QueryString["colIndx"], out parsedFixedGuidedBrowseIndex))
                {
                    fixedGuidedBrowseIndex = parsedFixedGuidedBrowseIndex;
                }
                return fixedGuidedBrowseIndex;
            }
        }

        public FixedGuidedBrowseInformation FixedGuidedBrowseInfo
        {
            // Each use reparses the query string and indexes the model again, so every caller sees
            // the same entry.
            get { return CategoryInfoModel.FixedGuidedBrowses[this.CollectionIndex]; }
        }
        #endregion

        #region UI Components
        protected PlaceHolder guidedBrowseMetaData;
        protected HtmlGenericControl fixedUrlDiv;
        protected TextBox fixedUrl;
        protected RequiredFieldValidator fixedUrlRequiredFieldValidator;
        protected RegularExpressionValidator fixedUrlExpressionValidator;
        protected TextBox moduleTitleNamingRule;
        protected HiddenField hdnTabIndex;
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Dynamically added controls have to be re-added on every request, postbacks included,
            // for their posted values to be restored before OnSave runs.
            this.LoadMetadata();

            if (!IsPostBack)
            {
                this.LoadFixedUrl();

                this.LoadParameters();
            }
        }
        #endregion

        #region Functions
        public override void OnSave()
        {
            bool showMessage = true;

            // When StringHelper.ValidateRubyScript rejects the trimmed rule, nothing is saved: not
            // the URL, not the metadata.
            if (StringHelper.ValidateRubyScript(moduleTitleNamingRule.Text.Trim()))
            {
                this.SaveContentParameter("FixedGuidedBrowse.ModuleTitleRule", moduleTitleNamingRule.Text.Trim());
                
            }
            else
            {
                showMessage = false;
            }

            if (showMessage)
            {
                // Save the FixedUrl
                if (this.FixedGuidedBrowseInfo.FixedUrl != null)
                {
                    // The URL is written only when the browse already has a FixedUrl; none is
                    // created here.
                    this.FixedGuidedBrowseInfo.FixedUrl.Url = fixedUrl.Text.Trim();
                }

                // Save the metadata
                _metadata.Save();

                this.OnDialogEvent(this, DialogEventResult.OK, "Setting saved successfully.", true);
            }
            else
            {
                NotifyHelper.SetMessage("Naming rule syntax is incorrect", "error");
                moduleTitleNamingRule.Focus();
            }
        }

        private void SaveContentParameter(string parameterType, string parameterValue)
        {
            // The first parameter of the given type is updated; when there is none, a new enabled
            // parameter is added for this browse.
            var cp = this.FixedGuidedBrowseInfo.ContentParameters.Where(x => x.ContentParameterType == parameterType).FirstOrDefault();
            if (cp == null)
            {
                cp = new ContentParameter();
                cp.ContentTypeId = ContentType.FixedGuidedBrowse;
                cp.ContentId = FixedGuidedBrowseInfo.FixedGuidedBrowse.Id;
                cp.ContentParameterType = parameterType;
                cp.ContentParameterValue = parameterValue;
                cp.Enabled = true;

                this.FixedGuidedBrowseInfo.ContentParameters.Add(cp);
            }
            else
            {
                cp.ContentParameterValue = parameterValue;
            }
        }
        private void LoadParameters()
        {
            // Only the "FixedGuidedBrowse.ModuleTitleRule" type is read, and when several exist
            // the last one wins.
            foreach (var x in this.FixedGuidedBrowseInfo.ContentParameters)
            {
                switch (x.ContentParameterType)
                {
                    case "FixedGuidedBrowse.ModuleTitleRule":
                        moduleTitleNamingRule.Text = x.ContentParameterValue; break;

                }
            }
        }

        private void LoadMetadata()
        {
            // Setup the metadata object
            _metadata = this.LoadControl("~/Controls/MetadataControl.ascx") as MetadataControl;
            // Empty metadata is created and stored on the model when none exists, so the control
            // always has an object to edit.
            if (this.FixedGuidedBrowseInfo.Metadata == null)
            {
                this.FixedGuidedBrowseInfo.Metadata = new ContentMetadata();
                this.FixedGuidedBrowseInfo.Metadata.ContentType = ContentType.FixedGuidedBrowse;
            }
            _metadata.ContentMetadata = this.FixedGuidedBrowseInfo.Metadata;
            _metadata.ShowRobotsPageList = false;
            guidedBrowseMetaData.Controls.Add(_metadata);
        }

        private void LoadFixedUrl()
        {
            if (this.FixedGuidedBrowseInfo.FixedUrl != null)
            {
                // The URL section is shown only when the browse has a FixedUrl, matching the
                // condition Validate and OnSave use.
                fixedUrlDiv.Visible = true;
                fixedUrl.Text = this.FixedGuidedBrowseInfo.FixedUrl.Url;
            }
            else
            {
                fixedUrlDiv.Visible = false;
            }
        }
        #endregion

        /// <summary>
        /// Returns true at once when the browse has no FixedUrl. Otherwise the trimmed URL must
        /// match the pattern and must not belong to a different fixed URL; failures are shown as a
        /// warning.
        /// </summary>
        public override bool Validate()
        {
            bool retVal = true;

            if (this.FixedGuidedBrowseInfo.FixedUrl != null)
            {
               
                StringBuilder message = new StringBuilder();

                // Each segment is a slash followed by letters or digits, optionally with
                // underscore groups and then hyphen groups, and a trailing slash is required.
                // "/pumps/hand-pumps/" matches, while "/pumps" and "/a-b_c/" fail, because an
                // underscore cannot follow a hyphen group.
                string pattern = "^((?:\\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\\-[a-zA-Z0-9]+)*)+)/$";

                Regex reg = new Regex(pattern);

                if (!reg.IsMatch(fixedUrl.Text.Trim()))
                {
                    retVal = false;
                    message.Append("Fixed url is not in correct format.");
                }
                else
                {               
                     var fixedUrl = _fixedUrlService.GetFixedUrl(this.fixedUrl.Text);
                     // A URL found with the same id is this browse's own URL and is accepted.
                     if (fixedUrl != null && FixedGuidedBrowseInfo.FixedUrl.Id != fixedUrl.Id)
                     {
                         retVal = false;
                         message.Append("Fixed url already exists.");
                     }
                }

                if (!retVal)
                {
                    NotifyHelper.SetMessage(message.ToString(), "warning");
                }
            }

            return retVal;
        }
    }
}
