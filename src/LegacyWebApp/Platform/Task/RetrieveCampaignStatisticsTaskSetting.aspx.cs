/*
 * Edits the single days-of-interest setting of one scheduled task in a dialog page, keyed by the
 * "tid" query string. The first request copies the stored value into the text box. OnSave reloads
 * the settings, adds an empty entry for the name if it is missing, writes the trimmed text into it
 * and saves the collection, reporting the result through OnDialogEvent.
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
	public class RetrieveCampaignStatisticsTaskSetting : DialogBase
	{
		private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

		/// <summary>
		/// Cached task id; TaskId keeps reading "tid" while this is 0 or negative, and a missing or
		/// non-numeric value leaves it 0, so load and save do nothing.
		/// </summary>
		private int _taskId = 0;

		/// <summary>
		/// Days of interest
		/// </summary>
		protected TextBox txtDaysOfInterest;
        /// <summary>
        /// Validators for the days box; this class sets no rules on them itself.
        /// </summary>
        protected RequiredFieldValidator rfvDaysOfInterest;
        protected RegularExpressionValidator revDaysOfInterest;
        
        private int TaskId
        {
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
            // Filling only on the first request keeps the posted text intact for OnSave, which
            // reads it on the postback.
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

				// Get current setting value & display it in TextBox
                string daysOfInterest = taskSettings.GetSettingValue("RetrieveCampaignStatisticsTaskDaysOfInterest", string.Empty);

                // An empty or absent stored value leaves the text box as the markup defines it.
                if (!string.IsNullOrEmpty(daysOfInterest))
				{
                    txtDaysOfInterest.Text = daysOfInterest;
				}
			}
		}

		/// <summary>
		/// Dialog Box title
		/// </summary>
		public override string Title
		{
			get { return "Task Settings - Retrieve Campaign Statistics"; }
		}

		/// <summary>
		/// Save task settings
		/// </summary>
		public override void OnSave()
		{
            if (TaskId > 0)
			{
                // Load existing task object
                VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(TaskId);
				if (task != null)
				{
					// Add missing settings so that they become available to update.
					TaskSettingCollection taskSettings = _schedulerService.GetTaskSettings(TaskId);
					// Guarantees the days-of-interest entry exists, so the switch below finds it
					// even for a task that never saved this setting.
					FillEmptySettings(taskSettings);

					foreach (TaskSetting setting in taskSettings)
					{
						switch (setting.SettingName)
						{
                            case "RetrieveCampaignStatisticsTaskDaysOfInterest":
                                // The text is stored trimmed; this class does no further checking
                                // of its content.
                                setting.SettingValue = txtDaysOfInterest.Text.Trim();
								break;
						}
					}

					// Only DataException is caught and reported as an error event; other
					// exceptions propagate to the caller.
					try
					{
						// Update task settings in database
						_schedulerService.UpdateTaskSettings(taskSettings);
                        OnDialogEvent(this, DialogEventResult.Ok, "Retrieve campaign statistics task '" + task.TaskName + "' settings saved.", true);
					}
					catch (DataException ex)
					{
						// Log exception
						Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Error, "Retrieve campaign statistics task '" + task.TaskName + "' settings save failed.");
					}
				}
			}
		}

		/// <summary>
		/// Appends an entry with only the name and task id when the setting is missing; an existing
		/// entry is left alone, so no duplicate is added.
		/// </summary>
		private void FillEmptySettings(TaskSettingCollection taskSettings)
		{
			// Days of interest
            if (!taskSettings.HasSetting("RetrieveCampaignStatisticsTaskDaysOfInterest"))
			{
				TaskSetting emptySetting = new TaskSetting();
                emptySetting.SettingName = "RetrieveCampaignStatisticsTaskDaysOfInterest";
				emptySetting.TaskId = TaskId;
				taskSettings.Add(emptySetting);
			}
		}

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
	}
}
