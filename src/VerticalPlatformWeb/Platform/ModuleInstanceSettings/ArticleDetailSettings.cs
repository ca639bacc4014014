/*
 * Edits the settings of an article detail module: five boolean flags plus a set of template
 * sections. OnLoad, on the first request only, binds the section checkbox list to the sections of
 * the page that hosts this module instance. OnPreRender runs after OnLoad on every request and
 * applies the stored settings to the controls. It also records each setting's Id in a paired
 * hidden field. OnSave sends each hidden Id, setting name and current control value to the base
 * collection. The sections are stored as a comma-separated list of section Ids, written by
 * GetSectionSettingValue and read back by SetSectionSettings.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Web.UI.WebControls;

using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ArticleDetailSettings : DialogSettingBase
    {
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        protected CheckBox chkUseArticleAsModuleTitle;
        protected HiddenField hdnUseArticleAsModuleTitle;
        protected CheckBox chkIsPrimaryModule;
        protected HiddenField hdnIsPrimaryModule;
        protected CheckBox chkHideWhenEmpty;
        protected HiddenField hdnHideWhenEmpty;
        protected CheckBox chkShowUnpublished;
        protected HiddenField hdnShowUnpublished;
        protected CheckBox chkEnableWebAnalytics;
        protected HiddenField hdnEnableWebAnalytics;
        /// <summary>
        /// Holds the section list. It is shown only when the hosting page has template sections.
        /// </summary>
        protected Panel pnlAssociatedSections;
        protected Label lblSectionsAssociated;
        protected CheckBoxList chklSections;
        protected HiddenField hdnSectionsAssociated;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                //Get the parent page from module instance and get the list of sections associated with the page
                int moduleInstanceId = ModuleInstanceId;
                ModuleInstance mInstance = _moduleService.GetModuleInstance(moduleInstanceId);

                //Show the sections only if the article detail module is setup for a specific page
                if (mInstance != null && mInstance.PageId.HasValue)
                {
                    // PageId.HasValue is checked above, so the conversion of the nullable value
                    // always gets a number here.
                    ArticleSectionCollection sections =
                        _articleService.GetArticleTemplateSections(Convert.ToInt32(mInstance.PageId, CultureInfo.InvariantCulture));

                    if (sections != null && sections.Count > 0)
                    {
                        pnlAssociatedSections.Visible = true;
                        chklSections.DataValueField = "Id";
                        chklSections.DataTextField = "SectionTitle";
                        chklSections.DataSource = sections;
                        chklSections.DataBind();
                    }
                    else
                    {
                        // With no sections, the admin gets an info notice and the panel is hidden.
                        // OnSave then stores an empty string for the sections setting, because the
                        // list has no items.
                        string msg = "Template Section Settings are not applicable for this module.";
                        NotifyHelper.SetMessage(msg, "info");
                        pnlAssociatedSections.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Settings are applied here rather than in OnInit because the section list is only bound
        /// in OnLoad. Matching its items any earlier would find nothing to select.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ArticleDetailUseArticleTitleAsModuleTitle":
                            SetCheckBoxState(chkUseArticleAsModuleTitle, hdnUseArticleAsModuleTitle, setting);
                            break;
                        // The sections setting needs its own handling: its value is a list of Ids,
                        // not a single flag.
                        case "ArticleDetailAssociatedSections":
                            SetSectionSettings(setting.Value);
                            hdnSectionsAssociated.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "IsPrimaryArticleDetailModule":
                            SetCheckBoxState(chkIsPrimaryModule, hdnIsPrimaryModule, setting);
                            break;
                        case "ArticleDetailHideWhenEmpty":
                            SetCheckBoxState(chkHideWhenEmpty, hdnHideWhenEmpty, setting);
                            break;
                        case "ArticleDetailShowUnpublishedArticles":
                            SetCheckBoxState(chkShowUnpublished, hdnShowUnpublished, setting);
                            break;
                        case "EnableWebAnalyticsForSpecificModule":
                            SetCheckBoxState(chkEnableWebAnalytics, hdnEnableWebAnalytics, setting);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks as selected each list item whose value appears in the comma-separated setting. For
        /// example, "3,7" selects the items valued 3 and 7. Ids are compared as exact strings, with
        /// no trimming. Items that are not named are left as they are rather than cleared.
        /// </summary>
        private void SetSectionSettings(string settingValue)
        {
            string[] ids = settingValue.Split(',');

            foreach (ListItem item in chklSections.Items)
            {
                if (ids.Contains(item.Value))
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Builds the comma-separated Ids of the selected sections, in list order. The result is
        /// the format SetSectionSettings reads. For example, selecting the items valued 3 and 7
        /// gives "3,7". With nothing selected it returns an empty string.
        /// </summary>
        private string GetSectionSettingValue()
        {
            string val = string.Empty;
            foreach (ListItem item in chklSections.Items)
            {
                if (item.Selected)
                {
                    if (string.IsNullOrEmpty(val))
                    {
                        val = item.Value;
                    }
                    else
                    {
                        val += "," + item.Value;
                    }
                }
            }
            return val;
        }

        public override string Title
        {
            get { return "Article Detail"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnUseArticleAsModuleTitle.Value, "ArticleDetailUseArticleTitleAsModuleTitle", GetCheckBoxState(chkUseArticleAsModuleTitle));
            // The sections value is rebuilt from the list on each save, so unticking every section
            // stores an empty string.
            AddModuleSettingToCollection(hdnSectionsAssociated.Value, "ArticleDetailAssociatedSections", GetSectionSettingValue());
            AddModuleSettingToCollection(hdnIsPrimaryModule.Value, "IsPrimaryArticleDetailModule", GetCheckBoxState(chkIsPrimaryModule));
            AddModuleSettingToCollection(hdnHideWhenEmpty.Value, "ArticleDetailHideWhenEmpty", GetCheckBoxState(chkHideWhenEmpty));
            AddModuleSettingToCollection(hdnShowUnpublished.Value, "ArticleDetailShowUnpublishedArticles", GetCheckBoxState(chkShowUnpublished));
            AddModuleSettingToCollection(hdnEnableWebAnalytics.Value, "EnableWebAnalyticsForSpecificModule", GetCheckBoxState(chkEnableWebAnalytics));

            base.OnSave();
        }
    }
}
