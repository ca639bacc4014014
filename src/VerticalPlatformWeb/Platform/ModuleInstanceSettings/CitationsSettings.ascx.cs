/*
 * Edits four citation settings of a module instance: duration, sort field, sort order and page
 * size. On the first request OnLoad copies each stored value into its control and the setting's Id
 * into a paired hidden field. OnSave passes every value with its hidden Id to
 * AddModuleSettingToCollection and then calls base.OnSave.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class CitationsSettings : DialogSettingBase
    {
        protected TextBox duration;
        protected HiddenField durationHidden;
        protected RequiredFieldValidator durationRequiredValidator;
        protected RangeValidator durationRangeValidator;

        protected DropDownList citationSortBy;
        protected HiddenField citationSortByHidden;
        
        protected RadioButtonList citationSortOrder;
        protected HiddenField citationSortOrderHidden;
        
        protected TextBox pageSize;
        protected HiddenField pageSizeHidden;
        protected RequiredFieldValidator pageSizeRequiredValidator;
        protected RangeValidator pageSizeRangeValidator;

        public override string Title
        {
            get
            {
                return "Citations Settings";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Controls are filled only on the first request, so values posted back by the user are
            // kept. A setting absent from Settings leaves its control and its hidden Id empty.
            if (!IsPostBack)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "CitationsDuration":
                            duration.Text = setting.Value;
                            durationHidden.Value = setting.Id.ToString();
                            break;
                        case "CitationsSortBy":
                            citationSortBy.SelectedValue = setting.Value;
                            citationSortByHidden.Value = setting.Id.ToString();
                            break;
                        case "CitationsSortOrder":
                            citationSortOrder.SelectedValue = setting.Value;
                            citationSortOrderHidden.Value = setting.Id.ToString();
                            break;
                        case "CitationsPageSize":
                            pageSize.Text = setting.Value;
                            pageSizeHidden.Value = setting.Id.ToString();
                            break;
                    }
                }
            }
        }

        public override void OnSave()
        {
            // Text box values are stored exactly as typed, without trimming. The sort values come
            // from the selected item of each list.
            AddModuleSettingToCollection(durationHidden.Value, "CitationsDuration", duration.Text);
            AddModuleSettingToCollection(citationSortOrderHidden.Value, "CitationsSortOrder", citationSortOrder.SelectedValue);
            AddModuleSettingToCollection(citationSortByHidden.Value, "CitationsSortBy", citationSortBy.SelectedValue);
            AddModuleSettingToCollection(pageSizeHidden.Value, "CitationsPageSize", pageSize.Text);
            base.OnSave();
        }
    }
}
