/*
 * Shows and saves the batch-size setting of a scheduler task that is chosen by the "tid" query
 * string. OnLoad puts the stored value into txtBatchSize only on the first request, so a postback
 * keeps the user's edit. OnSave loads the task and its settings, hands the trimmed text to
 * AddSetting, and then stores the whole collection through the scheduler service. Both paths do
 * nothing when TaskId is not positive. A DataException on update is logged and reported to the
 * dialog as an error, and the dialog is not closed.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    using VerticalPlatform.Core.Services;

    /// <summary>
    /// Vendor product to article association task setting form page.
    /// </summary>
    public partial class AssociateVendorAllProductsToArticleTaskSetting : DialogBase
    {
        /// <summary>
        /// Scheduler service.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Task Id.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Gets task ID.
        /// </summary>
        private int TaskId
        {
            get
            {
                // The query string is parsed only while the cached id is zero or negative. A
                // missing, non-numeric or negative "tid" (for example "abc" or "-3") leaves
                // _taskId non-positive, so every later read parses again.
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];
                    int id = 0;
                    if (!string.IsNullOrEmpty(taskId))
                    {
                        if (int.TryParse(taskId, out id))
                        {
                            _taskId = id;
                        }
                    }
                }

                return _taskId;
            }
        }

        #region Page Events

        /// <summary>
        /// Event raised to load the page.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                if (TaskId > 0)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // The empty default lets the check below leave the text box's markup value in
                    // place when the task has no stored batch size.
                    string batchSize = taskSettings.GetSettingValue("AssociateVendorAllProductsToArticleTaskBatchSize", string.Empty);

                    if (!string.IsNullOrEmpty(batchSize))
                    {
                        txtBatchSize.Text = batchSize;
                    }
                }
            }
        }

        #endregion Page Events

        #region DialogPage Override

        /// <summary>
        /// Gets the title for the dialog.
        /// </summary>
        public override string Title
        {
            get { return "Associate Vendor All Products to Article Task Setting"; }
        }

        /// <summary>
        /// Save the task settings.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

            if (TaskId > 0)
            {
                Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // The text is passed after trimming only, because this page makes no numeric
                    // check of its own.
                    AddSetting(taskSettings, "AssociateVendorAllProductsToArticleTaskBatchSize", txtBatchSize.Text.Trim(), TaskId);

                    try
                    {
                        // The collection saved here is the one fetched above plus the batch-size
                        // entry, so the task's other settings go along with it.
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Closed, "Associate article to article task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        // The exception is logged before the dialog is told, because the dialog
                        // only gets a short failure message and stays open.
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Associate article to article task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }
        #endregion
    }
}
