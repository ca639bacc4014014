/*
 * Edits two scheduler settings of a spider alert task in a dialog, taking the task id from the
 * "tid" query string. On first load it fills both text boxes from the task's stored settings. On
 * save it compares the slider window with the expiration duration held by the spider alert task
 * found by type. It then either shows an error or writes both values back and raises a success
 * dialog event.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Task
{
    public class SpiderAlertTaskSettings : DialogBase
    {
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Holds the cached id; 0 stands for no usable id, so the getter keeps re-reading the query
        /// string until a nonzero value parses.
        /// </summary>
        private int _taskId;
        protected TextBox sliderWindow;
        protected CompareValidator sliderWindowValidator;
        protected RequiredFieldValidator sliderWindowRequiredValidator;
        protected TextBox pageViewsThreshold;
        protected CompareValidator pageViewsValidator;
        protected RequiredFieldValidator pageViewsRequiredValidator;

        private int TaskId
        {
            get
            {
                // For example, "tid=42" caches 42, while a missing or non-numeric "tid" leaves 0.
                // Callers then skip their work through their TaskId > 0 checks.
                if (_taskId == 0)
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

        public override string Title
        {
            get
            {
                return "Task Settings - Spider Alert";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Fills the boxes only on the first request, so values posted back by the user are not
            // overwritten before OnSave reads them.
            if (!IsPostBack)
            {
                PopulateTaskSettingValues();
            }
        }

        private void PopulateTaskSettingValues()
        {
            if (TaskId > 0)
            {
                var taskSettings = _schedulerService.GetTaskSettings(TaskId);
                sliderWindow.Text = taskSettings.GetSettingValue("SpiderAlertSliderWindow");
                pageViewsThreshold.Text = taskSettings.GetSettingValue("SpiderAlertPageViewsThreshold");
            }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    int taskValue;
                    var spiderAlertTask = _schedulerService.GetTaskInformationForSiteAndType(TaskType.SpiderAlert);

                    // Rejects a slider window longer than the expiration duration: with a duration
                    // of 60 and a slider of 90, an error is shown and nothing is saved. If no task
                    // is found, or the setting does not parse as an integer, the save goes ahead.
                    if (spiderAlertTask != null && int.TryParse(spiderAlertTask.TaskSettings.GetSettingValue("SpiderPageViewsExpirationDuration"), out taskValue) && taskValue < int.Parse(sliderWindow.Text.Trim(), CultureInfo.InvariantCulture))
                    {
                        NotifyHelper.SetMessage("Slider window should be less than the expire duration set in Spider Page View Queue Consumer", "error");
                    }
                    else
                    {
                        var taskSettings = _schedulerService.GetTaskSettings(TaskId);
                        // Both values go into the same loaded settings object and are persisted by
                        // one UpdateTaskSettings call.
                        AddSetting(taskSettings, "SpiderAlertSliderWindow", sliderWindow.Text.Trim(), TaskId);
                        AddSetting(taskSettings, "SpiderAlertPageViewsThreshold", pageViewsThreshold.Text.Trim(), TaskId);
                        _schedulerService.UpdateTaskSettings(taskSettings);

                        OnDialogEvent(this, DialogEventResult.Success, "Spider Alert Task '" + task.TaskName + "' Settings Saved Successfully.", true);
                    }
                }
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
