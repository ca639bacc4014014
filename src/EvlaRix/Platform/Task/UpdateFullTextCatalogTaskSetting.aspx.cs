/*
 * Dialog that edits the one batch-size setting of a scheduled task whose id comes from the "tid"
 * query value. On first load it reads the task's stored settings and shows the batch size. On save
 * it reloads the settings, adds a blank entry if the batch size was never stored, copies the
 * trimmed text box value into it and writes the whole collection back through the scheduler
 * service. It then reports success, or a logged failure, to the dialog host.
 */
using System;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateFullTextCatalogTaskSetting : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Cached task id; it stays 0 until a positive id has been parsed from the query string.
        /// </summary>
        private int _taskId;
        private int TaskId
        {
            get
            {
                // The query string is read again whenever no positive id is cached. "?tid=42"
                // yields 42, while a missing or non-numeric "tid" leaves 0, which makes every load
                // and save below do nothing.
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

                var batchSize = settings.GetSettingValue("UpdateFullTextCatalogTaskBatchSize", string.Empty);
                // An empty or absent stored value leaves the text box with whatever the markup
                // gives it.
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Update Category Product"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);
                    // Adds a blank entry for a batch size that was never stored, so the loop below
                    // has something to assign to; without it the typed value would be dropped.
                    FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        switch (setting.SettingName)
                        {
                            case "UpdateFullTextCatalogTaskBatchSize":
                                // Stored as typed, minus surrounding spaces, so " 500 " becomes
                                // "500".
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success,
                            string.Format("Update full text catalog task '{0}' settings saved.", task.TaskName), true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        VerticalPlatform.Core.Log.Error(ex);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Failed,
                            string.Format("Update full text catalog task '{0}' settings save failed.", task.TaskName));
                    }
                }
            }
        }

        /// <summary>
        /// Creates the entry with only its name and this page's task id; OnSave fills in its value
        /// afterwards.
        /// </summary>
        private void FillEmptySettings(VerticalPlatform.Core.Data.Collections.SettingCollections.TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("UpdateFullTextCatalogTaskBatchSize"))
            {
                var setting = new TaskSetting { SettingName = "UpdateFullTextCatalogTaskBatchSize", TaskId = TaskId };
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
