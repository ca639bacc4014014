/*
 * Admin dialog page that edits a scheduled task's spider page view expiration duration. On first
 * load it reads the task id from the "tid" query string and fills the text box from the stored
 * task settings. On save it writes the trimmed text back through the scheduler service and raises
 * a success dialog event. Validate rejects the entered duration when any spider alerting task has
 * a larger slider window.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Task
{
    public class SpiderPageViewQueueConsumerTaskSetting : DialogBase
    {
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Cached task id, where zero means not parsed yet or no usable id. In that case the getter
        /// parses the query string again on each access.
        /// </summary>
        private int _taskId;
        protected TextBox expireDuration;
        protected CompareValidator expireDurationValidator;
        protected RequiredFieldValidator sliderWindowExpireDurationRequiredValidator;
        protected Label warning;
        private int TaskId
        {
            get
            {
                if (_taskId == 0)
                {
                    var requestedId = Request.QueryString["tid"];
                    int taskIdValue = 0;
                    if (!string.IsNullOrEmpty(requestedId) && int.TryParse(requestedId, out taskIdValue))
                    {
                        _taskId = taskIdValue;
                    }
                }
                return _taskId;
            }
        }
        public override string Title
        {
            get { return "Task Settings - Spider Page View Queue Consumer"; }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs only on the first request, so a postback keeps the user's edited text instead
            // of replacing it with the stored value.
            if (!IsPostBack)
            {
                PopulateTaskSettingValues();
            }
        }
        private void PopulateTaskSettingValues()
        {
            // A missing, non-numeric or zero "tid" leaves the text box empty.
            if (TaskId > 0)
            {
                var settings = _schedulerService.GetTaskSettings(TaskId);
                expireDuration.Text = settings.GetSettingValue("SpiderPageViewsExpirationDuration");
            }
        }
        public override void OnSave()
        {
            if (TaskId > 0)
            {
                // get task
                var task = _schedulerService.GetTask(TaskId);
                // If no task is found, nothing is saved and no event is raised.
                if (task != null)
                {
                    TaskSettingCollection settings = _schedulerService.GetTaskSettings(TaskId);
                    AddSetting(settings, "SpiderPageViewsExpirationDuration", expireDuration.Text.Trim(), TaskId);

                    _schedulerService.UpdateTaskSettings(settings);

                    // raise event
                    OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success, "Spider Page View Queue Consumer Task '" + task.TaskName + "' Settings Saved Successfully.", true);
                }
            }
        }

        public override bool Validate()
        {
            int expireDurationValue = int.Parse(expireDuration.Text.Trim(), CultureInfo.InvariantCulture);
            var types = new VerticalPlatform.Core.Data.Collections.TaskTypeCollection();
            types.Add(VerticalPlatform.Core.Data.Entities.TaskType.SpiderAlerting);
            var spiderAlertTasks = _schedulerService.GetTaskInformation(types, 0, 20);
            foreach(var task in spiderAlertTasks)
            {
                int sliderWindowValue;
                // Tasks whose slider window setting is not an integer are ignored.
                if (Int32.TryParse(task.TaskSettings.GetSettingValue("SpiderAlertSliderWindow"), out sliderWindowValue))
                {
                    // Equal values pass: a window of 30 with a duration of 30 is accepted, but 31
                    // fails and stops at the first such task.
                    if(sliderWindowValue > expireDurationValue)
                    {
                        NotifyHelper.SetMessage("Expire duration should be greater than slider window in Spider Alert tasks.", "error");
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
