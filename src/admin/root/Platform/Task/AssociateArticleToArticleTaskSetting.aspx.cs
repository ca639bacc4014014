/*
 * Edits the stored settings of one scheduled article-to-article association task inside an admin
 * dialog. The task ID comes from the tid query string. On first load, PopulateTaskSetting copies
 * the task's settings into the form, turning the two stored article type IDs into names by way of
 * the site's article type list loaded in OnInit. OnSave works the other way: it makes sure all
 * four named settings exist, copies the trimmed form values into them, turns typed type names back
 * into IDs, and writes the collection back through the scheduler service, reporting the outcome as
 * a dialog event.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    using VerticalPlatform.Core.Services;

    /// <summary>
    /// Article to article association task setting form page.
    /// </summary>
    public partial class AssociateArticleToArticleTaskSetting : DialogBase
    {
        /// <summary>
        /// Article service.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// Scheduler service.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Task Id.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Article types.
        /// </summary>
        private ArticleTypeCollection _articleTypes = new ArticleTypeCollection();

        /// <summary>
        /// Gets task ID.
        /// </summary>
        private int TaskId
        {
            // Parses the tid query string value on demand and caches it. A missing or non-numeric
            // value leaves the result at 0, which every caller treats as no task, so all work is
            // skipped. A cached value of 0 or less is not kept, so the query string is parsed
            // again on the next read.
            get
            {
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

        #region Init Events

        /// <summary>
        /// Perform any initialization that is required.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Loads the article types of the current admin site. Both the name lookup and the ID
            // lookup below search only this list, so a type that is not in it counts as unknown.
            _articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
        }
        #endregion

        #region Page Events

        /// <summary>
        /// Event raised to load the page.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Fills the controls only on the first request, so on a postback the values the user
            // typed are kept rather than overwritten with the stored ones.
            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        #endregion Page Events

        #region Helpers

        /// <summary>
        /// Populate the task settings.
        /// </summary>
        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                // A setting the task does not have comes back as an empty string, which leaves its
                // control at the value given in the markup.
                string nodeScore = taskSettings.GetSettingValue("ArticleToArticleNodeScore", string.Empty);
                string sourceArticleTypeIdValue = taskSettings.GetSettingValue("ArticleToArticleSourceArticleTypeId", string.Empty);
                string targetedArticleTypeIdValue = taskSettings.GetSettingValue("ArticleToArticleTargetedArticleTypeId", string.Empty);
                string batchSize = taskSettings.GetSettingValue("AssociateArticleToArticleTaskBatchSize", string.Empty);
                int sourceArticleTypeId = 0;
                int targetedArticleTypeId = 0;

                if (!string.IsNullOrEmpty(nodeScore))
                {
                    txtNodeScore.Text = nodeScore;
                }

                // The type settings hold numeric IDs, but the form shows type names. A non-numeric
                // stored value is skipped. An ID not found in the site's list shows an empty box:
                // stored "7" with no type 7 gives an empty name.
                if (!string.IsNullOrEmpty(sourceArticleTypeIdValue))
                {
                    if (int.TryParse(sourceArticleTypeIdValue, out sourceArticleTypeId))
                    {
                        txtSourceArticleType.Text = GetArticleTypeName(sourceArticleTypeId);
                    }
                }

                if (!string.IsNullOrEmpty(targetedArticleTypeIdValue))
                {
                    if (int.TryParse(targetedArticleTypeIdValue, out targetedArticleTypeId))
                    {
                        txtTargetedArticleType.Text = GetArticleTypeName(targetedArticleTypeId);
                    }
                }

                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }
            }
        }
        #endregion

        #region DialogPage Override

        /// <summary>
        /// Gets the title for the dialog.
        /// </summary>
        public override string Title
        {
            get { return "Task Settings - Associate Article to Article"; }
        }

        /// <summary>
        /// Save the task settings.
        /// </summary>
        public override void OnSave()
        {
            // Without a valid task ID or an existing task, nothing is saved and no dialog event is
            // raised.
            if (TaskId > 0)
            {
                Task task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
                    // Adds any of the four settings the task lacks, so the switch below finds and
                    // assigns every one of them.
                    FillEmptySettings(taskSettings);
                    foreach (TaskSetting taskSetting in taskSettings)
                    {
                        switch (taskSetting.SettingName)
                        {
                            case "ArticleToArticleNodeScore":
                                // Node score and batch size are stored as typed, after trimming;
                                // this method does no parsing of them.
                                taskSetting.SettingValue = txtNodeScore.Text.Trim();
                                break;
                            case "ArticleToArticleSourceArticleTypeId":
                                // Turns the typed name back into an ID. An empty result for a
                                // non-empty name means no site type has that name: "News" missing
                                // from the list gives an empty string and the error below. An
                                // empty box simply stores an empty value.
                                taskSetting.SettingValue = GetArticleTypeId(txtSourceArticleType.Text.Trim());
                                if (string.IsNullOrEmpty(taskSetting.SettingValue) && !string.IsNullOrEmpty(txtSourceArticleType.Text.Trim()))
                                {
                                    // The typed name is HTML-encoded before it is put into the
                                    // message text.
                                    OnDialogEvent(this, DialogEventResult.Error, "Article type '" + Server.HtmlEncode(txtSourceArticleType.Text.Trim()) + "' does not exist.");
                                    // Returning here skips UpdateTaskSettings, so none of the
                                    // settings are saved, including those already assigned earlier
                                    // in the loop.
                                    return;
                                }

                                break;
                            case "ArticleToArticleTargetedArticleTypeId":
                                taskSetting.SettingValue = GetArticleTypeId(txtTargetedArticleType.Text.Trim());
                                if (string.IsNullOrEmpty(taskSetting.SettingValue) && !string.IsNullOrEmpty(txtTargetedArticleType.Text.Trim()))
                                {
                                    OnDialogEvent(this, DialogEventResult.Error, "Article type '" + Server.HtmlEncode(txtTargetedArticleType.Text.Trim()) + "' does not exist.");
                                    return;
                                }

                                break;
                            case "AssociateArticleToArticleTaskBatchSize":
                                taskSetting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                        }
                    }

                    // Only DataException is caught, logged and reported as an error. Any other
                    // exception leaves this method unhandled.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Closed, "Associate article to article task '" + task.TaskName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Associate article to article task '" + task.TaskName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Fill empty task settings.
        /// </summary>
        /// <param name="taskSettings">The task settings.</param>
        private void FillEmptySettings(TaskSettingCollection taskSettings)
        {
            // A new setting gets only its name and the task ID; OnSave's switch sets its value
            // afterwards. Settings already present are left untouched, so none is added twice.
            if (!taskSettings.HasSetting("ArticleToArticleNodeScore"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "ArticleToArticleNodeScore";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }

            if (!taskSettings.HasSetting("ArticleToArticleSourceArticleTypeId"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "ArticleToArticleSourceArticleTypeId";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }

            if (!taskSettings.HasSetting("ArticleToArticleTargetedArticleTypeId"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "ArticleToArticleTargetedArticleTypeId";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }

            if (!taskSettings.HasSetting("AssociateArticleToArticleTaskBatchSize"))
            {
                TaskSetting taskSetting = new TaskSetting();
                taskSetting.SettingName = "AssociateArticleToArticleTaskBatchSize";
                taskSetting.TaskId = TaskId;
                taskSettings.Add(taskSetting);
            }
        }

        /// <summary>
        /// Gets the article type name.
        /// </summary>
        /// <param name="articleTypeId">Article type ID</param>
        /// <returns>Return article type name.</returns>
        private string GetArticleTypeName(int articleTypeId)
        {
            string articleTypeName = string.Empty;

            // Returns the name of the first type with this ID, or an empty string when none
            // matches.
            ArticleType articleType = _articleTypes.FirstOrDefault(a => a.Id == articleTypeId);
            if (articleType != null)
            {
                articleTypeName = articleType.ArticleTypeName;
            }

            return articleTypeName;
        }

        /// <summary>
        /// Gets the article type ID.
        /// </summary>
        /// <param name="articleTypeName">Article type name.</param>
        /// <returns>Return the article type ID.</returns>
        private string GetArticleTypeId(string articleTypeName)
        {
            string articleTypeId = string.Empty;
            // An empty name yields an empty ID without searching the list.
            if (!string.IsNullOrEmpty(articleTypeName))
            {
                // The string == comparison is exact and case-sensitive, so "news" does not find
                // "News". If two types share a name, the first one in the list wins.
                ArticleType articleType = _articleTypes.FirstOrDefault(a => a.ArticleTypeName == articleTypeName);
                if (articleType != null)
                {
                    // Invariant culture keeps the stored ID a plain digit string: 12 becomes "12".
                    articleTypeId = articleType.Id.ToString(CultureInfo.InvariantCulture);
                }
            }

            return articleTypeId;
        }

        /// <summary>
        /// Refresh parent page when popup is closed.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
