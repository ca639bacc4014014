/*
 * Code-behind for the settings dialog of the article change tracking task, which edits one batch
 * size value for the task id taken from the "tid" query string. On a first GET the stored value is
 * shown in txtBatchSize. Postbacks leave the box alone, so OnSave sees what the user entered.
 * OnSave fetches the task and its settings, adds a batch size row if the task has none, writes the
 * trimmed input into it and saves the collection. A DataException during the save is logged and
 * reported as an error event instead of a success.
 */
using System;
using System.Web;
using System.Web.UI;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class ArticleChangeTrackingTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        public override string Title
        {
            get { return "Task Settings - Article Change Tracking Task Settings"; }
        }

        private int _taskId;

        /// <summary>
        /// The lazy getter caches only when the parsed id is positive; otherwise each call repeats
        /// the query string lookup and TryParse, returning 0 for text such as "x1".
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];

                    int id = 0;

                    if (!String.IsNullOrEmpty(taskId) && Int32.TryParse(taskId, out id))
                    {
                        _taskId = id;
                    }
                }

                return _taskId;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The load is skipped on postback so the stored value cannot overwrite the user's
            // unsaved edit.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            // The collection is requested with whatever TaskId yields, including 0 when "tid" is
            // absent, because this method has no id check.
            TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

            const string key = "ArticleChangeTrackingTaskBatchSize";

            string targetProductChangeTrackingTaskBatchSize = taskSettings.GetSettingValue(key, String.Empty);

            // An empty string means no stored value, and the text box then keeps its markup
            // default.
            if (!String.IsNullOrEmpty(targetProductChangeTrackingTaskBatchSize))
            {
                txtBatchSize.Text = targetProductChangeTrackingTaskBatchSize;
            }
        }

        public override void OnSave()
        {
            // The save needs both a positive id and an existing task; otherwise the method returns
            // without any dialog event.
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);

                    // The missing-row case is handled first, so the assignment loop below always
                    // finds a batch size row to fill.
                    FillEmptySettings(settings);

                    foreach (VerticalPlatform.Core.Data.Entities.Settings.TaskSetting setting in settings)
                    {
                        if (setting.SettingName == "ArticleChangeTrackingTaskBatchSize")
                        {
                            // Input is trimmed, so "  500 " is saved as "500", but it is not
                            // parsed, and non-numeric text is saved as typed.
                            setting.SettingValue = txtBatchSize.Text.Trim();
                        }
                    }

                    try
                    {
                        // All rows in the collection, changed or not, are passed back in this
                        // single call.
                        _schedulerService.UpdateTaskSettings(settings);

                        OnDialogEvent(this, DialogEventResult.Update, "Update article change tracking task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        // The exception is logged before the error event so the failure detail is
                        // kept even though the user sees only a short message.
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Update article change tracking task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ArticleChangeTrackingTaskBatchSize"))
            {
                VerticalPlatform.Core.Data.Entities.Settings.TaskSetting setting = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
                setting.SettingName = "ArticleChangeTrackingTaskBatchSize";
                setting.TaskId = TaskId;

                taskSettings.Add(setting);
            }
        }
    }
}
