/*
 * Code-behind for the dialog that edits two settings of the Elasticsearch index cleanup scheduler
 * task: a batch size and a flag for processing all products. The task id comes from the "tid"
 * query string. On a first GET with a positive id, the stored values are copied into the batchSize
 * text box and the forAllProductsCheck checkbox. On save both rows are created if missing and then
 * set, the flag as the strings "1" or "0". The whole collection is then persisted with
 * UpdateTaskSettings. A data-layer failure is logged and reported through OnDialogEvent.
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
    public partial class CleanupElasticSearchIndexTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Only a positive id is kept, so any missing or non-positive "tid" leads to a
                // fresh query string lookup on each access and a result of 0 or less.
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

            // Restricting the load to the first request keeps the user's checkbox and text edits
            // across the save postback.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            // A non-positive id skips the load, so both controls keep their markup defaults.
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                const string batchSizeKey = "CleanupElasticSearchIndexTaskBatchSize";

                // The local variable shares the control's name, which is why the assignment below
                // needs "this." to reach the text box.
                string batchSize = taskSettings.GetSettingValue(batchSizeKey, String.Empty);

                if (!String.IsNullOrEmpty(batchSize))
                {
                    this.batchSize.Text = batchSize;
                }

                const string forAllProductsKey = "CleanupElasticSearchIndexTaskForAllProducts";

                // The fallback "0" makes a missing flag read as unchecked.
                string forAllProductsValue = taskSettings.GetSettingValue(forAllProductsKey, "0");

                // The comparison is exact, so only "1" checks the box; a stored "true" or " 1"
                // leaves it unchecked.
                if (forAllProductsValue == "1")
                {
                    this.forAllProductsCheck.Checked = true;
                }
                else
                {
                    this.forAllProductsCheck.Checked = false;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Cleanup Elastic Search Index task"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);

                    // Both rows are ensured before the switch, so a first save stores the batch
                    // size and the flag even when neither existed.
                    FillEmptySettings(settings);

                    foreach (TaskSetting setting in settings)
                    {
                        switch (setting.SettingName)
                        {
                            case "CleanupElasticSearchIndexTaskBatchSize":
                                setting.SettingValue = batchSize.Text.Trim();
                                break;

                            // The checkbox is mapped back to the same "1"/"0" encoding that
                            // PopulateTaskSetting reads, so a save followed by a load round-trips
                            // the flag.
                            case "CleanupElasticSearchIndexTaskForAllProducts":
                                if (forAllProductsCheck.Checked)
                                {
                                    setting.SettingValue = "1";
                                }
                                else
                                {
                                    setting.SettingValue = "0";
                                }
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);

                        OnDialogEvent(this, DialogEventResult.Update, "Cleanup Elastic Search Index task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Cleanup Elastic Search Index task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// The two checks are independent, so a task that has only one of the rows gets just the
        /// other one added.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("CleanupElasticSearchIndexTaskBatchSize"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "CleanupElasticSearchIndexTaskBatchSize";
                setting.TaskId = TaskId;

                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("CleanupElasticSearchIndexTaskForAllProducts"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "CleanupElasticSearchIndexTaskForAllProducts";
                setting.TaskId = TaskId;

                taskSettings.Add(setting);
            }
        }
    }
}
