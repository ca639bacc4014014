/*
 * Dialog that edits the batch-size setting of a scheduled task, taking the task id from the "tid"
 * query value. First load shows the stored batch size when it is non-empty. Saving reloads the
 * settings, adds a blank batch-size entry if none is stored, copies the trimmed text box value
 * into it and writes the collection back, logging a DataException and reporting it as a failure.
 */
using System;
using System.Data;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateVendorProductRanksTaskSetting : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Returns 0 when "tid" is missing or not a number, which skips both loading and saving; a
        /// positive parsed id is cached for the rest of the request.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    var tid = Request.QueryString["tid"];
                    int val;
                    if (!string.IsNullOrEmpty(tid) && Int32.TryParse(tid, out val))
                    {
                        _taskId = val;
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

            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                var settings = _schedulerService.GetTaskSettings(TaskId);
                
                var tempBatchSize = settings.GetSettingValue("UpdateVendorProductRanksTaskBatchSize", string.Empty);
                // Leaves the text box unchanged when nothing is stored for the batch size.
                if (!string.IsNullOrEmpty(tempBatchSize))
                {
                    batchSizeText.Text = tempBatchSize;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Update Vendor Product Ranks task"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);
                    // Ensures the batch-size entry exists, so the value typed in the box is saved
                    // even for a task that never had one.
                    FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        switch (setting.SettingName)
                        {
                            case "UpdateVendorProductRanksTaskBatchSize":
                                setting.SettingValue = batchSizeText.Text.Trim();
                                break;
                        }
                    }

                    // The handler catches System.Data.DataException, the type brought in by the
                    // using directive for System.Data. Other exceptions pass to the caller without
                    // a dialog event.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success,
                            string.Format("Update Vendor Product Ranks task '{0}' settings saved.", task.TaskName), true);
                    }
                    catch (DataException ex)
                    {
                        VerticalPlatform.Core.Log.Error(ex);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Failed,
                            string.Format("Update Vendor Product Ranks task '{0}' settings save failed.", task.TaskName));
                    }
                }
            }
        }

        /// <summary>
        /// Creates the entry with only its name and this page's task id; its value is filled by the
        /// loop in OnSave.
        /// </summary>
        private void FillEmptySettings(VerticalPlatform.Core.Data.Collections.SettingCollections.TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("UpdateVendorProductRanksTaskBatchSize"))
            {
                var setting = new TaskSetting { SettingName = "UpdateVendorProductRanksTaskBatchSize", TaskId = TaskId };
                taskSettings.Add(setting);
            }
        }
    }
}
