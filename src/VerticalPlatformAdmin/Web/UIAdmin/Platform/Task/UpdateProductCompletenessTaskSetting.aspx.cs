/*
 * Edits the batch size setting of one scheduled task, chosen by the tid query-string value, in an
 * admin dialog. The first load copies the stored batch size into the text box. Saving reloads the
 * task's settings, adds a blank batch-size entry when none exists, sets it to the trimmed text and
 * sends the whole collection to the scheduler service. Success or a DataException failure is
 * reported through OnDialogEvent, and the failure is also logged.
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
    public partial class UpdateProductCompletenessTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Only a positive id is cached; a missing, unparsable or non-positive tid leaves
                // 0, so the query string is read again on the next access and both loading and
                // saving return early.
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

            // Loading only on the first request keeps the user's typed value when the save posts
            // back.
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
            string value = settings.GetSettingValue("UpdateProductCompletenessTaskBatchSize", string.Empty);
            // An empty or absent stored value leaves the text box at its markup default.
            if (!string.IsNullOrEmpty(value))
            {
                txtBatchSize.Text = value;
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Update Product Completeness";
            }
        }

        public override void OnSave()
        {
            if (TaskId <= 0)
            {
                return;
            }

            // The task is needed only to check it exists and for its name in the messages; if it
            // is missing, the save stops without reporting anything.
            VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

            if (task == null)
            {
                return;
            }

            TaskSettingCollection taskSettings = this._schedulerService.GetTaskSettings(TaskId);
            // This must precede the loop, since a task with no batch-size entry would otherwise
            // give the switch nothing to assign and the typed value would be lost.
            FillEmptySettings(taskSettings);

            foreach (TaskSetting setting in taskSettings)
            {
                switch (setting.SettingName)
                {
                    case "UpdateProductCompletenessTaskBatchSize":
                        // Trimming stores " 200 " as "200", and an empty box is saved as an empty
                        // string.
                        setting.SettingValue = txtBatchSize.Text.Trim();
                        break;
                }
            }

            // Only a DataException is handled here; other exceptions from the update propagate out
            // of OnSave.
            try
            {
                _schedulerService.UpdateTaskSettings(taskSettings);
                OnDialogEvent(this, DialogEventResult.ActionSuccess, string.Format("Update product completeness task '{0}' settings saved.", task.TaskName), true);
            }
            catch (DataException exp)
            {
                Log.Error(exp);
                OnDialogEvent(this, DialogEventResult.ActionFailed, string.Format("Update product completeness task '{0}' settings save failed.", task.TaskName));
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("UpdateProductCompletenessTaskBatchSize"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "UpdateProductCompletenessTaskBatchSize";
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
