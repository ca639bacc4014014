/*
 * Edits two settings of a scheduled segment recipients report task: a download path and a batch
 * size for the Excel download, both held as plain text. The task id comes from the "tid" query
 * string, and the first request copies any stored non-empty values into the text boxes. On save,
 * both settings are created if missing, overwritten with the trimmed text and written back through
 * the scheduler service. The dialog then reports success or a data failure.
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
    public partial class CreateSegmentRecipientsReportTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Parses "tid" once and caches it. A missing, non-numeric or non-positive value is re-read
        /// on every access and yields no positive id, so the dialog neither loads nor saves
        /// anything.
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

                // Each value is copied only when non-empty, so a missing or blank setting leaves
                // its text box as it was.
                string downLoadPath = taskSettings.GetSettingValue("CreateSegmentRecipientsReportDownloadPath", string.Empty);
                if (!string.IsNullOrEmpty(downLoadPath))
                {
                    txtDownloadPath.Text = downLoadPath;
                }

                string settingValue = taskSettings.GetSettingValue("DownloadExcelBatchSize", string.Empty);
                if (!string.IsNullOrEmpty(settingValue))
                {
                    txtBatchSize.Text = settingValue;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Create Segment Recipients Report"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Both entries must exist before the loop, or a task lacking either setting
                    // would not get it saved.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting setting in taskSettings)
                    {
                        switch (setting.SettingName)
                        {
                            case "CreateSegmentRecipientsReportDownloadPath":
                                // Values are stored trimmed and otherwise as typed: the path is
                                // not tested for existence and the batch size is not parsed as a
                                // number.
                                setting.SettingValue = txtDownloadPath.Text.Trim();
                                break;
                            case "DownloadExcelBatchSize":
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    // Only a DataException is caught and turned into an error event; any other
                    // exception leaves this method.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Close, "Create segment recipients report task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Create segment recipients task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("CreateSegmentRecipientsReportDownloadPath"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "CreateSegmentRecipientsReportDownloadPath";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }

            if (!taskSettings.HasSetting("DownloadExcelBatchSize"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "DownloadExcelBatchSize";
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
