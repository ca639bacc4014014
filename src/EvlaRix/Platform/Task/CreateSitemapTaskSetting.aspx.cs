/*
 * Edits the four stored settings of a create-sitemap scheduler task inside an admin dialog, the
 * task being chosen by the tid query value. On the first request the stored values are copied into
 * the form. On save the settings collection is reloaded, any of the four settings not yet stored
 * is added, each is overwritten from the form, and the whole collection is written back through
 * SchedulerService. Success or a data failure is reported to the dialog host through
 * OnDialogEvent.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public class CreateSitemapTaskSetting : DialogBase
    {
        protected TextBox txtSiteMapFolder;
        protected TextBox txtBatchSize;
        protected TextBox txtUrlsPerSiteMapFile;
        protected CompareValidator cvUrlsPerSiteMapFile;
        protected CheckBox chkCompressionOn;
        /// <summary>
        /// Stored as the URLs-per-file value when that box is left blank on save; it is a string
        /// because setting values are held as strings.
        /// </summary>
        private const string DefaultURLsPerFile = "40000";
        /// <summary>
        /// Scheduler service used for every read and write of the task and its settings.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Cache for TaskId; it stays 0 until a valid tid has been read.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Reads the task id from the tid query value and caches it in _taskId. For ?tid=17 it
        /// returns 17, while a missing or non-numeric tid leaves 0. Because a value of 0 or less is
        /// read again on each access, callers treat anything not above 0 as no task.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];

                    int tid;
                    if (!string.IsNullOrEmpty(taskId) && int.TryParse(taskId, out tid))
                    {
                        _taskId = tid;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling the form only on the first request keeps what the user typed when the form
            // posts back, since reloading would overwrite those values.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            // With no valid task id the form keeps its markup defaults.
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                //Destination folder
                string siteMapDestinationFolder = taskSettings.GetSettingValue(TaskSetting.CreateSitemapDestinationFolder, string.Empty);
                // An empty stored value leaves the box's markup default in place rather than
                // blanking it.
                if (!string.IsNullOrEmpty(siteMapDestinationFolder))
                {
                    txtSiteMapFolder.Text = siteMapDestinationFolder;
                }
                //Batch size
                string batchSize = taskSettings.GetSettingValue(TaskSetting.CreateSitemapTaskBatchSize, string.Empty);
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }
                //Urls per file
                string urlsPerFile = taskSettings.GetSettingValue(TaskSetting.CreateSitemapTaskUrlsPerFile, string.Empty);
                if (!string.IsNullOrEmpty(urlsPerFile))
                {
                    txtUrlsPerSiteMapFile.Text = urlsPerFile;
                }
                //Compression on
                string compressionOn = taskSettings.GetSettingValue(TaskSetting.CreateSiteMapCompressionOn, "0");
                if (compressionOn == "1")
                {
                    chkCompressionOn.Checked = true;
                }
                else
                {
                    chkCompressionOn.Checked = false;
                }

            }
        }
        public override string Title
        {
            get
            {
                return "Task Settings - Create Sitemap";
            }
        }

        /// <summary>
        /// Reloads the task and its settings at save time, and only the four names handled below
        /// get new values. The task is loaded first to confirm it exists and to name it in the
        /// result message; if it is missing, nothing is saved or reported.
        /// </summary>
        public override void OnSave()
        {
            if (TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // Adds a row for each of the four settings that is not yet stored, so the loop
                    // below can set every one; without this a first save would leave missing
                    // settings unstored.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting taskSetting in taskSettings)
                    {
                        // Names are matched against literal strings, and any setting whose name
                        // differs from them passes through the default branch unchanged.
                        switch (taskSetting.SettingName)
                        {
                            case "CreateSitemapTaskBatchSize":
                                taskSetting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                            case "CreateSitemapDestinationFolder":
                                taskSetting.SettingValue = txtSiteMapFolder.Text.Trim();
                                break;
                            case "CreateSitemapTaskUrlsPerFile":
                                // A blank box saves DefaultURLsPerFile, so input of only spaces is
                                // stored as "40000" rather than as an empty value.
                                if (string.IsNullOrEmpty(txtUrlsPerSiteMapFile.Text.Trim()))
                                {
                                    taskSetting.SettingValue = DefaultURLsPerFile;
                                }
                                else
                                {
                                    taskSetting.SettingValue = txtUrlsPerSiteMapFile.Text.Trim();
                                }
                                break;
                            case "CreateSiteMapCompressionOn":
                                if (chkCompressionOn.Checked)
                                {
                                    taskSetting.SettingValue = "1";
                                }
                                else
                                {
                                    taskSetting.SettingValue = "0";
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    try
                    {
                        // Writes the whole collection, including the rows added by
                        // FillEmptySettings.
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Create sitemap task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException exception)
                    {
                        VerticalPlatform.Core.Log.Error(exception);
                        OnDialogEvent(this, DialogEventResult.Error,
                                      "Create sitemap task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Each missing setting gets a new row carrying its name and TaskId but no value, which the
        /// caller's loop then sets. The HasSetting checks keep a second row from being added for a
        /// name that is already present.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting(TaskSetting.CreateSitemapDestinationFolder))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.CreateSitemapDestinationFolder;
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
            if (!taskSettings.HasSetting(TaskSetting.CreateSitemapTaskBatchSize))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.CreateSitemapTaskBatchSize;
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
            if (!taskSettings.HasSetting(TaskSetting.CreateSitemapTaskUrlsPerFile))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.CreateSitemapTaskUrlsPerFile;
                setting.TaskId = TaskId;
                taskSettings.Add(setting);
            }
            if (!taskSettings.HasSetting(TaskSetting.CreateSiteMapCompressionOn))
            {
                var setting = new TaskSetting();
                setting.SettingName = TaskSetting.CreateSiteMapCompressionOn;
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
