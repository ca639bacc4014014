/*
 * Code-behind for the search options report task dialog, which edits a setting named
 * "TaskBatchSize" for the scheduler task given by "tid". The first request scans the task's
 * settings and copies that value into the batchSize text box. On save, AddSetting either finds or
 * creates the row and sets it to the trimmed input in one step. The collection is then saved and a
 * success event is raised.
 */
using System;
using System.Linq;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class CreateSearchOptionsReportTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Unlike the other checks, this one tests for exactly 0, so a negative parsed
                // "tid" such as -4 is cached. A missing or non-numeric "tid" is re-read on each
                // access.
                if (_taskId == 0)
                {
                    var taskId = Request.QueryString["tid"];

                    int id = 0;

                    if (!String.IsNullOrEmpty(taskId) && Int32.TryParse(taskId, out id))
                    {
                        _taskId = id;
                    }
                }

                return _taskId;
            }
        }

        public override string Title
        {
            get { return "Task Settings - Create Search Options Report"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Every row is visited. If "TaskBatchSize" appears more than once, the last one
                // wins, and an empty stored value blanks the box.
                foreach (var setting in _schedulerService.GetTaskSettings(TaskId))
                {
                    switch (setting.SettingName) 
                    {
                        case "TaskBatchSize":
                            this.batchSize.Text = setting.SettingValue;
                            break;
                    }
                }
            }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);

                    AddSetting(settings, "TaskBatchSize", batchSize.Text.Trim());

                    // There is no try/catch around this call, so an exception from
                    // UpdateTaskSettings leaves OnSave before the event below is raised.
                    _schedulerService.UpdateTaskSettings(settings);

                    OnDialogEvent(this, DialogEventResult.Update, $"Create Search Options Report Task '{task.TaskName}' Settings Saved Successfully.", true);
                }
            }
        }

        /// <summary>
        /// AddSetting works as an upsert: a new row gets the task id and is appended, and an
        /// existing row is taken as the first whose name matches exactly. In both cases the value
        /// is assigned afterwards, so "  250 " becomes "250" whether or not the row existed.
        /// </summary>
        private void AddSetting(TaskSettingCollection taskSettings, string settingName, string settingValue)
        {
            TaskSetting setting = null;

            if (!taskSettings.HasSetting(settingName))
            {
                setting = new TaskSetting();
                setting.SettingName = settingName;
                setting.TaskId = TaskId;

                taskSettings.Add(setting);
            }
            else
            {
                setting = taskSettings.FirstOrDefault(s => s.SettingName == settingName);
            }

            setting.SettingValue = settingValue;
        }
    }
}
