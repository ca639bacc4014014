/*
 * Backs a dialog that shows and edits the one stored setting, LogEntryDaysOfInterest, of a
 * scheduler task picked by the tid query string. On the first request the stored value is copied
 * into the text box. On save the task's settings are loaded, the setting entry is added if
 * missing, its value is replaced by the trimmed text, and the whole collection is written back
 * through the scheduler service. The save result, success or failure, is reported through
 * OnDialogEvent, and nothing happens when the id is missing, unparsable or names no task.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    using VerticalPlatform.Core.Services;

    /// <summary>
    /// Clear log entries task setting form page.
    /// </summary>
    public partial class ClearLogEntriesTaskSetting : DialogBase
    {
        /// <summary>
        /// Scheduler service.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Task Id.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Gets task ID.
        /// </summary>
        private int TaskId
        {
            get
            {
                // Parsing repeats on each access until a positive id has been cached. For example
                // tid=12 gives 12, while tid=abc or no tid gives 0, which makes loading and saving
                // do nothing.
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];
                    int id = 0;
                    if (!string.IsNullOrEmpty(taskId))
                    {
                        if (int.TryParse(taskId, out id))
                        {
                            _taskId = id;
                        }
                    }
                }

                return _taskId;
            }
        }

        #region Page Events

        /// <summary>
        /// Event raised to load the page.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling only on the first request keeps a posted-back edit from being overwritten by
            // the stored value before OnSave reads it.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        #endregion Page Events

        #region Helpers

        /// <summary>
        /// Populate the task settings.
        /// </summary>
        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                string logEntryDaysOfInterest = taskSettings.GetSettingValue("LogEntryDaysOfInterest", string.Empty);

                // An empty or absent stored value leaves the text box with whatever the markup
                // gives it.
                if (!string.IsNullOrEmpty(logEntryDaysOfInterest))
                {
                    txtDaysOfInterest.Text = logEntryDaysOfInterest;
                }
            }
        }
        #endregion

        #region DialogPage Override

        /// <summary>
        /// Gets the title for the dialog.
        /// </summary>
        public override string Title
        {
            get { return "Task Settings - Clear Log Entries"; }
        }

        /// <summary>
        /// Save the task settings.
        /// </summary>
        public override void OnSave()
        {
            if (TaskId > 0)
            {
                Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Adding the entry first makes sure the loop below has a
                    // LogEntryDaysOfInterest setting to write into when the task has never stored
                    // one.
                    FillEmptySettings(taskSettings);
                    foreach (TaskSetting taskSetting in taskSettings)
                    {
                        switch (taskSetting.SettingName)
                        {
                            case "LogEntryDaysOfInterest":
                                // The trimmed text is stored as entered; this page does not check
                                // that it is a number.
                                taskSetting.SettingValue = txtDaysOfInterest.Text.Trim();
                                break;
                        }
                    }

                    // Only a DataException is caught and logged as a failed save; any other
                    // exception leaves this method.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Closed, "Clear log entries task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Clear log entries task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Fill empty task settings.
        /// </summary>
        /// <param name="taskSettings">The task settings.</param>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            // The new entry carries only the name and task id; its value is set later by OnSave.
            if (!taskSettings.HasSetting("LogEntryDaysOfInterest"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "LogEntryDaysOfInterest";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }
        }

        /// <summary>
        /// Refresh parent page when popup is closed.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
