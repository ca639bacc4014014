/*
 * Edits the batch-size setting of a scheduled content rating task in an admin dialog, with the
 * task id taken from the "tid" query string. On the first request the stored value is loaded into
 * the text box. On save the settings are reread, the batch-size entry is created if missing,
 * overwritten with the trimmed text and written back through the scheduler service. The dialog
 * then reports success or a data failure.
 */
using System;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.Platform.Task
{
    public partial class CreateContentRatingTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Parses "tid" once and caches it. A missing, non-numeric or non-positive value leaves the
        /// cache at or below zero, so the query string is read again on each access and callers
        /// never see a positive id. For example "tid=42" yields 42, while "tid=abc" yields 0.
        /// </summary>
        private int TaskId
        {
            get
            {

                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];
                    int parsedTaskId = 0;
                    if (!String.IsNullOrEmpty(taskId) && int.TryParse(taskId, out parsedTaskId))
                    {
                        _taskId = parsedTaskId;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filling the form only on the first request keeps the text the user typed when the
            // form posts back.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                string setting = taskSettings.GetSettingValue("TaskBatchSize", string.Empty);
                // An absent or empty stored value leaves the text box's existing text untouched.
                if (!string.IsNullOrEmpty(setting))
                {
                    txtBatchSize.Text = setting;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Content Rating"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Adding the entry first guarantees the loop below has a TaskBatchSize setting
                    // to write into, so a task with no stored batch size still gets one saved.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting setting in taskSettings)
                    {
                        switch (setting.SettingName)
                        {
                            case "TaskBatchSize":
                                // The trimmed text is stored as typed; no numeric check happens
                                // here.
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    // Only a DataException is caught and turned into an error event; any other
                    // exception leaves this method.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        string message = "Content rating task '" + task.TaskName + "' settings saved.";
                        OnDialogEvent(this, DialogEventResult.Close, message, true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        string error = "Content rating task '" + task.TaskName + "' settings save failed.";
                        OnDialogEvent(this, DialogEventResult.Error, error);
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("TaskBatchSize"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "TaskBatchSize";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
