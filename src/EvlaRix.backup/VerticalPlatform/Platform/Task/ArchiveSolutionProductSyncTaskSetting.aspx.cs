/*
 * Code-behind for a dialog that edits the product sync batch size setting of the scheduler task
 * named by the "tid" query string. The first GET request shows the stored value in txtBatchSize.
 * On save the task and its settings are loaded again, and a missing batch size row is added so the
 * value can be written. That row is set from the trimmed text box and the collection is persisted
 * with UpdateTaskSettings. Success or a data-layer failure is passed to the dialog host via
 * OnDialogEvent.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class ArchiveSolutionProductSyncTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        public override string Title
        {
            get { return "Task Settings - Archive Solution ProductSync Task Settings"; }
        }

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Only a positive cached id ends re-parsing. For example, "tid=0" or "tid=-3" is
                // read again from the query string on every access, while "tid=17" is parsed once.
                if (_taskId <= 0)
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

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Postbacks skip this, so the user's edit is not replaced by the stored value before
            // it is saved.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            var taskSettings = _schedulerService.GetTaskSettings(TaskId);

            const string key = "ProductSyncTaskBatchSize";

            // String.Empty is passed as the fallback, and the check below then leaves the box
            // untouched when no value exists.
            string targetProductSyncTaskBatchSize = taskSettings.GetSettingValue(key, string.Empty);

            if (!String.IsNullOrEmpty(targetProductSyncTaskBatchSize))
            {
                txtBatchSize.Text = targetProductSyncTaskBatchSize;
            }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = this._schedulerService.GetTask(this.TaskId);

                if (task != null)
                {
                    var settings = this._schedulerService.GetTaskSettings(this.TaskId);

                    // This must run before the loop, because the loop only updates rows already in
                    // the collection.
                    this.FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        // Every row carrying this name gets the same value; the trimmed text is
                        // stored as typed, with no numeric check.
                        if (setting.SettingName == "ProductSyncTaskBatchSize")
                        {
                            setting.SettingValue = this.txtBatchSize.Text.Trim();
                        }
                    }

                    try
                    {
                        this._schedulerService.UpdateTaskSettings(settings);

                        this.OnDialogEvent(this, DialogEventResult.Update, $"Update product Display status task '{task.TaskName}' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        Log.Error(ex);

                        this.OnDialogEvent(this, DialogEventResult.Error, $"Update product Display status task '{task.TaskName}' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ProductSyncTaskBatchSize"))
            {
                var setting = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting
                {
                    SettingName = "ProductSyncTaskBatchSize",
                    TaskId = this.TaskId
                };

                taskSettings.Add(setting);
            }
        }
    }
}
