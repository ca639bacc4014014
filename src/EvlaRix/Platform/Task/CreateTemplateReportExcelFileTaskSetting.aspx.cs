/*
 * Edits the download path and batch size of a scheduler task that creates a template report Excel
 * file, inside an admin dialog keyed by the tid query value. On the first request the stored
 * values fill the two boxes. On save the settings are reloaded, either of the two rows that is
 * missing is added, both are overwritten with the trimmed box text, and the collection is written
 * back through SchedulerService. The outcome is reported through OnDialogEvent.
 */
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public class CreateTemplateReportExcelFileTaskSetting : DialogBase
    {
        protected TextBox txtDownloadPath;
        protected RequiredFieldValidator rfvDownloadPath;
        protected TextBox txtBatchSize;
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _taskId;

        /// <summary>
        /// Parses tid from the query string and caches it in _taskId, so ?tid=5 gives 5. A missing
        /// or non-numeric tid gives 0, and a value of 0 or less is read again on each access.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];

                    int tid;
                    if (!string.IsNullOrEmpty(taskId) && int.TryParse(taskId, out tid))
                    {
                        _taskId = tid;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);

            // Populating only on the first request stops a postback from overwriting what the user
            // entered.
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

                // A blank stored path leaves the box's markup default.
                var downLoadFilePath = taskSettings.GetSettingValue(TaskSetting.ProductTemplateExcelDownLoadPath, string.Empty);
                if (!string.IsNullOrEmpty(downLoadFilePath))
                {
                    txtDownloadPath.Text = downLoadFilePath;
                }

                // Read by the literal name "TaskBatchSize" with no default argument; an empty
                // result leaves the box unchanged.
                var batchSize = taskSettings.GetSettingValue("TaskBatchSize");
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }
            }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                // The settings are loaded and completed before the task is checked, so the added
                // rows exist only in memory and are saved only inside the null check below.
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                FillEmptySettings(taskSettings);

                if (task != null)
                {                                        
                    // Only the two names handled here get new values; the switch has no default,
                    // so every other setting in the collection is saved unchanged.
                    foreach (TaskSetting taskSetting in taskSettings)
                    {
                        switch (taskSetting.SettingName)
                        {
                            case TaskSetting.ProductTemplateExcelDownLoadPath:
                                taskSetting.SettingValue = txtDownloadPath.Text.Trim();
                                break;
                            case TaskSetting.TaskBatchSize:
                                // The trimmed text is stored as entered, so an empty box stores an
                                // empty string.
                                taskSetting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Create template report excel file task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException exception)
                    {
                        VerticalPlatform.Core.Log.Error(exception);
                        OnDialogEvent(this,
                                      DialogEventResult.Error, 
                                      "Create template report excel file task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Each of the two settings that is not yet stored gets a new row with its name and TaskId,
        /// and OnSave fills in the value. HasSetting keeps an existing name from being added twice.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting(TaskSetting.ProductTemplateExcelDownLoadPath))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.ProductTemplateExcelDownLoadPath;
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting(TaskSetting.TaskBatchSize))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.TaskBatchSize;
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Create Template Report Excel File";
            }
        }
    }
}
