/*
 * Edits the stored settings of one scheduled task through a dialog page, keyed by the task id in
 * the "tid" query string. On the first request, PopulateTaskSetting reads the task's settings and
 * copies them into three text boxes and six check boxes. On save, OnSave reloads the settings and
 * has FillEmptySettings add an empty entry for each of the nine expected names that is missing. It
 * then copies the control values into the matching entries and writes the whole collection back
 * through the scheduler service. Check box states travel as the strings "1" and "0" in both
 * directions, and the save outcome is reported through OnDialogEvent.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public class RecreateElasticSearchIndexTaskSetting : DialogBase
    {
        /// <summary>
        /// Cached task id; it stays 0 until TaskId parses a valid "tid" value.
        /// </summary>
        private int _taskId;

        protected TextBox txtBatchSize;
        protected TextBox txtThreadSize;
        protected TextBox txtNode;

        protected CheckBox chkUpdateIndexedContentTable;
        protected CheckBox disableLegacyIndexerChkBox;
        protected CheckBox recreateProductIndex;
        protected CheckBox recreateArticleIndex;
        protected CheckBox recreateVendorIndex;
        protected CheckBox recreateForumIndex;

        /// <summary>
        /// One scheduler service per page instance, used to read the task and to read and write its
        /// settings.
        /// </summary>
        private readonly SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int TaskId
        {
            // Parses "tid" lazily and caches it; while the cache is 0 or negative, the query
            // string is read again on each access. For "?tid=42" this returns 42. For a missing,
            // empty or non-numeric value such as "abc" it returns 0, which every caller treats as
            // no task and skips its work.
            get
            {
                // Load task id if it's not already loaded
                if (_taskId <= 0)
                {
                    string taskIdParam = Request.QueryString["tid"];
                    int numericTaskId;
                    if (!string.IsNullOrEmpty(taskIdParam) && int.TryParse(taskIdParam, out numericTaskId))
                    {
                        _taskId = numericTaskId;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Controls are filled only on the first request; refilling them on the postback that
            // triggers OnSave would replace the user's edits with the stored values before they
            // are read.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                // Retrieve latest settings of this task
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                // Get batch size setting value
                string batchSize = taskSettings.GetSettingValue("RecreateElasticSearchIndexTaskBatchSize", string.Empty);
                // An empty or absent stored value leaves the text box with whatever the markup
                // gives it.
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }

                // Get thread size setting value
                string threadSize = taskSettings.GetSettingValue("RecreateElasticSearchIndexTaskThreadSize", string.Empty);
                if (!string.IsNullOrEmpty(threadSize))
                {
                    txtThreadSize.Text = threadSize;
                }

                // Get server node setting value
                string serverNode = taskSettings.GetSettingValue("RecreateElasticSearchIndexTaskServerNode", string.Empty);
                if (!string.IsNullOrEmpty(serverNode))
                {
                    txtNode.Text = serverNode;
                }

                // Get index update indexed content table setting value
                string updateIndexedContentTableSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchIndexUpdateIndexedContentTable", "1");
                // The fallback "1" makes this box checked when the setting was never saved; only a
                // stored value other than "1" clears it.
                if (updateIndexedContentTableSettingValue == "1")
                {
                    chkUpdateIndexedContentTable.Checked = true;
                }
                else
                {
                    chkUpdateIndexedContentTable.Checked = false;
                }

                // Get Disable Legacy indexer setting value
                string disableLegacyIndexerSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchDisableLegacyIndexer", "0");
                // The stored value must be an integer string: "0" clears the box and any nonzero
                // number such as "1" or "2" checks it. A non-numeric value makes Convert.ToInt32
                // throw a FormatException that nothing here catches.
                disableLegacyIndexerChkBox.Checked = Convert.ToBoolean(Convert.ToInt32(disableLegacyIndexerSettingValue));

                // Get Recreate Product Index setting
                string recreateProductIndexSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchProductIndex", "0");
                recreateProductIndex.Checked = Convert.ToBoolean(Convert.ToInt32(recreateProductIndexSettingValue));

                // Get Recreate Vendor Index setting
                string recreateVendorIndexSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchVendorIndex", "0");
                recreateVendorIndex.Checked = Convert.ToBoolean(Convert.ToInt32(recreateVendorIndexSettingValue));

                // Get Recreate Article Index setting
                String recreateArticleIndexSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchArticleIndex", "0");
                recreateArticleIndex.Checked = Convert.ToBoolean(Convert.ToInt32(recreateArticleIndexSettingValue));

                // Get Recreate Forum Index setting
                String recreateForumIndexSettingValue = taskSettings.GetSettingValue("RecreateElasticSearchForumIndex", "0");
                recreateForumIndex.Checked = Convert.ToBoolean(Convert.ToInt32(recreateForumIndexSettingValue));
            }
        }

        /// <summary>
        /// Dialog Box title
        /// </summary>
        public override string Title
        {
            get { return "Task Settings - Recreate Elastic Search Index"; }
        }

        /// <summary>
        /// Save task settings
        /// </summary>
        public override void OnSave()
        {
            // Without a valid task id, or when GetTask returns null, the method returns without
            // raising any dialog event.
            if (TaskId > 0)
            {
                // Load existing task object
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    // Add missing settings so that they become available to update.
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Must run before the loop: a setting never saved before would otherwise be
                    // absent from the collection, the switch would never meet its name, and the
                    // user's value for it would be dropped.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting setting in taskSettings)
                    {
                        // Names here must match those in PopulateTaskSetting and
                        // FillEmptySettings; entries with any other name are left unchanged but
                        // are still passed to UpdateTaskSettings.
                        switch (setting.SettingName)
                        {
                            case "RecreateElasticSearchIndexTaskBatchSize":
                                // Text values are stored trimmed and are not checked here, so a
                                // blank box saves an empty string, which PopulateTaskSetting then
                                // ignores on the next load.
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                            case "RecreateElasticSearchIndexTaskThreadSize":
                                setting.SettingValue = txtThreadSize.Text.Trim();
                                break;
                            case "RecreateElasticSearchIndexTaskServerNode":
                                setting.SettingValue = txtNode.Text.Trim();
                                break;
                            case "RecreateElasticSearchIndexUpdateIndexedContentTable":
                                // Convert.ToInt32 turns true into 1 and false into 0, so the
                                // stored string is "1" or "0", the form PopulateTaskSetting reads
                                // back.
                                setting.SettingValue = Convert.ToInt32(chkUpdateIndexedContentTable.Checked).ToString();
                                break;
                            case "RecreateElasticSearchDisableLegacyIndexer":
                                setting.SettingValue = Convert.ToInt32(disableLegacyIndexerChkBox.Checked).ToString();
                                break;
                            case "RecreateElasticSearchProductIndex":
                                setting.SettingValue = Convert.ToInt32(recreateProductIndex.Checked).ToString();
                                break;
                            case "RecreateElasticSearchArticleIndex":
                                setting.SettingValue = Convert.ToInt32(recreateArticleIndex.Checked).ToString();
                                break;
                            case "RecreateElasticSearchVendorIndex":
                                setting.SettingValue = Convert.ToInt32(recreateVendorIndex.Checked).ToString();
                                break;
                            case "RecreateElasticSearchForumIndex":
                                setting.SettingValue = Convert.ToInt32(recreateForumIndex.Checked).ToString();
                                break;
                        }
                    }

                    // Only DataException is caught and reported as an error event; any other
                    // exception from the update propagates out of OnSave.
                    try
                    {
                        // Update task settings in database
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Ok, "Recreate search index task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        // Log exception
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Recreate search index task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// For each of the nine setting names missing from the collection, appends a new entry
        /// carrying only the name and the current task id; the loop in OnSave assigns its value
        /// afterwards. Names already present are skipped, so calling this on a complete collection
        /// adds nothing and never creates duplicates.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            // Batch Size
            if (!taskSettings.HasSetting("RecreateElasticSearchIndexTaskBatchSize"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchIndexTaskBatchSize";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // Thread Size
            if (!taskSettings.HasSetting("RecreateElasticSearchIndexTaskThreadSize"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchIndexTaskThreadSize";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // Server Node
            if (!taskSettings.HasSetting("RecreateElasticSearchIndexTaskServerNode"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchIndexTaskServerNode";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // Update Indexed Content Table
            if (!taskSettings.HasSetting("RecreateElasticSearchIndexUpdateIndexedContentTable"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchIndexUpdateIndexedContentTable";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // DisableLegacyIndexer
            if (!taskSettings.HasSetting("RecreateElasticSearchDisableLegacyIndexer"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchDisableLegacyIndexer";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // RecreateArticleIndex
            if (!taskSettings.HasSetting("RecreateElasticSearchArticleIndex"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchArticleIndex";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // RecreateProductIndex
            if (!taskSettings.HasSetting("RecreateElasticSearchProductIndex"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchProductIndex";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // RecreateVendorIndex
            if (!taskSettings.HasSetting("RecreateElasticSearchVendorIndex"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchVendorIndex";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }

            // RecreateForumIndex
            if (!taskSettings.HasSetting("RecreateElasticSearchForumIndex"))
            {
                TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RecreateElasticSearchForumIndex";
                emptySetting.TaskId = TaskId;
                taskSettings.Add(emptySetting);
            }


        }

        /// <summary>
        /// Closing this dialog does not ask the parent page to refresh.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
