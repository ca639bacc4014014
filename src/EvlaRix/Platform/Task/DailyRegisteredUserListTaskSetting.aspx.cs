/*
 * Backs a settings dialog for the scheduled task whose id comes from the "tid" query-string value.
 * On first load it copies each non-empty stored setting into its form control. On save it re-reads
 * the settings and adds blank entries for any of the six expected names that are missing. It then
 * overwrites those entries from the form and persists them only when the recipient text passes the
 * email service's check. Validate separately rejects grouping XML that does not parse or has no
 * Sites/Site/Mappings/Mapping/Field nodes.
 */
using System;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.XPath;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
	public class DailyRegisteredUserListTaskSetting : DialogBase
	{
		private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
		/// <summary>
		/// Used only to check the recipient text before settings are persisted.
		/// </summary>
		private EmailService _emailService = ServiceFactory.CreateService<EmailService>();
		private int _taskId;

		/// <summary>
		/// Caches the parsed id only once it is positive, so "tid=12" is parsed once and later
		/// reads return 12. A missing or unparsable value such as "tid=abc" yields 0, and "tid=-3"
		/// yields -3. Both are re-parsed on every read, and callers treat any value &lt;= 0 as no
		/// task.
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

		#region Declarations

		protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvBatchSize;
		protected global::System.Web.UI.WebControls.CompareValidator cvBatchSize;
		protected global::System.Web.UI.WebControls.TextBox txtEmailSubject;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEmailSubject;
		protected global::System.Web.UI.WebControls.TextBox txtDaysOfInterest;
		protected global::System.Web.UI.WebControls.CompareValidator cvDaysOfInterest;
		protected global::System.Web.UI.WebControls.TextBox txtRecipientEmail;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRecipientEmail;
		protected DropDownList ddlExcelFormat;
		protected global::System.Web.UI.WebControls.TextBox txtFieldGroupingXML;

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Populating only on the first request keeps stored values from replacing what the
			// user posted before OnSave reads the controls.
			if (!IsPostBack)
			{
				PopulateTaskSetting();
			}
		}

		#region Load
		private void PopulateTaskSetting()
		{
			if (TaskId > 0)
			{
				var settings = _schedulerService.GetTaskSettings(TaskId);

				string batchSize = settings.GetSettingValue("TaskBatchSize", String.Empty);
				if (!String.IsNullOrEmpty(batchSize))
				{
					this.txtBatchSize.Text = batchSize;
				}

				string emailRecepient = settings.GetSettingValue("DailyRegisteredUserListEmailRecipients", String.Empty);
				if (!String.IsNullOrEmpty(emailRecepient))
				{
					this.txtRecipientEmail.Text = emailRecepient;
				}

				// Unlike the other reads, this passes ".xls" rather than String.Empty as the
				// fallback argument.
				var excelFormat = settings.GetSettingValue("ExcelFormat", ".xls");
				if (!String.IsNullOrEmpty(excelFormat))
				{
					ddlExcelFormat.SelectedValue = excelFormat;
				}

				string emailSubject = settings.GetSettingValue("DailyRegisteredUserListEmailSubject", String.Empty);
				if (!String.IsNullOrEmpty(emailSubject))
				{
					this.txtEmailSubject.Text = emailSubject;
				}

				string emailFieldGroupingXML = settings.GetSettingValue("DailyRegisteredUserListGroupingXML", String.Empty);
				if (!String.IsNullOrEmpty(emailFieldGroupingXML))
				{
					this.txtFieldGroupingXML.Text = emailFieldGroupingXML;
				}

				string emailDaysOfInterest = settings.GetSettingValue("DailyRegisteredUserListDaysOfInterest", String.Empty);
				if (!String.IsNullOrEmpty(emailDaysOfInterest))
				{
					this.txtDaysOfInterest.Text = emailDaysOfInterest;
				}
			}
		}
		#endregion

		public override string Title { get { return "Task Settings - Daily Registered User List"; } }

		/// <summary>
		/// Settings are re-read from the service rather than kept from load, and names other than
		/// the six edited here are persisted with their loaded values.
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

					// FillEmptySettings must run first: the switch assigns only to entries already
					// in the collection, so a setting never saved before would otherwise be
					// skipped and not written.
					foreach (var taskSetting in taskSettings)
					{
						// Text values are trimmed, so "  50 " is stored as "50"; the dropdown
						// value is taken as is.
						switch (taskSetting.SettingName)
						{
							case "TaskBatchSize":
								taskSetting.SettingValue = this.txtBatchSize.Text.Trim();
								break;

							case "DailyRegisteredUserListEmailRecipients":
								taskSetting.SettingValue = this.txtRecipientEmail.Text.Trim();
								break;

							case "DailyRegisteredUserListEmailSubject":
								taskSetting.SettingValue = this.txtEmailSubject.Text.Trim();
								break;

							case "ExcelFormat":
								taskSetting.SettingValue = this.ddlExcelFormat.SelectedValue;
								break;

							case "DailyRegisteredUserListGroupingXML":
								taskSetting.SettingValue = this.txtFieldGroupingXML.Text.Trim();
								break;

							case "DailyRegisteredUserListDaysOfInterest":
								taskSetting.SettingValue = this.txtDaysOfInterest.Text.Trim();
								break;
						}
					}

					try
					{
						string saveMessage;
						// This check runs after the collection has been changed in memory but
						// before UpdateTaskSettings. Invalid addresses therefore leave the stored
						// settings unchanged, and the whole trimmed recipient text goes to
						// ValidateEmails in one call.
						if (_emailService.ValidateEmails(txtRecipientEmail.Text.Trim()))
						{
							saveMessage = String.Format("Daily Registered User List task '{0}' settings saved.", task.TaskName);
							_schedulerService.UpdateTaskSettings(taskSettings);
							this.OnDialogEvent(this, DialogEventResult.Success, saveMessage, true);
						}
						else
						{
							this.OnDialogEvent(this, DialogEventResult.Error, "Recipient email field contains invalid email addresses.");
						}
					}
					catch (DataException ex)
					{
						// Only DataException is caught; it is logged and reported with the task
						// name, while other exception types propagate.
						Log.Error(ex);
						string saveMessage = String.Format("Daily Registered User List task '{0}' settings save failed.", task.TaskName);
						this.OnDialogEvent(this, DialogEventResult.Error, saveMessage);
					}
				}
			}
		}

		/// <summary>
		/// For each of the six names that HasSetting reports absent, appends a TaskSetting carrying
		/// only that name and this TaskId. OnSave's loop then sets its value; on a complete
		/// collection nothing is added.
		/// </summary>
		private void FillEmptySettings(TaskSettingCollection taskSettings)
		{
			// TaskBatchSize
			if (!taskSettings.HasSetting("TaskBatchSize"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting batchSize = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				batchSize.SettingName = "TaskBatchSize";
				batchSize.TaskId = TaskId;
				taskSettings.Add(batchSize);
			}

			// DailyRegisteredUserListEmailRecipients
			if (!taskSettings.HasSetting("DailyRegisteredUserListEmailRecipients"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting emailRecipients = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				emailRecipients.SettingName = "DailyRegisteredUserListEmailRecipients";
				emailRecipients.TaskId = TaskId;
				taskSettings.Add(emailRecipients);
			}

			// DailyRegisteredUserListEmailSubject
			if (!taskSettings.HasSetting("DailyRegisteredUserListEmailSubject"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting emailSubject = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				emailSubject.SettingName = "DailyRegisteredUserListEmailSubject";
				emailSubject.TaskId = TaskId;
				taskSettings.Add(emailSubject);
			}

			// ExcelFormat
			if (!taskSettings.HasSetting("ExcelFormat"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting excelFormat = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				excelFormat.SettingName = "ExcelFormat";
				excelFormat.TaskId = TaskId;
				taskSettings.Add(excelFormat);
			}

			// DailyRegisteredUserListGroupingXML
			if (!taskSettings.HasSetting("DailyRegisteredUserListGroupingXML"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting groupingXML = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				groupingXML.SettingName = "DailyRegisteredUserListGroupingXML";
				groupingXML.TaskId = TaskId;
				taskSettings.Add(groupingXML);
			}

			// DailyRegisteredUserListDaysOfInterest
			if (!taskSettings.HasSetting("DailyRegisteredUserListDaysOfInterest"))
			{
				VerticalPlatform.Core.Data.Entities.Settings.TaskSetting daysOfInterest = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
				daysOfInterest.SettingName = "DailyRegisteredUserListDaysOfInterest";
				daysOfInterest.TaskId = TaskId;
				taskSettings.Add(daysOfInterest);
			}
		}

		public override bool RefreshParentOnClose { get { return false; } }

		/// <summary>
		/// Empty grouping text counts as valid. Whitespace-only text is not empty, but it trims to
		/// "" and LoadXml then throws XmlException, giving "Invalid XML document".
		/// </summary>
		public override bool Validate()
		{
			bool isValidate = true;
			if (!string.IsNullOrEmpty(this.txtFieldGroupingXML.Text))
			{
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.LoadXml(this.txtFieldGroupingXML.Text.Trim());
					// The relative path is evaluated from the document node, so the root element
					// must be Sites with Site, Mappings, Mapping and Field nested in that order. A
					// well-formed document rooted at any other element matches zero nodes and
					// fails.
					XmlNodeList fieldGroupingNodeList = xmlDocument.SelectNodes("Sites/Site/Mappings/Mapping/Field");
					if (fieldGroupingNodeList.Count == 0)
					{
						isValidate = false;
						this.OnDialogEvent(this, DialogEventResult.Error, "There is some invalid nodes in XML document.");
					}

				}
				catch (XmlException)
				{
					isValidate = false;
					this.OnDialogEvent(this, DialogEventResult.Error, "Invalid XML document.");
				}
				catch (XPathException)
				{
					isValidate = false;
					this.OnDialogEvent(this, DialogEventResult.Error, "There is some invalid nodes in XML document.");
				}
			}
			return isValidate;
		}
	}
}
