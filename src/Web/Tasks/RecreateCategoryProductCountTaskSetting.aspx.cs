/*
 * Shows and saves two settings of the recreate-category-product-count task, chosen by the "tid"
 * query-string value: a batch size text box and an include-search-categories checkbox. On the
 * first request stored values are copied into the controls only when present and usable, so
 * otherwise the controls keep their markup defaults. On save, FillEmptySettings first adds any
 * missing rows, then a loop assigns the control values by setting name. The collection is written
 * back, and success or a DataException failure is reported through the dialog event.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web.UI.WebControls;
    using System.Globalization;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Admin.Web.Security;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    
    public partial class RecreateCategoryProductCountTaskSetting : DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _taskId;

        private int TaskId
        {
            get
            {
                // A parsed positive id is cached; while the field is 0 or negative the query
                // string is read again, so "tid=8" gives 8 and a missing or non-numeric value
                // gives 0.
                if (_taskId <= 0)
                {
                    string tid = Request.QueryString["tid"];

                    if (!string.IsNullOrEmpty(tid) && int.TryParse(tid, out int intValue))
                    {
                        _taskId = intValue;
                    }
                }

                return _taskId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped on postback so the values the user entered survive until OnSave reads them.
            if (!IsPostBack)
            {
                this.PopulateTaskSetting();
            }
        }
        
        private void PopulateTaskSetting()
        {
            if (this.TaskId > 0)
            {
                TaskSettingCollection triggerSettings = _schedulerService.GetTaskSettings(TaskId);
                
                string batchSize = triggerSettings.GetSettingValue("ReCreateCategoryProductCountTaskBatchSize", string.Empty); 
                // An empty or missing stored batch size leaves the text box with its markup value.
                if (!string.IsNullOrEmpty(batchSize))
                {
                    this.txtBatchSize.Text = batchSize;
                }

                string includeSearchCats = triggerSettings.GetSettingValue("IncludeSearchCategories", string.Empty);
                // TryParse means a stored value that is not a boolean, e.g. "yes", leaves the
                // checkbox as it is rather than throwing.
                if (!string.IsNullOrEmpty(includeSearchCats) && bool.TryParse(includeSearchCats, out bool includeSearchCatsFlag))
                {
                    this.chkIncludeSearchCategories.Checked = includeSearchCatsFlag;
                }
            }
        }

        public override string Title
        {
            get
            {
                return "Task Settings - Recreate Category Product Count";
            }
        }

        public override void OnSave()
        {
            if (this.TaskId > 0)
            {
                Task task = _schedulerService.GetTask(TaskId);

                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Must precede the loop, which only updates rows already present; without it a
                    // task lacking either row would lose that control's value on save.
                    FillEmptySettings(taskSettings);
                    
                    foreach (TaskSetting ts in taskSettings)
                    {
                        switch (ts.SettingName)
                        {
                            case "ReCreateCategoryProductCountTaskBatchSize": 
                            {
                                // Saved as trimmed text with no numeric conversion; an empty box
                                // saves an empty string, which the populate step then treats as
                                // absent.
                                ts.SettingValue = this.txtBatchSize.Text.Trim(); 
                            } break;

                            case "IncludeSearchCategories": 
                            {
                                // Writes "True" or "False" through the invariant culture, which
                                // bool.TryParse accepts when the dialog is reopened.
                                ts.SettingValue = this.chkIncludeSearchCategories.Checked.ToString(CultureInfo.InvariantCulture);
                            } break;
                        }
                    }

                    // Only DataException is caught and logged; any other exception from the update
                    // propagates out of OnSave.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Recreate category product count task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex); 
                        OnDialogEvent(this, DialogEventResult.Faild, "Recreate category product count task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Each check is independent, so a task holding one of the two settings gains only the
        /// other; new rows carry the name and task id, and their values are set by OnSave's loop.
        /// </summary>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("ReCreateCategoryProductCountTaskBatchSize"))
            {
                var ts = new TaskSetting();
                ts.SettingName = "ReCreateCategoryProductCountTaskBatchSize";
                ts.TaskId = TaskId;
                taskSettings.Add(ts);
            }

            if (!taskSettings.HasSetting("IncludeSearchCategories"))
            {
                var ts = new TaskSetting();
                ts.SettingName = "IncludeSearchCategories";
                ts.TaskId = TaskId;
                taskSettings.Add(ts);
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
