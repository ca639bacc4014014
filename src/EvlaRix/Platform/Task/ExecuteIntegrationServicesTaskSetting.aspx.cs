/*
 * Backs a settings dialog for the scheduled task whose id comes from the "tid" query-string value,
 * holding a package location, a password and a completion-check frequency. On first load the
 * non-empty stored values fill the three text boxes. On save the settings are re-read and any of
 * the three missing names are added as blank entries. Each entry is then overwritten with the
 * trimmed box text, and the collection is persisted through the scheduler service. Validate checks
 * only that the location ends in ".dtsx", and loading and saving do nothing unless TaskId is
 * positive.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using System.Transactions;
using System.Text;

namespace EvlaRix.Platform.Task
{
    public class ExecuteIntegrationServicesTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _taskId;
        /// <summary>
        /// Positive ids are cached, so "tid=7" is parsed once. No tid or an unparsable one such as
        /// "tid=x" gives 0, which is re-parsed on each read and makes PopulateTaskSetting and
        /// OnSave skip all work.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    string idString = Request.QueryString["tid"];
                    int id = 0;
                    if (!String.IsNullOrEmpty(idString) && int.TryParse(idString, out id))
                    {
                        _taskId = id;
                    }
                }
                return _taskId;
            }
        }

        protected global::System.Web.UI.WebControls.TextBox ssisProjectLocation;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ssisProjectLocationValidator;
        protected global::System.Web.UI.WebControls.TextBox projectPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator projectPasswordValidator;
        protected global::System.Web.UI.WebControls.TextBox taskInterval;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator taskIntervalValidator;
        protected global::System.Web.UI.WebControls.CompareValidator taskIntervalCompareValidator;

        public override string Title { get { return "Task Settings - Execute SSIS Project"; } }
        public override bool RefreshParentOnClose { get { return false; } }

        /// <summary>
        /// A box whose stored value is empty or absent keeps the text it already has.
        /// </summary>
        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                var settings = _schedulerService.GetTaskSettings(TaskId);

                string location = settings.GetSettingValue("IntegrationServiceProjectLocation", String.Empty);
                if (!String.IsNullOrEmpty(location))
                {
                    this.ssisProjectLocation.Text = location;
                }

                string projectPassword = settings.GetSettingValue("IntegrationServiceProjectPassword", String.Empty);
                if (!String.IsNullOrEmpty(projectPassword))
                {
                    this.projectPassword.Text = projectPassword;
                }

                string frequency = settings.GetSettingValue("IntegrationServiceCompletionCheckFrequency", String.Empty);
                if (!String.IsNullOrEmpty(frequency))
                {
                    this.taskInterval.Text = frequency;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped on postback so stored values do not overwrite what the user submitted before
            // OnSave reads the boxes.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        /// <summary>
        /// After trimming, the three box values are persisted without further checks inside this
        /// method.
        /// </summary>
        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Fill empty settings
                    FillEmptySettings(taskSettings);
                    // The switch writes only entries already present, which is why
                    // FillEmptySettings runs first; other setting names in the collection are
                    // saved with their loaded values.
                    foreach (var taskSetting in taskSettings)
                    {
                        switch (taskSetting.SettingName)
                        {
                            case "IntegrationServiceProjectLocation":
                                taskSetting.SettingValue = this.ssisProjectLocation.Text.Trim();
                                break;

                            case "IntegrationServiceProjectPassword":
                                taskSetting.SettingValue = this.projectPassword.Text.Trim();
                                break;

                            case "IntegrationServiceCompletionCheckFrequency":
                                taskSetting.SettingValue = this.taskInterval.Text.Trim();
                                break;
                        }
                    }

                    string insertSuccessMessage = String.Format("Execute integration services task '{0}' settings saved.", task.TaskName);
                    // A DataException from the update is logged and turned into an error event
                    // naming the task; other exception types are not caught here.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        this.OnDialogEvent(this, DialogEventResult.Success, insertSuccessMessage, true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        string insertErrorMessage = String.Format("Execute integration services task '{0}' settings save failed.", task.TaskName);
                        this.OnDialogEvent(this, DialogEventResult.Error, insertErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// For each of the three names that HasSetting reports absent, appends a TaskSetting
        /// carrying only that name and this TaskId, leaving existing entries untouched.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            // IntegrationServiceProjectLocation
            if (!taskSettings.HasSetting("IntegrationServiceProjectLocation"))
            {
                VerticalPlatform.Core.Data.Entities.Settings.TaskSetting location = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
                location.SettingName = "IntegrationServiceProjectLocation";
                location.TaskId = TaskId;
                taskSettings.Add(location);
            }

            // IntegrationServiceProjectPassword
            if (!taskSettings.HasSetting("IntegrationServiceProjectPassword"))
            {
                VerticalPlatform.Core.Data.Entities.Settings.TaskSetting projectPassword = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
                projectPassword.SettingName = "IntegrationServiceProjectPassword";
                projectPassword.TaskId = TaskId;
                taskSettings.Add(projectPassword);
            }

            // IntegrationServiceCompletionCheckFrequency
            if (!taskSettings.HasSetting("IntegrationServiceCompletionCheckFrequency"))
            {
                VerticalPlatform.Core.Data.Entities.Settings.TaskSetting taskInterval = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
                taskInterval.SettingName = "IntegrationServiceCompletionCheckFrequency";
                taskInterval.TaskId = TaskId;
                taskSettings.Add(taskInterval);
            }
        }

        /// <summary>
        /// The location test uses the trimmed text and is case-sensitive: "Load.dtsx" passes, while
        /// "Load.DTSX" or an empty box fails.
        /// </summary>
        public override bool Validate()
        {
            var errorMessages = new StringBuilder();

            bool isValidate = true;

            if (!this.ssisProjectLocation.Text.Trim().EndsWith(".dtsx"))
            {
                errorMessages.AppendLine("Location Invalid. Please Provide the Location of the .dtsx Package File.");
            }

            // Messages are gathered so that one error event carries every failed check, and any
            // appended text means failure.
            if (!string.IsNullOrEmpty(errorMessages.ToString()))
            {
                isValidate = false;
                this.OnDialogEvent(this, DialogEventResult.Error, errorMessages.ToString());
            }

            return isValidate;
        }
    }
}
