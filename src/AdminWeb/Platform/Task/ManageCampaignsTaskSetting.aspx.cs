/*
 * Lets an admin view and edit four named settings of one scheduler task: batch size, deployment
 * time, deployment wait period and sync start time gap. The task id comes from the "tid" query
 * string. On the first request the stored values are copied into the text boxes. On save, the
 * task's settings are reloaded, any of the four that are absent are added as new entries, all four
 * take the trimmed text box values, and the whole collection is written back through the scheduler
 * service, with the outcome reported as a dialog event.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;


namespace EvlaRix.Platform.Task
{
    public class ManageCampaignsTaskSetting : DialogBase
    {
        /// <summary>
        /// One service instance serves both reading the settings in PopulateTaskSetting and writing
        /// them in OnSave.
        /// </summary>
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        protected TextBox txtBatchSize;
        protected CompareValidator cvBatchSize;
        protected TextBox txtTime;
        protected CompareValidator cmvTime;
        protected TextBox deploymentWait;
        protected CompareValidator deploymentWaitCompareValidator;
        protected RangeValidator deploymentWaitRangeValidator;
        protected TextBox syncStartTimeGap;
        protected CompareValidator syncStartTimeGapCompareValidator;
        protected RangeValidator syncStartTimeGapRangeValidator;

        /// <summary>
        /// Parses "tid" lazily and keeps it in _taskId; a missing, non-numeric or non-positive
        /// value leaves 0 or below, so the query string is read again on each access and callers
        /// skip all work through their TaskId &gt; 0 checks.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    string taskIdStr = Request.QueryString["tid"];
                    int tId;
                    if (!string.IsNullOrEmpty(taskIdStr) && int.TryParse(taskIdStr, out tId))
                    {
                        _taskId = tId;
                    }
                } 
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Filling only on the first request keeps the values an admin just typed from being
            // overwritten by stored ones before OnSave reads the boxes on the postback.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                // An empty default lets an absent setting be treated like a blank one, and either
                // way the text box keeps whatever the markup gave it.
                string batchSize = taskSettings.GetSettingValue("ManageCampaignsTaskBatchSize", string.Empty);
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }

                string deploymentTime = taskSettings.GetSettingValue("ManageCampaignsTaskTimeForDeployment", string.Empty);
                if (!string.IsNullOrEmpty(deploymentTime))
                {
                    txtTime.Text = deploymentTime;
                }

                string waitPeriod = taskSettings.GetSettingValue("ManageCampaignsTaskDeploymentWaitPeriod", string.Empty);
                if (!string.IsNullOrEmpty(waitPeriod))
                {
                    deploymentWait.Text = waitPeriod;
                }
                
                string syncStartTimeGapVal = taskSettings.GetSettingValue("ManageCampaignsTaskSyncStartTimeGap", string.Empty);
                if (!string.IsNullOrEmpty(syncStartTimeGapVal))
                {
                    syncStartTimeGap.Text = syncStartTimeGapVal;
                }
                
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Manage Campaigns";
            }
        }

        /// <summary>
        /// Does nothing when TaskId is not positive or the task cannot be found, so no dialog event
        /// is raised in those cases.
        /// </summary>
        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Without this step a setting never saved before would have no entry in the
                    // collection, the loop below would have nothing to assign it to, and its value
                    // would be dropped.
                    FillEmptySettings(taskSettings);

                    // Only these four names are matched; any other settings in the collection are
                    // written back unchanged. A blank box is saved as an empty string.
                    foreach (TaskSetting setting in taskSettings)
                    {
                        if (setting.SettingName == "ManageCampaignsTaskBatchSize")
                        {
                            setting.SettingValue = txtBatchSize.Text.Trim();
                        }
                        else if (setting.SettingName == "ManageCampaignsTaskTimeForDeployment")
                        {
                            setting.SettingValue = txtTime.Text.Trim();
                        }
                        else if (setting.SettingName == "ManageCampaignsTaskDeploymentWaitPeriod")
                        {
                            setting.SettingValue = deploymentWait.Text.Trim();
                        }
                        else if (setting.SettingName == "ManageCampaignsTaskSyncStartTimeGap")
                        {
                            setting.SettingValue = syncStartTimeGap.Text.Trim();
                        }
                    }

                    // Only DataException is caught and logged as a failure; any other exception
                    // from the update is not handled here.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Manage campaigns task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Failure, "Manage campaigns task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Adds a setting that has only its name and TaskId for each of the four names the
        /// collection lacks, so that after this call the collection holds all four. Existing
        /// entries are left untouched.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ManageCampaignsTaskBatchSize"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "ManageCampaignsTaskBatchSize";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("ManageCampaignsTaskTimeForDeployment"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "ManageCampaignsTaskTimeForDeployment";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("ManageCampaignsTaskDeploymentWaitPeriod"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "ManageCampaignsTaskDeploymentWaitPeriod";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
            if(!taskSettings.HasSetting("ManageCampaignsTaskSyncStartTimeGap"))
            {
                TaskSetting setting = new TaskSetting();
                setting.SettingName = "ManageCampaignsTaskSyncStartTimeGap";
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
