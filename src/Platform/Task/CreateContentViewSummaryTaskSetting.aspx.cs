/*
 * Edits the settings of a scheduled content view summary task: four on/off switches, update and
 * delete batch sizes, and an option to exclude internal IP addresses together with the list of
 * those addresses. The task id comes from the "tid" query string, and the first request copies
 * each stored setting into its control. On save, each of the eight settings is found by name or
 * created, given its control's value, and written back through the scheduler service. Check boxes
 * round-trip as lowercase "true"/"false" and text boxes as trimmed text, while Validate checks the
 * comma-separated IP list.
 */
using System;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Admin.Web.UI;
using System.Linq;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.Platform.Task
{
    public partial class CreateContentViewSummaryTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Parses "tid" once and caches it. A missing, non-numeric or non-positive value leaves the
        /// cache at or below zero, so the query string is read again on each access and callers
        /// never see a positive id. For example "tid=42" yields 42.
        /// </summary>
        private int TaskId
        {
            get
            {

                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];
                    int parsedTaskId = 0;
                    if (!String.IsNullOrEmpty(taskId) && int.TryParse(taskId, out parsedTaskId))
                    {
                        _taskId = parsedTaskId;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filling the form only on the first request keeps the user's edits when the form
            // posts back.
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
                // Settings with names outside the switch are ignored, and a control whose setting
                // is absent keeps its initial state.
                foreach (TaskSetting setting in taskSettings)
                {
                    switch (setting.SettingName)
                    {
                        case "CreateContentViewSummaryCreateWeeklySummary":
                            SetCheckBoxValue(setting, chkWeeklySummary);
                            break;
                        case "CreateContentViewSummaryCreateMonthlySummary":
                            SetCheckBoxValue(setting, chkMonthlySummary);
                            break;
                        case "CreateContentViewSummaryCreateAllTimeSummary":
                            SetCheckBoxValue(setting, chkAllTimeSummary);
                            break;
                        case "CreateContentViewSummaryDeleteOldRecords":
                            SetCheckBoxValue(setting, chkDeleteOldRecords);
                            break;
                        case "CreateContentViewSummaryUpdateBatchSize":
                            SetTextBoxValue(setting, txtUpdateBatchSize);
                            break;
                        case "CreateContentViewSummaryDeleteBatchSize":
                            SetTextBoxValue(setting, txtDeleteBatchSize);
                            break;
                        case "ExcludeInternalIpAddresses":
                            SetCheckBoxValue(setting, excludeInternalIPAddresses);
                            break;
                        case "InternalIpAddresses":
                            SetTextBoxValue(setting, internalIpAddresses);
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Copies only a non-empty value, so a blank stored setting does not clear the text box.
        /// </summary>
        private void SetTextBoxValue(TaskSetting setting, System.Web.UI.WebControls.TextBox txtSetting)
        {
            if (!String.IsNullOrEmpty(setting.SettingValue))
            {
                txtSetting.Text = setting.SettingValue;
            }
        }

        /// <summary>
        /// Unlike the text boxes, this always sets the box. A value bool.TryParse accepts, such as
        /// "true" or "False", sets the box to that value. Anything else, including null, "1" or
        /// "yes", unchecks it.
        /// </summary>
        private void SetCheckBoxValue(TaskSetting setting, System.Web.UI.WebControls.CheckBox chkSetting)
        {
            bool chkedValue = false;
            bool parsedBoolValue;
            if (bool.TryParse(setting.SettingValue, out parsedBoolValue))
            {
                chkedValue = parsedBoolValue;
            }

            chkSetting.Checked = chkedValue;
        }

        public override string Title
        {
            get { return "Task Settings - Content View Summary "; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Each call finds or creates its named setting and overwrites its value, so
                    // every control's current value is saved whether or not the task had that
                    // setting before.
                    AddCheckBoxSetting(taskSettings, "CreateContentViewSummaryCreateWeeklySummary", chkWeeklySummary);
                    AddCheckBoxSetting(taskSettings, "CreateContentViewSummaryCreateMonthlySummary", chkMonthlySummary);
                    AddCheckBoxSetting(taskSettings, "CreateContentViewSummaryCreateAllTimeSummary", chkAllTimeSummary);
                    AddCheckBoxSetting(taskSettings, "CreateContentViewSummaryDeleteOldRecords", chkDeleteOldRecords);
                    AddTextBoxSetting(taskSettings, "CreateContentViewSummaryUpdateBatchSize", txtUpdateBatchSize);
                    AddTextBoxSetting(taskSettings, "CreateContentViewSummaryDeleteBatchSize", txtDeleteBatchSize);

                    // The exclusion switch and the address list are saved independently, so the
                    // list is stored even when the switch is off.
                    AddCheckBoxSetting(taskSettings, "ExcludeInternalIpAddresses", excludeInternalIPAddresses);
                    AddTextBoxSetting(taskSettings, "InternalIpAddresses", internalIpAddresses);


                    // Only a DataException is caught and turned into an error event; any other
                    // exception leaves this method.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Close, "Content view summary task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Content view summary task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        public override bool Validate()
        {
            var isValid = true;
            var errMsg = new System.Text.StringBuilder();

            try
            {
                if (!string.IsNullOrWhiteSpace(internalIpAddresses.Text))
                {
                    var ipAddresses = internalIpAddresses.Text.Split(',');
                    foreach (var ip in ipAddresses)
                    {
                        if (!IPAddressHelper.IsValidIPAddress(ip.Trim()))
                        {
                            isValid = false;
                            errMsg.AppendFormat("Invalid Ip Address found : {0}", ip);
                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while checking is reported as a failure with its message
                // instead of escaping.
                errMsg.AppendFormat("Error Occurred: {0}", ex.Message);
                isValid = false;
            }

            if (!isValid)
            {
                OnDialogEvent(this, DialogEventResult.Error, errMsg.ToString());
            }

            return isValid;
        }

        private void AddTextBoxSetting(TaskSettingCollection settings, string settingKey, System.Web.UI.WebControls.TextBox txtSetting)
        {
            // Lookup is by exact, case-sensitive name. A new setting is created enabled and tied
            // to this task before it is added.
            TaskSetting taskSetting = settings.FirstOrDefault(s => s.SettingName == settingKey);
            if (taskSetting == null)
            {
                taskSetting = new TaskSetting();
                taskSetting.TaskId = TaskId;
                taskSetting.SettingName = settingKey;
                taskSetting.Enabled = true;
                settings.Add(taskSetting);
            }

            taskSetting.SettingValue = txtSetting.Text.Trim();
        }

        private void AddCheckBoxSetting(TaskSettingCollection settings, string settingKey, System.Web.UI.WebControls.CheckBox chkSetting)
        {
            TaskSetting taskSetting = settings.FirstOrDefault(s => s.SettingName == settingKey);
            if (taskSetting == null)
            {
                taskSetting = new TaskSetting();
                taskSetting.TaskId = TaskId;
                taskSetting.SettingName = settingKey;
                taskSetting.Enabled = true;
                settings.Add(taskSetting);
            }

            // bool.ToString gives "True" or "False"; lowering it to "true"/"false" still matches
            // what SetCheckBoxValue parses back.
            taskSetting.SettingValue = chkSetting.Checked.ToString().ToLowerInvariant();
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("TaskBatchSize"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "TaskBatchSize";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
