/*
 * An admin dialog page that loads and saves the four scheduler task settings for a bulk email
 * subscriber report download: bulk email type, download path, batch size and Excel format. On the
 * first request, OnLoad fills the bulk email type list for the task's site and copies the stored
 * values into the controls. OnSave reloads the settings and adds any of the four that are missing.
 * It then overwrites them from the controls and writes the whole collection back through the
 * scheduler service, raising a success or error dialog event.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
	public class DownloadBulkEmailSubscriberListTaskSetting : DialogBase
	{
		private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
		private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
		private int _taskId;

		/// <summary>
		/// Parses "tid" from the query string on demand and caches it. Only a positive id is
		/// cached, so a missing or non-numeric value (for example tid=abc) yields 0 and the query
		/// string is read again on each access. With 0, loading and saving do nothing.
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

		protected global::System.Web.UI.WebControls.DropDownList ddlBulkEmailType;
		protected global::System.Web.UI.WebControls.TextBox txtDownloadPath;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDownloadPath;
		protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
		protected global::System.Web.UI.WebControls.CompareValidator cvBatchSize;
		protected global::System.Web.UI.WebControls.RadioButton rdbXls;
		protected global::System.Web.UI.WebControls.RadioButton rdbXlsx;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Controls are filled only on the first request so that values posted back by the user
			// are not overwritten before OnSave reads them.
			if (!IsPostBack)
			{
				PopulateTaskSetting();
				// Selects .xls by default whenever loading did not check the .xlsx button,
				// including when the task has no stored format.
				if (!this.rdbXlsx.Checked)
				{
					this.rdbXls.Checked = true;
				}
			}
		}

		#region Load

		/// <summary>
		/// Skipped entirely when TaskId is not positive. A setting that is absent or empty leaves
		/// its control with the content it already has.
		/// </summary>
		private void PopulateTaskSetting()
		{
			if (TaskId > 0)
			{
				PopulateBulkEmailTypes();

				var settings = _schedulerService.GetTaskSettings(TaskId);

				string downloadPath = settings.GetSettingValue("UserReportDownloadPath", String.Empty);
				if (!String.IsNullOrEmpty(downloadPath))
				{
					this.txtDownloadPath.Text = downloadPath;
				}

				var batchSize = settings.GetSettingValue("DownloadExcelBatchSize", String.Empty);
				if (!String.IsNullOrEmpty(batchSize))
				{
					this.txtBatchSize.Text = batchSize;
				}

				var excelFormat = settings.GetSettingValue("ExcelFormat", String.Empty);
				if (!String.IsNullOrEmpty(excelFormat))
				{
					// Any stored value other than exactly ".xlsx" selects the .xls button.
					if (excelFormat == ".xlsx")
					{
						this.rdbXlsx.Checked = true;
					}
					else
					{
						this.rdbXls.Checked = true;
					}
				}
			}
		}

		private void PopulateBulkEmailTypes()
		{
			var task = _schedulerService.GetTask(TaskId);
			// A task without a site leaves the drop-down unbound and without the placeholder item.
			if (task.SiteId.HasValue)
			{
				var bulkEmailTypes = _bulkEmailService.GetBulkEmailTypes(task.SiteId.Value);

				this.ddlBulkEmailType.DataSource = bulkEmailTypes;
				this.ddlBulkEmailType.DataTextField = "Name";
				this.ddlBulkEmailType.DataValueField = "Id";
				this.ddlBulkEmailType.DataBind();

				var settings = _schedulerService.GetTaskSettings(TaskId);

				string bulkEmailTypeId = settings.GetSettingValue("BulkEmailTypeId", String.Empty);
				if (!String.IsNullOrEmpty(bulkEmailTypeId))
				{
					// Only an id present among the site's types is selected. An unmatched stored
					// id leaves the list with its default selection.
					if (this.ddlBulkEmailType.Items.FindByValue(bulkEmailTypeId) != null)
					{
						this.ddlBulkEmailType.Items.FindByValue(bulkEmailTypeId).Selected = true;
					}
				}
				else
				{
					// The placeholder is appended after the bound types, only when no type id is
					// stored. OnSave recognises its "-1" value and skips it.
					ListItem item = new ListItem("-Select-", "-1");
					item.Selected = true;
					this.ddlBulkEmailType.Items.Add(item);
				}
			}
		}
		#endregion

		public override string Title => "Task Settings - Bulk Email type Subscriber Report";

		/// <summary>
		/// Does nothing unless TaskId is positive and the task exists.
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

					// Settings with other names fall through the default branch unchanged, but
					// they are still part of the collection that is updated below.
					foreach (var taskSetting in taskSettings)
					{
						switch (taskSetting.SettingName)
						{
							case "BulkEmailTypeId":
								// Choosing the placeholder keeps whatever value the setting
								// already had, which is empty for a setting just added by
								// FillEmptySettings.
								if (this.ddlBulkEmailType.SelectedValue != "-1")
								{
									taskSetting.SettingValue = this.ddlBulkEmailType.SelectedValue.Trim();
								}
								break;

							case "UserReportDownloadPath":
								taskSetting.SettingValue = this.txtDownloadPath.Text.Trim();
								break;

							case "DownloadExcelBatchSize":
								taskSetting.SettingValue = this.txtBatchSize.Text.Trim();
								break;

							case "ExcelFormat":
								if (this.rdbXlsx.Checked)
								{
									taskSetting.SettingValue = ".xlsx";
								}
								else
								{
									taskSetting.SettingValue = ".xls";
								}
								break;

							default:
								break;
						}
					}

					string insertSuccessMessage = String.Format("Download bulk email subscriber report task '{0}' settings saved.", task.TaskName);

					// Only a DataException is caught and logged. The success event passes an extra
					// true argument that the error event does not.
					try
					{
						_schedulerService.UpdateTaskSettings(taskSettings);
						this.OnDialogEvent(this, DialogEventResult.Success, insertSuccessMessage, true);
					}
					catch (DataException ex)
					{
						Log.Error(ex);
						string insertErrorMessage = String.Format("Download bulk email subscriber report task '{0}' settings save failed.", task.TaskName);
						this.OnDialogEvent(this, DialogEventResult.Error, insertErrorMessage);
					}
				}
			}
		}

		/// <summary>
		/// Makes sure each of the four setting names has an entry, so the switch in OnSave has
		/// something to write. Missing ones are appended with only a name and TaskId set. Existing
		/// entries are left as they are. This must run before the loop in OnSave.
		/// </summary>
		private void FillEmptySettings(TaskSettingCollection taskSettings)
		{
			// BulkEmailTypeId
			if (!taskSettings.HasSetting("BulkEmailTypeId"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting bulkEmailTypeId = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				bulkEmailTypeId.SettingName = "BulkEmailTypeId";
				bulkEmailTypeId.TaskId = TaskId;
				taskSettings.Add(bulkEmailTypeId);
			}

			// UserReportDownloadPath
			if (!taskSettings.HasSetting("UserReportDownloadPath"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting path = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				path.SettingName = "UserReportDownloadPath";
				path.TaskId = TaskId;
				taskSettings.Add(path);
			}

			// ExcelFormat
			if (!taskSettings.HasSetting("ExcelFormat"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting excelFormat = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				excelFormat.SettingName = "ExcelFormat";
				excelFormat.TaskId = TaskId;
				taskSettings.Add(excelFormat);
			}

			// DownloadExcelBatchSize
			if (!taskSettings.HasSetting("DownloadExcelBatchSize"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting batchSize = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				batchSize.SettingName = "DownloadExcelBatchSize";
				batchSize.TaskId = TaskId;
				taskSettings.Add(batchSize);
			}
		}

		public override bool RefreshParentOnClose { get { return false; } }
	}
}
