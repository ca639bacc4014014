/*
 * Lets an admin view and edit three stored settings of one scheduled task, a batch size, a CSV
 * size and an S3 bucket URL, in a dialog. The task is picked by the "tid" query-string value,
 * which TaskId parses once and caches for the rest of the request. On the first load the text
 * boxes are filled from the stored settings. On save, any setting not yet stored is added first,
 * and then each of the three takes its trimmed text-box value before the whole collection is
 * written back through the scheduler service.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class GenarateProductReportForRalnerenTaskSetting : DialogBase
    {
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Holds the parsed "tid" value, and 0 until TaskId has parsed one successfully.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Gets the TaskId as passed on PopupControl
        /// </summary>
        private int TaskId
        {
            get
            {
                // Zero means nothing cached yet, so a missing or unparsable "tid" is read again on
                // every access. A negative id is cached too, but the TaskId > 0 checks then skip
                // all loading and saving.
                if (this._taskId == 0)
                {
                    string taskIdString = base.Request.QueryString["tid"];
                    int taskId;

                    if (!string.IsNullOrEmpty(taskIdString) && Int32.TryParse(taskIdString, out taskId))
                    {
                        this._taskId = taskId;
                    }
                }

                return _taskId;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Populate list and control values
            if (!base.IsPostBack)
            {
                // Runs only on the first request, so on a postback the values the user typed are
                // not replaced by the stored ones before OnSave reads them.
                this.PopulateTaskSetting();
            }
        }

        /// <summary>
        /// Populate the values of the task settings.
        /// </summary>
        private void PopulateTaskSetting()
        {
            // Without a valid task id the dialog keeps the text boxes as the markup defines them.
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                // An empty default stands for a missing setting, and the text box is only set when
                // a value was found, so a missing or empty setting leaves the markup's text in
                // place.
                var batchSizeInput = taskSettings.GetSettingValue("GenerateProductReportForTalmelorTaskBatchSize", string.Empty);
                if (!string.IsNullOrEmpty(batchSizeInput)) { batchSize.Text = batchSizeInput; }

                var csvSizeInput = taskSettings.GetSettingValue("GenerateProductReportForTalmelorTaskCsvSize", string.Empty);
                if (!string.IsNullOrEmpty(csvSizeInput)) { csvSize.Text = csvSizeInput; }

                var s3BucketUrlInput = taskSettings.GetSettingValue("GenerateProductReportForTalmelorTaskS3BucketUrl", string.Empty);
                if (!string.IsNullOrEmpty(s3BucketUrlInput)) { s3BucketUrl.Text = s3BucketUrlInput; }
            }
        }

        /// <summary>
        /// Gets the Dialog Box Title.
        /// </summary>
        public override string Title
        {
            get { return "Task Settings - Genarate Product Report For Ralneren task"; }
        }

        /// <summary>
        /// Implement save operation for derived class.
        /// </summary>
        public override void OnSave()
        {
            // Nothing is saved and no dialog event is raised when the id is not positive or no
            // task with that id exists.
            if (this.TaskId > 0)
            {
                // Get the current information.
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(this.TaskId);

                if (task != null)
                {
                    // Update admin task settings for the task.
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(this.TaskId);
                    // This must run before the loop, because the loop only updates settings that
                    // are already in the collection. Without it, a setting that was never stored
                    // would silently drop the user's input.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting setting in taskSettings)
                    {
                        // Setting names are matched exactly and case-sensitively; any other
                        // settings the task has stay as they are.
                        switch (setting.SettingName)
                        {
                            case "GenerateProductReportForTalmelorTaskBatchSize":
                                // Trimming means an input of "  500 " is stored as "500".
                                // Whitespace-only input is stored as an empty value.
                                setting.SettingValue = batchSize.Text.Trim();
                                break;
                            case "GenerateProductReportForTalmelorTaskCsvSize":
                                setting.SettingValue = csvSize.Text.Trim();
                                break;
                            case "GenerateProductReportForTalmelorTaskS3BucketUrl":
                                setting.SettingValue = s3BucketUrl.Text.Trim();
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);

                        // The closing flag is passed only on success, so after a failure the
                        // dialog is reported Failed and the user's input remains on the form.
                        base.OnDialogEvent(this, DialogEventResult.Ok, $"Generate Product Report for Talmelor task '{task.TaskName}' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);

                        base.OnDialogEvent(this, DialogEventResult.Failed, $"Generate Product Report for Talmelor task '{task.TaskName}' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// This will populate empty setting (if no config setting for the task specified).
        /// </summary>
        /// <param name="taskSettings">The task settings.</param>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            // Each added setting carries only its name and this TaskId, with no value. OnSave
            // assigns the value right after this returns.
            if (!taskSettings.HasSetting("GenerateProductReportForTalmelorTaskBatchSize"))
            {
                var settingBatchSize = new TaskSetting();
                settingBatchSize.SettingName = "GenerateProductReportForTalmelorTaskBatchSize";
                settingBatchSize.TaskId = TaskId;

                taskSettings.Add(settingBatchSize);
            }

            if (!taskSettings.HasSetting("GenerateProductReportForTalmelorTaskCsvSize"))
            {
                var settingCsvSize = new TaskSetting();
                settingCsvSize.SettingName = "GenerateProductReportForTalmelorTaskCsvSize";
                settingCsvSize.TaskId = TaskId;

                taskSettings.Add(settingCsvSize);
            }

            if (!taskSettings.HasSetting("GenerateProductReportForTalmelorTaskS3BucketUrl"))
            {
                var settingS3BucketUrl = new TaskSetting();
                settingS3BucketUrl.SettingName = "GenerateProductReportForTalmelorTaskS3BucketUrl";
                settingS3BucketUrl.TaskId = TaskId;

                taskSettings.Add(settingS3BucketUrl);
            }
        }
    }
}
