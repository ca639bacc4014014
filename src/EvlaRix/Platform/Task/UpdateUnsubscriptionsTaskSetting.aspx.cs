/*
 * Dialog that edits three text settings of a scheduled task: days of interest, a depreciation
 * window and a batch size, with the task id read from the "tid" query value. On first load each
 * stored non-empty value is copied into its text box. On save the stored settings are reloaded,
 * blank entries are added for any that were never stored, each is set from its trimmed text box
 * and the collection is written back. Data errors are logged and reported to the dialog host.
 */
using System;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateUnsubscriptionsTaskSetting : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Lazily parses "tid": "?tid=7" gives 7, while a missing or non-numeric value gives 0 and
        /// turns load and save into no-ops.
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

                // Each of the three values below replaces the text box content only when the
                // stored value is non-empty.
                var daysOfInterest = settings.GetSettingValue("UpdateUnsubscriptionsTaskDaysOfInterest", string.Empty);
                if (!string.IsNullOrEmpty(daysOfInterest))
                {
                    txtDaysOfInterest.Text = daysOfInterest;
                }

                // This key is read, written and filled under the exact name "DepreciationWindow",
                // so all three places must stay in step.
                var tempDepreciationWindow = settings.GetSettingValue("DepreciationWindow", string.Empty);
                if (!string.IsNullOrEmpty(tempDepreciationWindow))
                {
                    depreciationWindow.Text = tempDepreciationWindow;
                }

                var tempBatchSize = settings.GetSettingValue("UpdateUnsubscriptionsTaskBatchSize", string.Empty);
                if (!string.IsNullOrEmpty(tempBatchSize))
                {
                    batchSize.Text = tempBatchSize;
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Update Unsubscriptions"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);
                    // Blank entries for missing settings give the switch below a target; otherwise
                    // a value for a setting that was never stored would not be saved.
                    FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        // Settings with other names in the collection are left untouched and
                        // written back unchanged.
                        switch (setting.SettingName)
                        {
                            case "UpdateUnsubscriptionsTaskDaysOfInterest":
                                setting.SettingValue = txtDaysOfInterest.Text.Trim();
                                break;
                            case "DepreciationWindow":
                                setting.SettingValue = depreciationWindow.Text.Trim();
                                break;
                            case "UpdateUnsubscriptionsTaskBatchSize":
                                setting.SettingValue = batchSize.Text.Trim();
                                break;

                        }
                    }

                    // Only the core DataException is handled here: it is logged, and a failure
                    // event is raised in place of the success one.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success,
                            string.Format("Update unsubscriptions task '{0}' settings saved.", task.TaskName), true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        VerticalPlatform.Core.Log.Error(ex);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Failed,
                            string.Format("Update unsubscriptions task '{0}' settings save failed.", task.TaskName));
                    }
                }
            }
        }

        private void FillEmptySettings(VerticalPlatform.Core.Data.Collections.SettingCollections.TaskSettingCollection taskSettings)
        {
            // Each check adds an entry carrying this page's task id only when no setting of that
            // name exists, so a setting already stored is not added again.
            if (!taskSettings.HasSetting("DepreciationWindow"))
            {
                var setting = new TaskSetting { SettingName = "DepreciationWindow", TaskId = TaskId };
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("UpdateUnsubscriptionsTaskDaysOfInterest"))
            {
                var setting = new TaskSetting { SettingName = "UpdateUnsubscriptionsTaskDaysOfInterest", TaskId = TaskId };
                taskSettings.Add(setting);
            }
            if (!taskSettings.HasSetting("UpdateUnsubscriptionsTaskBatchSize"))
            {
                var setting = new TaskSetting { SettingName = "UpdateUnsubscriptionsTaskBatchSize", TaskId = TaskId };
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
