/*
 * Code-behind for a dialog that reads and saves one scheduler task setting, the product restore
 * batch size, for the task whose id comes from the "tid" query string. On the first request the
 * stored value is loaded into txtBatchSize. On save the task's whole setting collection is
 * fetched, the batch size row is added if missing and then overwritten with the trimmed text. The
 * collection is written back in a single UpdateTaskSettings call, and the outcome is reported
 * through OnDialogEvent.
 */
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class ArchiveSolutionProductRestoreTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        public override string Title => "Task Settings - Archive Solution Product Restore Task Settings";

        /// <summary>
        /// Cached parsed id. It stays 0 when "tid" is missing or is not an integer.
        /// </summary>
        private int _taskId;

        private int TaskId
        {
            get
            {
                // Re-parsing stops only once a positive id is cached. With "tid=abc" the value
                // stays 0 and the next access parses the query string again; with "tid=42" the
                // query string is parsed once and 42 is reused.
                if (_taskId <= 0)
                {
                    var taskId = Request.QueryString["tid"];

                    if (!string.IsNullOrEmpty(taskId) && int.TryParse(taskId, out var id))
                    {
                        _taskId = id;
                    }
                }

                return _taskId;
            }
        }
        
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The box is filled only on the first request, so a postback keeps what the user typed
            // instead of reloading the stored value.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        void PopulateTaskSetting()
        {
            var taskSettings = this._schedulerService.GetTaskSettings(this.TaskId);

            const string key = "ProductRestoreTaskBatchSize";

            var targetProductRestoreTaskBatchSize = taskSettings.GetSettingValue(key, string.Empty);

            // An empty or absent stored value leaves the text box with whatever the page markup
            // gives it.
            if (!string.IsNullOrEmpty(targetProductRestoreTaskBatchSize))
            {
                this.txtBatchSize.Text = targetProductRestoreTaskBatchSize;
            }
        }

        public override void OnSave()
        {
            // With no valid id, or no matching task, nothing is saved and no dialog event is
            // raised.
            if (this.TaskId > 0)
            {
                var task = this._schedulerService.GetTask(this.TaskId);

                if (task != null)
                {
                    var settings = this._schedulerService.GetTaskSettings(this.TaskId);

                    // Without this step, a task that never stored a batch size has no matching
                    // row, so the loop below would change nothing and the typed value would be
                    // dropped.
                    this.FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        if (setting.SettingName == "ProductRestoreTaskBatchSize")
                        {
                            // The text is only trimmed, not checked to be a number, so an empty
                            // box saves an empty string.
                            setting.SettingValue = txtBatchSize.Text.Trim();
                        }
                    }

                    try
                    {
                        this._schedulerService.UpdateTaskSettings(settings);

                        this.OnDialogEvent(this, DialogEventResult.Update, $"Update product Display status task '{task.TaskName}' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        Log.Error(ex);
                        this.OnDialogEvent(this, DialogEventResult.Error, $"Update product Display status task '{task.TaskName}' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ProductRestoreTaskBatchSize"))
            {
                var setting = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting
                {
                    SettingName = "ProductRestoreTaskBatchSize",
                    TaskId = this.TaskId
                };

                taskSettings.Add(setting);
            }
        }
    }
}
