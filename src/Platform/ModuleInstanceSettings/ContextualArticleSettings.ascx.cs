using System;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Globalization;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// Contextual article detail settings.
    /// </summary>
    public class ContextualArticleSettings : DialogSettingBase
    {
        /// <summary>
        /// Each instance of the control creates its own service.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private const string NoTemplateSectionmessage = "Template Section Settings are not applicable for this module.";
        /// <summary>
        /// Gets the HTML Control DropDownList for displaying of Article Types 
        /// </summary>
        protected DropDownList articleTypeDropDown;
        /// <summary>
        /// Gets the HTML control hiddenfield to display the Settins Id for ArticleType
        /// </summary>
        protected HiddenField articleTypeId;

        /// <summary>
        /// Gets the HTML control DropDownList for displaying of Article Templates 
        /// </summary>
        protected DropDownList articleTemplateDropDown;

        /// <summary>
        /// Gets the HTML control hiddenfield to display the Settins Id for ArticleTemplate
        /// </summary>
        protected HiddenField articleTemplateId;

        /// <summary>
        /// Gets the HTML control checkbox for HideWhenEmpty
        /// </summary>
        protected CheckBox hideWhenEmptyCheck;
        /// <summary>
        /// Gets the HTML control hiddenfield to display the Settins Id for HideWhenEmpty
        /// </summary>
        protected HiddenField hideWhenEmptyHidden;

        /// <summary>
        /// Gets the HTML control checkbox for showunpublishedtrue.
        /// </summary>
        protected CheckBox showUnpublishedCheck;
        /// <summary>
        /// Gets the HTML control hiddenfield to display the Settins Id for showunpublishedtrue.
        /// </summary>
        protected HiddenField showUnpublishedHidden;

        /// <summary>
        /// Gets the HTML control panel to display associated sections.
        /// </summary>
        protected Panel pnlAssociatedSections;

        /// <summary>
        /// Gets the HTML control Label for sections associated
        /// </summary>
        protected Label sectionsAssociatedLabel;

        /// <summary>
        /// Gets the HTML control CheckBoxList for Sections Associated
        /// </summary>
        protected CheckBoxList sectionsCheckList;

        /// <summary>
        /// Gets the HTML control Hiddenfield for Sections Associated settings.
        /// </summary>
        protected HiddenField sectionsAssociatedHidden;

        #region Overidden Methods
        /// <summary>
        /// Gets the title that is to be displayed above the settings in UI.
        /// </summary>
        public override string Title
        {
            get { return "Article Detail"; }
        }

        /// <summary>
        /// Initializes controls on the web page.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Article types are bound only on the first load. On postback the dropdown keeps its
            // items and the posted selection.
            if (!IsPostBack)
            {
                //Loads article types only on first load
                ArticleTypeCollection types = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
                articleTypeDropDown.DataSource = types;
                articleTypeDropDown.DataTextField = "ArticleTypeName";
                articleTypeDropDown.DataValueField = "Id";
                articleTypeDropDown.DataBind();
            }
        }

        /// <summary>
        /// Pre invokation of render method
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);            
            // Stored values are applied here only on the first load. This runs after OnLoad has
            // bound the article types, so the stored type can be selected among them.
            if (!IsPostBack)
            {         
                //loads article type and article template dropdown 
                if (Settings != null && Settings.Count > 0)
                {
                    ModuleInstanceSetting articleTypeSettings = Settings.FirstOrDefault(m => m.Name == "ArticleTypeId");
                    articleTypeId.Value = articleTypeSettings.Id.ToString(CultureInfo.InvariantCulture);
                    articleTypeDropDown.SelectedValue = articleTypeSettings.Value;
                    // The type must be selected before this call, because templates are looked up
                    // by the selected type. This call also binds sections for whichever template
                    // the binding left selected.
                    LoardArticleTypeTemplates();

                    ModuleInstanceSetting TemplateSettings = Settings.FirstOrDefault(m => m.Name == "ArticleTemplateId");
                    articleTemplateId.Value = TemplateSettings.Id.ToString(CultureInfo.InvariantCulture);
                    articleTemplateDropDown.SelectedValue = TemplateSettings.Value;
                    // Sections are rebound for the stored template before the loop below.
                    // SetSectionSettings can only tick items that are already in the list.
                    SetArticleSections();

                    foreach (ModuleInstanceSetting setting in Settings)
                    {
                        switch (setting.Name)
                        {

                            case "ArticleDetailAssociatedSections":
                                SetSectionSettings(setting.Value);
                                sectionsAssociatedHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;

                            case "ArticleDetailHideWhenEmpty":
                                SetCheckBoxState(hideWhenEmptyCheck, hideWhenEmptyHidden, setting);
                                break;

                            case "ArticleDetailShowUnpublishedArticles":
                                SetCheckBoxState(showUnpublishedCheck, showUnpublishedHidden, setting);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the settings in the module instance.
        /// </summary>
        public override void OnSave()
        {
            AddModuleSettingToCollection(articleTypeId.Value, "ArticleTypeId", articleTypeDropDown.SelectedValue);
            AddModuleSettingToCollection(sectionsAssociatedHidden.Value, "ArticleDetailAssociatedSections", GetSectionSettingValue());
            AddModuleSettingToCollection(articleTemplateId.Value, "ArticleTemplateId", articleTemplateDropDown.SelectedValue);
            AddModuleSettingToCollection(hideWhenEmptyHidden.Value, "ArticleDetailHideWhenEmpty", GetCheckBoxState(hideWhenEmptyCheck));
            AddModuleSettingToCollection(showUnpublishedHidden.Value, "ArticleDetailShowUnpublishedArticles", GetCheckBoxState(showUnpublishedCheck));
            base.OnSave();
        }

        /// <summary>
        /// Saving is blocked when no template is selected. This happens, for example, when the
        /// chosen type has no templates.
        /// </summary>
        public override bool Validate()
        {
            bool result = base.Validate();
            if (string.IsNullOrEmpty(articleTemplateDropDown.SelectedValue))
            {
                result = false;
                NotifyHelper.SetMessage("Please select an article template.", "error");
            }
            return result;
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ArticleTypeDropDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ArticleTypeDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the type rebinds the templates and then the sections. Any ticked sections
            // are lost.
            LoardArticleTypeTemplates();
        }

        /// <summary>
        /// Loards the article type templates.
        /// </summary>
        private void LoardArticleTypeTemplates()
        {
            // An article type must be selected. Its value is the type Id bound in OnLoad and is
            // parsed as an invariant integer.
            int articleTypeId = int.Parse(articleTypeDropDown.SelectedValue, CultureInfo.InvariantCulture);
            ArticleCollection template = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);
            articleTemplateDropDown.DataSource = template;
            articleTemplateDropDown.DataTextField = "Title";
            articleTemplateDropDown.DataValueField = "Id";
            articleTemplateDropDown.DataBind();
            SetArticleSections();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ArticleTemplateDropDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ArticleTemplateDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetArticleSections();
        }

        /// <summary>
        /// Set the article template sections.
        /// </summary>
        private void SetArticleSections()
        {
            // The list is cleared first so sections from a previously selected template never
            // remain. With no template, or a template without sections, the panel is hidden and an
            // info message is shown.
            sectionsCheckList.Items.Clear();

            if (!string.IsNullOrEmpty(articleTemplateDropDown.SelectedValue))
            {
                int selectedArticleTemplateId = int.Parse(articleTemplateDropDown.SelectedValue, CultureInfo.InvariantCulture);
                ArticleSectionCollection sectionCollection = _articleService.GetArticleSections(selectedArticleTemplateId);
                if (sectionCollection != null && sectionCollection.Count > 0)
                {
                    pnlAssociatedSections.Visible = true;
                    sectionsCheckList.DataValueField = "Id";
                    sectionsCheckList.DataTextField = "SectionTitle";
                    sectionsCheckList.DataSource = sectionCollection;
                    sectionsCheckList.DataBind();
                }
                else
                {
                    NotifyHelper.SetMessage(NoTemplateSectionmessage, "info");
                    pnlAssociatedSections.Visible = false;
                }
            }
            else
            {
                NotifyHelper.SetMessage(NoTemplateSectionmessage, "info");
                pnlAssociatedSections.Visible = false;
            }
        }

        /// <summary>
        /// Sets the section settings value.
        /// </summary>
        /// <param name="_sectionSetting">The _section setting.</param>
        private void SetSectionSettings(string _sectionSetting)
        {
            // The stored value is a comma-separated list of section ids, for example "12,15".
            // Matching is by exact string, so "12, 15" would not tick section 15.
            string[] sectionIds = _sectionSetting.Split(',');
            foreach (ListItem item in sectionsCheckList.Items)
            {
                if (sectionIds.Contains(item.Value))
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Gets the section setting value.
        /// </summary>
        /// <returns></returns>
        private string GetSectionSettingValue()
        {
            // Ticked ids are joined in list order with no trailing comma. Ticking 12 and 15 gives
            // "12,15", and ticking nothing gives an empty string.
            string sectionIds = string.Empty;
            foreach (ListItem item in sectionsCheckList.Items)
            {
                if (item.Selected)
                {
                    if (string.IsNullOrEmpty(sectionIds))
                    {
                        sectionIds = item.Value;
                    }
                    else
                    {
                        sectionIds += "," + item.Value;
                    }
                }
            }
            return sectionIds;
        }
        #endregion
    }
}
