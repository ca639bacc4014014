/*
 * Shows and saves a single text setting, a module title naming rule, for one guided browse chosen
 * by the colIndx query value from CategoryInfoModel.GuidedBrowses. On the first request OnLoad
 * copies the stored rule into the text box. OnSave trims the typed rule and checks it with
 * StringHelper.ValidateRubyScript. If the check passes, SaveContentParameter writes the rule into
 * the selected entry's ContentParameters and the dialog reports success. If it fails, an error
 * message is shown instead.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public class GuidedBrowseSetting : DialogBase
    {
        protected TextBox moduleTitleNamingRule;
        protected HiddenField hdnTabIndex;

        /// <summary>
        /// Parses colIndx from the query string on every read, for example "?colIndx=2" gives 2,
        /// while a missing or non-integer value such as "abc" gives -1.
        /// </summary>
        public int CollectionIndex
        {
            get
            {
                int colIndex = -1;
                int tmpColldex;

                if (int.TryParse(Request.QueryString["colIndx"], out tmpColldex))
                {
                    colIndex = tmpColldex;
                }

                return colIndex;
            }
        }


        public override string Title
        {
            get
            {
                return "'" + CategoryInfoModel.GuidedBrowses[CollectionIndex].GuidedBrowse.Name + "' Guided Browse Settings";
            }
        }

        /// <summary>
        /// Refresh parent on close
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Guided Browse Info
        /// </summary>
        public GuidedBrowseInformation GuidedBrowseInfo
        {
            get
            {
                // Looked up again through CollectionIndex on every access, so all members work on
                // the same entry only while the query string stays the same.
                return CategoryInfoModel.GuidedBrowses[CollectionIndex];
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Loading only on the first request keeps postbacks from overwriting the user's edited
            // text with the stored value.
            if (!IsPostBack)
            {
                LoadParameters();
            }
        }

        /// <summary>
        /// Load parameters to controls.
        /// </summary>
        private void LoadParameters()
        {
            // Only the "GuidedBrowse.ModuleTitleRule" type is read and other types are ignored; if
            // several parameters share that type, the last one wins.
            foreach (ContentParameter parameter in GuidedBrowseInfo.ContentParameters)
            {
                switch (parameter.ContentParameterType)
                {
                    case "GuidedBrowse.ModuleTitleRule":
                        moduleTitleNamingRule.Text = parameter.ContentParameterValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Save guided browse's settings.
        /// </summary>
        public override void OnSave()
        {
            bool success = true;

            // The same trimmed text is validated and then saved, so leading and trailing spaces
            // are never stored.
            if (StringHelper.ValidateRubyScript(moduleTitleNamingRule.Text.Trim()))
            {
                SaveContentParameter("GuidedBrowse.ModuleTitleRule", moduleTitleNamingRule.Text.Trim());
            }
            else
            {
                success = false;
            }

            if (success)
            {
                OnDialogEvent(this, DialogEventResult.Ok, "Setting saved successfully.", true);
            }
            else
            {
                // On failure nothing is written and no dialog event is raised, so the user can
                // correct the rule where the focus lands.
                NotifyHelper.SetMessage("Naming rule syntax is incorrect", "error");
                moduleTitleNamingRule.Focus();
            }
        }

        /// <summary>
        /// Save content parameter.
        /// </summary>
        private void SaveContentParameter(string parameterType, string parameterValue)
        {
            // The first parameter of the given type is updated in place, so repeated saves change
            // the value instead of adding duplicates.
            ContentParameter parameter = GuidedBrowseInfo.ContentParameters.FirstOrDefault(x => x.ContentParameterType == parameterType);

            // A new parameter is added only when none of that type exists. It is tied to this
            // guided browse's Id and enabled.
            if (parameter == null)
            {
                parameter = new ContentParameter();
                parameter.ContentTypeId = ContentType.GuidedBrowse;
                parameter.ContentId = GuidedBrowseInfo.GuidedBrowse.Id;
                parameter.ContentParameterType = parameterType;
                parameter.ContentParameterValue = parameterValue;
                parameter.Enabled = true;
                GuidedBrowseInfo.ContentParameters.Add(parameter);
            }
            else
            {
                parameter.ContentParameterValue = parameterValue;
            }
        }
    }
}
