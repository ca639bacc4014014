/*
 * Shows and saves the settings of a prebuild guided-browse task, chosen by the "tid" query-string
 * value: two id text boxes and a build-new-and-changed-only checkbox. The first request reads the
 * task's setting collection into the controls. On save each control value is written into the
 * collection through AddSetting. AddSetting either updates the existing row or adds a new one, and
 * the collection is then sent back through the scheduler service. The checkbox round-trips as the
 * text "True" or "False".
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web.UI.WebControls;
    using System.Linq;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Admin.Web.Security;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    
    public partial class PrebuildGuidedBrowseTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _taskId;

        private int TaskId
        {
            get
            {
                // The parsed value is cached once it is non-zero, including a negative one; while
                // it is 0 the query string is read again, e.g. "tid=42" gives 42, and a missing or
                // non-numeric "tid" keeps 0.
                if (_taskId == 0)
                {
                    string t = Request.QueryString["tid"];

                    if (!string.IsNullOrEmpty(t))
                    {
                        int intValue = 0;

                        if (int.TryParse(t, out intValue))
                        {
                            _taskId = intValue;
                        }
                    }
                }

                return _taskId;
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Prebuid Guided Browse";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                this.PopulateTaskSettingValues();
            }
        }

        public override void OnSave()
        {
            // With no valid task id, or a task the service cannot find, nothing is written and no
            // dialog event is raised.
            if (TaskId > 0)
            {
                Task task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Text is trimmed before storing, so " 3,7 " is saved as "3,7".
                    AddSetting(taskSettings, "PrebuildGuidedBrowseGuidedBrowseIds", txtGuidedBrowseIds.Text.Trim());
                    AddSetting(taskSettings, "PrebuildGuidedBrowseFixedGuidedBrowseIds", txtFixedGuidedBrowseIds.Text.Trim());
                    // The invariant-culture overload yields "True" or "False", the form read back
                    // by bool.Parse when the dialog is next opened.
                    AddSetting(taskSettings, "PrebuildGuidedBrowseBuildNewAndChangedOnly", this.buildNewAndChanged.Checked.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    _schedulerService.UpdateTaskSettings(taskSettings);
                    OnDialogEvent(this, DialogEventResult.Success, "Prebuild Guided Browse Task '" + task.TaskName + "' Settings Saved Successfully.", true);
                }
            }
        }

        /// <summary>
        /// Creates the row when the collection lacks it, otherwise picks the first row whose name
        /// equals the given one under C#'s ordinal, case-sensitive string equality. In both cases
        /// the row ends up with the given value.
        /// </summary>
        private void AddSetting(TaskSettingCollection taskSettings, string settingName, string settingValue)
        {
            TaskSetting taskSetting = null;

            if (!taskSettings.HasSetting(settingName))
            {
                taskSetting = new TaskSetting();
                taskSetting.SettingName = settingName;
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }
            else
            {
                // Only the first matching row is changed if several share the name.
                taskSetting = taskSettings.FirstOrDefault(s => s.SettingName == settingName);
            }

            taskSetting.SettingValue = settingValue;
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        private void PopulateTaskSettingValues()
        {
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                string guidedBrowseIds = taskSettings.GetSettingValue("PrebuildGuidedBrowseGuidedBrowseIds", string.Empty); 
                this.txtGuidedBrowseIds.Text = guidedBrowseIds;

                string fixedGuidedBrowseIds = taskSettings.GetSettingValue("PrebuildGuidedBrowseFixedGuidedBrowseIds", string.Empty); 
                this.txtFixedGuidedBrowseIds.Text = fixedGuidedBrowseIds;

                // Defaults to "False", so a task with no stored flag shows the checkbox unchecked.
                string buildNewAndChanged = taskSettings.GetSettingValue("PrebuildGuidedBrowseBuildNewAndChangedOnly", bool.FalseString);
                this.buildNewAndChanged.Checked = bool.Parse(buildNewAndChanged);
            }
        }
    }
}
