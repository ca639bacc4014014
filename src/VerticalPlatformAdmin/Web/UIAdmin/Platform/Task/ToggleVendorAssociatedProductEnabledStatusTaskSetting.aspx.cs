/*
 * Edits the batch size setting of one scheduled task, chosen by the tid query-string value, inside
 * an admin dialog. On the first load it reads the task's stored settings and copies the batch size
 * into the text box. On save it reloads the settings, adds a blank entry if the task has none,
 * writes the trimmed text into it and passes the whole collection to the scheduler service. The
 * outcome is reported through OnDialogEvent, and a DataException from the update is logged instead
 * of thrown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class ToggleVendorAssociatedProductEnabledStatusTaskSetting : DialogBase
    {
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Only a positive id is cached, so 0 or a negative id makes each access parse the
                // query string again. For example, tid=42 yields 42, while tid=abc or a missing
                // tid keeps returning 0, and then PopulateTaskSetting and OnSave both do nothing.
                if (_taskId <= 0)
                {
                    string tid = Request.QueryString["tid"];

                    int taskId;

                    if (!string.IsNullOrEmpty(tid) && int.TryParse(tid, out taskId))
                    {
                        _taskId = taskId;
                    }
                }

                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling the box only on the first request keeps what the user typed when the page
            // posts back to save.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId <= 0)
            {
                return;
            }

            TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);
            string value = settings.GetSettingValue("TaskBatchSize", string.Empty);
            // An empty or missing stored value leaves the text box holding whatever the markup
            // gives it.
            if (!string.IsNullOrEmpty(value))
            {
                batchSizeTextBox.Text = value;
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Toggle Vendor Associated Product";
            }
        }

        public override void OnSave()
        {
            if (TaskId <= 0)
            {
                return;
            }

            VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

            if (task == null)
            {
                return;
            }

            TaskSettingCollection taskSettings = this._schedulerService.GetTaskSettings(TaskId);
            // This must run before the loop, because without a TaskBatchSize entry the switch has
            // nothing to write the typed value into, and that value would not be saved.
            FillEmptySettings(taskSettings);

            foreach (TaskSetting setting in taskSettings)
            {
                switch (setting.SettingName)
                {
                    case "TaskBatchSize":
                        // Trimming turns " 50 " into "50", and an empty box is stored as an empty
                        // string.
                        setting.SettingValue = batchSizeTextBox.Text.Trim();
                        break;
                }
            }

            // Only a DataException is caught and reported as a failure; any other exception from
            // the update escapes OnSave.
            try
            {
                _schedulerService.UpdateTaskSettings(taskSettings);
                OnDialogEvent(this, DialogEventResult.ActionSuccess, string.Format("Content rating task '{0}' settings saved.", task.TaskName), true);
            }
            catch (DataException exp)
            {
                Log.Error(exp);
                OnDialogEvent(this, DialogEventResult.ActionFailed, string.Format("Content rating task '{0}' settings save failed.", task.TaskName));
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("TaskBatchSize"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "TaskBatchSize";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }
    }
}
