using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data.Collections.SettingCollections;

namespace EvlaRix.Platform.Task
{
    /// <summary>
    /// This class is the codebehind for Task Setting page of Associate Products To Generated Categories Task
    /// </summary>
    public class AssociateProductsToGeneratedCategoriesTaskSetting : DialogBase
    {
        /// <summary>
        /// The setting name "AssociateProductsToGeneratedCategoriesTaskBatchSize" is written in
        /// three places in this class (PopulateTaskSetting, OnSave, FillEmptySettings) and must
        /// match in all of them.
        /// </summary>
        SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private Int32 _taskId;
        protected TextBox txtBatchSize;

        /// <summary>
        /// Get the dialog title
        /// </summary>
        public override string Title
        {
            get 
            {
                return "Task Settings - Associate Products To Generated Categories Task Settings";
            }
        }

        /// <summary>
        /// Returns the Task Id of Associate Product To Generated Categories Task
        /// </summary>
        private Int32 TaskId
        {
            get
            {
                // The id is re-read from the "tid" query value until a positive one is cached. A
                // missing or non-numeric value yields 0, and then OnSave does nothing.
                if(_taskId <= 0)
                {
                    string _tid = Request.QueryString["tid"];
                    Int32 id = 0;
                    if (!String.IsNullOrEmpty(_tid) && Int32.TryParse(_tid, out id))
                    {
                        _taskId = id;
                    }
                }

                return _taskId;
            }
        }

        /// <summary>
        /// Set the controls available in the screen
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Load the task settings in the web page.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            //If its not postback then populate the task settings.
            if(!IsPostBack)
            {
                // This runs only on the first request, so on a postback the typed value is not
                // overwritten by the stored one.
                PopulateTaskSetting();
            }
        }

        /// <summary>
        /// Populate task settings
        /// </summary>
        private void PopulateTaskSetting()
        {
            TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

            string batchSize = taskSettings.GetSettingValue("AssociateProductsToGeneratedCategoriesTaskBatchSize", string.Empty);
            // An empty or missing stored value leaves the text box at its markup default.
            if (!String.IsNullOrEmpty(batchSize))
            {
                txtBatchSize.Text = batchSize;
            }
        }

        /// <summary>
        /// Saves the value in database.
        /// </summary>
        public override void OnSave()
        {
            // With no valid task id, or no task found for it, nothing is saved and no dialog event
            // is raised.
            if(TaskId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Task commonCategoryCleanupTask = _schedulerService.GetTask(TaskId);

                if (commonCategoryCleanupTask != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);

                    // This must run before the loop. On a first save the collection has no batch
                    // size row, so the loop would otherwise find nothing to write.
                    FillEmptySettings(taskSettings);

                    foreach (TaskSetting taskSetting in taskSettings)
                    {
                        if(taskSetting.SettingName == "AssociateProductsToGeneratedCategoriesTaskBatchSize")
                        {
                            // The value is stored as the trimmed text exactly as typed, so an
                            // empty box saves an empty value.
                            taskSetting.SettingValue = txtBatchSize.Text.Trim();
                        }
                    }

                    try
                    {
                        // Only a DataException is caught and logged; any other exception
                        // propagates out of OnSave.
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.CommitChanges, "Update product Display status task '" + commonCategoryCleanupTask.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Update product Display status task '" + commonCategoryCleanupTask.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Some settings are neglected as there was no value defined form client. This method will create the empty setting.
        /// </summary>
        /// <param name="taskSettings">Site Setting collecction</param>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            //Create Batch Size Settig.
            if (!taskSettings.HasSetting("AssociateProductsToGeneratedCategoriesTaskBatchSize"))
            {
                // SettingValue is left unset here and is filled by the loop in OnSave.
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "AssociateProductsToGeneratedCategoriesTaskBatchSize";
                taskSetting.TaskId = this.TaskId;
                taskSettings.Add(taskSetting);
            }
         }
    }
}
