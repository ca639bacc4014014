/*
 * Edits the single on/off setting of a scheduled fixed guided browse permutation task, stored as
 * the string "1" for checked and "0" for unchecked. The task id comes from the "tid" query string,
 * and the first request sets the check box from the stored value. On save the setting is created
 * if missing, set from the check box and written back through the scheduler service. The dialog
 * then reports success or a data failure.
 */
using System;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.Platform.Task
{
    public partial class CreateFixedGuidedBrowsePermutationTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Parses "tid" once and caches it. A missing, non-numeric or non-positive value is re-read
        /// on every access and yields no positive id, so nothing is loaded or saved.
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
            // Filling the form only on the first request keeps the user's choice when the form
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
                // A missing setting falls back to "0". Any stored value other than exactly "1",
                // such as "true" or " 1", leaves the box unchecked.
                string settingValue = taskSettings.GetSettingValue("CreateAllFixedGuidedBrowsePermutation", "0");
                if (settingValue == "1")
                {
                    buildAll.Checked = true;
                }
                else
                {
                    buildAll.Checked = false;
                }

            }
        }

        public override string Title
        {
            get { return "Task Settings - Create Fixed Guided Browse Permutation"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Ensures the loop below finds the setting to write into when the task has
                    // none stored yet.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting setting in taskSettings)
                    {
                        switch (setting.SettingName)
                        {

                            case "CreateAllFixedGuidedBrowsePermutation":
                                // Always writes one of the two strings PopulateTaskSetting tests
                                // for, so a saved value reads back as the same state.
                                if (buildAll.Checked == true)
                                    setting.SettingValue = "1";
                                else
                                    setting.SettingValue = "0";
                                break;
                        }
                    }

                    // Only a DataException is caught and turned into an error event; any other
                    // exception leaves this method.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Close, "Create fixed guided browse permutation task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Create fixed guided browse permutation task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("CreateAllFixedGuidedBrowsePermutation"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "CreateAllFixedGuidedBrowsePermutation";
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
