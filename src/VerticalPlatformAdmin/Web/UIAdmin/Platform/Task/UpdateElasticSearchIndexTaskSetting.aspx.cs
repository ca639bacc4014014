/*
 * Edits four settings of one scheduled task, chosen by the tid query-string value, in an admin
 * dialog: batch size, server node, retry count and thread size, each bound to its own text box. On
 * the first load each stored value is copied into its box. On save the settings are reloaded, any
 * of the four that are absent are added blank, each of the four gets the trimmed text of its box,
 * and the whole collection goes to the scheduler service in one update. The result is reported
 * through OnDialogEvent, and a DataException is logged rather than thrown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateElasticSearchIndexTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;

        private int TaskId
        {
            get
            {
                // Only a positive id is cached, so a missing, unparsable or non-positive tid is
                // parsed again on every access and keeps yielding 0, which makes loading and
                // saving return early.
                if (_taskId <= 0)
                {
                    string tid = Request.QueryString["tid"];

                    int taskId;

                    if (!string.IsNullOrEmpty(tid) && int.TryParse(tid, out taskId))
                    {
                        _taskId = taskId;
                    }
                }

                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Loading only on the first request keeps the values the user typed when the page
            // posts back to save.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId <= 0)
            {
                return;
            }
            // Each of the four keys is read on its own, so a task that holds only a retry count
            // fills that box and leaves the other three at their markup defaults.
            TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);
            string value = settings.GetSettingValue("UpdateElasticSearchIndexTaskBatchSize", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                txtBatchSize.Text = value;
            }
            string value1 = settings.GetSettingValue("UpdateElasticSearchIndexTaskServerNode", string.Empty);
            if (!string.IsNullOrEmpty(value1))
            {
                txtNode.Text = value1;
            }
            string value2 = settings.GetSettingValue("UpdateElasticSearchIndexRetryCount", string.Empty);
            if (!string.IsNullOrEmpty(value2))
            {
                txtRetryCount.Text = value2;
            }
            string value3 = settings.GetSettingValue("ThreadSize", string.Empty);
            if (!string.IsNullOrEmpty(value3))
            {
                threadSize.Text = value3;
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Update Elastic Search Index";
            }
        }

        public override void OnSave()
        {
            if (TaskId <= 0)
            {
                return;
            }

            // The task is fetched to confirm it exists and to name it in the messages; a missing
            // task ends the save with no message at all.
            VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

            if (task == null)
            {
                return;
            }

            TaskSettingCollection taskSettings = this._schedulerService.GetTaskSettings(TaskId);
            // This must run before the loop, because a key with no entry in the collection would
            // get no value from the switch, and that text box would be silently dropped.
            FillEmptySettings(taskSettings);

            foreach (TaskSetting setting in taskSettings)
            {
                // Settings with other names pass through the switch untouched and are sent back
                // unchanged with the update.
                switch (setting.SettingName)
                {
                    case "UpdateElasticSearchIndexTaskBatchSize":
                        setting.SettingValue = txtBatchSize.Text.Trim();
                        break;
                    case "UpdateElasticSearchIndexTaskServerNode":
                        setting.SettingValue = txtNode.Text.Trim();
                        break;
                    case "UpdateElasticSearchIndexRetryCount":
                        setting.SettingValue = txtRetryCount.Text.Trim();
                        break;
                    case "ThreadSize":
                        setting.SettingValue = threadSize.Text.Trim();
                        break;

                }
            }

            // Only a DataException is caught and turned into a failure event; any other exception
            // leaves OnSave.
            try
            {
                _schedulerService.UpdateTaskSettings(taskSettings);
                OnDialogEvent(this, DialogEventResult.ActionSuccess, string.Format("Update elastic search index task '{0}' settings saved.", task.TaskName), true);
            }
            catch (DataException exp)
            {
                Log.Error(exp);
                OnDialogEvent(this, DialogEventResult.ActionFailed, string.Format("Update elastic search index task '{0}' settings save failed.", task.TaskName));
            }
        }

        /// <summary>
        /// Each missing key becomes a TaskSetting carrying only its name and this task's id, and
        /// the loop in OnSave then sets its value. Keys already present are left alone, so no name
        /// is added twice.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("UpdateElasticSearchIndexTaskBatchSize"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "UpdateElasticSearchIndexTaskBatchSize";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
            if (!taskSettings.HasSetting("UpdateElasticSearchIndexTaskServerNode"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "UpdateElasticSearchIndexTaskServerNode";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("UpdateElasticSearchIndexRetryCount"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "UpdateElasticSearchIndexRetryCount";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("ThreadSize"))
            {
                var setting = new TaskSetting();
                setting.SettingName = "ThreadSize";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }
    }
}
