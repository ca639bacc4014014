/*
 * Dialog that edits a scheduled task's tokenizer choice and synonyms flag, with the task id taken
 * from the "tid" query value. On first load it fills a fixed two-entry tokenizer list, then
 * selects the stored tokenizer and sets the checkbox from the stored flag. On save it adds blank
 * entries for settings never stored, copies the selection and checkbox state into them and writes
 * the collection back.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateSearchMappingTaskSetting : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Parses "tid" into the id, leaving 0 for a missing or non-numeric value so that loading
        /// and saving are skipped.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    var tid = Request.QueryString["tid"];
                    int val;
                    if (!string.IsNullOrEmpty(tid) && Int32.TryParse(tid, out val))
                    {
                        _taskId = val;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The list must be filled before PopulateTaskSetting, because in ASP.NET setting
                // SelectedValue to a value with no matching item throws. On postbacks the items
                // are not re-added and rely on view state.
                LoadTokenizers();
                PopulateTaskSetting();
            }
        }

        private void LoadTokenizers()
        {
            tokenizers.Items.Add(new ListItem("standard", "standard"));
            tokenizers.Items.Add(new ListItem("whitespace", "whitespace"));
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                var settings = _schedulerService.GetTaskSettings(TaskId);

                // Defaults to "standard" when no tokenizer is stored.
                tokenizers.SelectedValue = settings.GetSettingValue("Tokenizer", "standard");
                // The flag is stored as bool.ToString text. bool.Parse accepts "True" or "False"
                // in any letter case and throws on anything else.
                enableSynonyms.Checked = bool.Parse(settings.GetSettingValue("UpdateSearchMappingEnableSynonyms", "False"));
            }
        }

        public override string Title
        {
            get { return "Task Settings - Update Search Mapping"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);
                    FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        switch (setting.SettingName)
                        {
                            case "Tokenizer":
                                setting.SettingValue = tokenizers.SelectedValue;
                                break;
                            case "UpdateSearchMappingEnableSynonyms":
                                // Writes "True" or "False", the form bool.Parse reads back on the
                                // next load.
                                setting.SettingValue = enableSynonyms.Checked.ToString();
                                break;
                        }
                    }

                    // No exception is caught here, so a failed write leaves the method before the
                    // success event is raised.
                    _schedulerService.UpdateTaskSettings(settings);
                    OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success,
                        "Update search mapping task settings saved.", true);
                }
            }
        }

        private void FillEmptySettings(VerticalPlatform.Core.Data.Collections.SettingCollections.TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("Tokenizer"))
            {
                var setting = new TaskSetting { SettingName = "Tokenizer", TaskId = TaskId };
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("UpdateSearchMappingEnableSynonyms"))
            {
                var setting = new TaskSetting { SettingName = "UpdateSearchMappingEnableSynonyms", TaskId = TaskId };
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
