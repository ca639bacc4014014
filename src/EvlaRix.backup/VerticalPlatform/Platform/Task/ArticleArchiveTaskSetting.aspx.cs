/*
 * Code-behind for the article archive task settings dialog, which edits a single batch size value
 * for the scheduler task given by "tid". The first request loads the stored batch size into
 * txtBatchSize, but only for a positive task id. Saving re-reads the task and its setting
 * collection and ensures the batch size row exists. It then assigns the trimmed text box value and
 * writes every row back through UpdateTaskSettings. RefreshParentOnClose is fixed at false for
 * this dialog.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class ArticleArchiveTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // A value at or below zero is treated as not yet known, so a missing, non-numeric
                // or non-positive "tid" is parsed again on each access and never cached.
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only the first request loads stored values, so after a postback the text box still
            // holds the user's input when OnSave reads it.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            // Without a positive id no settings are requested, and the box keeps its markup
            // default.
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                const string key = "ArticleArchiveTaskBatchSize";

                string targetBatchSize = taskSettings.GetSettingValue(key, String.Empty);

                if (!String.IsNullOrEmpty(targetBatchSize))
                {
                    txtBatchSize.Text = targetBatchSize;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Article archive"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);

                    // This adds the row when the task has no stored batch size, so the switch
                    // below has a row to write to on a first save.
                    FillEmptySettings(settings);

                    foreach (TaskSetting setting in settings)
                    {
                        // Only rows named "ArticleArchiveTaskBatchSize" are changed; any other
                        // settings the task holds are sent back unchanged in the same update.
                        switch (setting.SettingName)
                        {
                            case "ArticleArchiveTaskBatchSize":
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);

                        // The trailing true is passed only on success; the failure call below
                        // omits it.
                        OnDialogEvent(this, DialogEventResult.Update, "Article archive task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Article archive task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ArticleArchiveTaskBatchSize"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "ArticleArchiveTaskBatchSize";
                setting.TaskId = TaskId;

                taskSettings.Add(setting);
            }
        }

        /// <summary>
        /// Unlike the other settings dialogs here, this one overrides the base value to always
        /// return false.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
