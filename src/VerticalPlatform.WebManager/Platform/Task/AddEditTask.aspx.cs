/*
 * Runs an ASP.NET Web Forms dialog that creates a new scheduler task or edits an existing one,
 * chosen by a positive "tid" query-string value. On the first request it fills the task-type,
 * email-notification and site dropdowns, then copies a stored task into the controls; the
 * dropdowns must be filled first, because a selection can only be set to a value that already
 * exists as an item. OnSave builds a Task entity from the controls, either fresh or fetched by id,
 * checks the notification addresses, and saves it through the scheduler service. Each outcome is
 * reported through OnDialogEvent. Validate only checks that a task type is selected, and the
 * dialog title is recomputed on every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using System.Globalization;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;

using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.Task
{
	public partial class AddEditTask : VerticalPlatform.Admin.Web.UI.DialogBase
	{
		/// <summary>
		/// Shared by PopulateTask, which reads the stored task, and OnSave, which reads it again
		/// and then persists it.
		/// </summary>
		private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Used only in OnSave to check the notification address text before anything is saved.
        /// </summary>
        private EmailService _emailService = ServiceFactory.CreateService<EmailService>();
		
		/// <summary>
		/// Cached id parsed from the query string; 0 means no valid "tid" was found.
		/// </summary>
		private int _taskId;
		/// <summary>
		/// Set by SetPopupTitle on every load and returned by Title; it is null until OnLoad has
		/// run.
		/// </summary>
		private string _title;
		
		/// <summary>
		/// Parses "tid" lazily and caches it. For "tid=12" it returns 12; for "tid=abc" or no
		/// parameter it returns 0. Because the cache is only skipped for values of 0 or less,
		/// "tid=-5" is parsed again on each access and returns -5. Every caller tests for a value
		/// above 0, so zero and negative ids both mean a new task.
		/// </summary>
		private int TaskId
		{
			get
			{
				// A value of 0 or less counts as not cached, so the query string is read again.
				if (_taskId <= 0)
				{
					string taskId = Request.QueryString["tid"];
					int tid = 0;
					if (!string.IsNullOrEmpty(taskId) && int.TryParse(taskId, out tid))
					{
						_taskId = tid;
					}
				}
				return _taskId;
			}
		}
		
        /// <summary>
        /// Builds a grouped task-type list. Each group starts with a header item that has an empty
        /// value and the "disabled" attribute, followed by its task types. Each task type shows its
        /// name from EnumHelper, indented, and its value is the enum's integer written with the
        /// invariant culture. That lets PopulateTask select a stored type, and OnSave turn the
        /// selection back into a TaskType with int.Parse.
        /// </summary>
        private void PopulateTaskTypes()
		{

                // The empty value is what Validate checks for, so a selected header is rejected
                // before OnSave's int.Parse would fail on an empty string.
                ListItem siteHeader = new ListItem("Site", string.Empty);
                siteHeader.Attributes.Add("disabled", "disabled");
                ddlTaskType.Items.Add(siteHeader);
                // HtmlDecode turns the four "&nbsp;" entities into real non-breaking space
                // characters, so the indent is part of the item text rather than markup.
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteDeleteInvalidSpecs), ((int)TaskType.SiteDeleteInvalidSpecs).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteValidateSpecs), ((int)TaskType.SiteValidateSpecs).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteReportNewUsersThisFortnight), ((int)TaskType.SiteReportNewUsersThisFortnight).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteRemoveLicenceOffers), ((int)TaskType.SiteRemoveLicenceOffers).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteAdvertPackageExpired), ((int)TaskType.SiteAdvertPackageExpired).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteFollowupMessageProcess), ((int)TaskType.SiteFollowupMessageProcess).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteRecalculateTreeCounts), ((int)TaskType.SiteRecalculateTreeCounts).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessDownloadables), ((int)TaskType.SiteProcessDownloadables).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteCloseRestartSandBoxes), ((int)TaskType.SiteCloseRestartSandBoxes).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessListingFlags), ((int)TaskType.SiteProcessListingFlags).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessAdvancedSearchProfiles), ((int)TaskType.SiteProcessAdvancedSearchProfiles).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessUserAlerts), ((int)TaskType.SiteProcessUserAlerts).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessTreeSearchProfiles), ((int)TaskType.SiteProcessTreeSearchProfiles).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessUserDownloadables), ((int)TaskType.SiteProcessUserDownloadables).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteNotifyAllUsers), ((int)TaskType.SiteNotifyAllUsers).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteSendDigest), ((int)TaskType.SiteSendDigest).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteHousekeep), ((int)TaskType.SiteHousekeep).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteTriggerNextCommissionRewardProcess), ((int)TaskType.SiteTriggerNextCommissionRewardProcess).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteRenewSubscription), ((int)TaskType.SiteRenewSubscription).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteDeleteUnpaidListings), ((int)TaskType.SiteDeleteUnpaidListings).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteModerateUnpaidListings), ((int)TaskType.SiteModerateUnpaidListings).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteMailUsersWithUnpaidListings), ((int)TaskType.SiteMailUsersWithUnpaidListings).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessSuggestedProducts), ((int)TaskType.SiteProcessSuggestedProducts).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteUpsert), ((int)TaskType.SiteUpsert).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteComputeTouchpoints), ((int)TaskType.SiteComputeTouchpoints).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProduceAndEmailRSS), ((int)TaskType.SiteProduceAndEmailRSS).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteUnpublishDealsWithExpiredOffers), ((int)TaskType.SiteUnpublishDealsWithExpiredOffers).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessBusinessAlerts), ((int)TaskType.SiteProcessBusinessAlerts).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessQuotes), ((int)TaskType.SiteProcessQuotes).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteReIndexTree), ((int)TaskType.SiteReIndexTree).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessElasticUpdates), ((int)TaskType.SiteProcessElasticUpdates).ToString(CultureInfo.InvariantCulture)));
                
                // The remaining groups repeat the same pattern: a disabled header with an empty
                // value, then indented items.
                ListItem bulkEmailHeader = new ListItem("BulkEmail", string.Empty);
                bulkEmailHeader.Attributes.Add("disabled", "disabled");
                ddlTaskType.Items.Add(bulkEmailHeader);
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteBulkSendEmailCompaigns), ((int)TaskType.SiteBulkSendEmailCompaigns).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteBulkProcessCampaigns), ((int)TaskType.SiteBulkProcessCampaigns).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteSendNewsletterCompaigns), ((int)TaskType.SiteSendNewsletterCompaigns).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteSyncE4MEmails), ((int)TaskType.SiteSyncE4MEmails).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessMetricsLogsTransactionError), ((int)TaskType.SiteProcessMetricsLogsTransactionError).ToString(CultureInfo.InvariantCulture)));
                
                ListItem searchHeader = new ListItem("Search", string.Empty);
                searchHeader.Attributes.Add("disabled", "disabled");
                ddlTaskType.Items.Add(searchHeader);
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessCrawlerByUrl), ((int)TaskType.SiteProcessCrawlerByUrl).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessCrawler), ((int)TaskType.SiteProcessCrawler).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteQueueSitemapRefresh), ((int)TaskType.SiteQueueSitemapRefresh).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteRefreshSOLRSearchData), ((int)TaskType.SiteRefreshSOLRSearchData).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteUpdateSearch), ((int)TaskType.SiteUpdateSearch).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessRecentlyAddedListings), ((int)TaskType.SiteProcessRecentlyAddedListings).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteProcessSitemap), ((int)TaskType.SiteProcessSitemap).ToString(CultureInfo.InvariantCulture)));
                
                ListItem archiveHeader = new ListItem("Archive", string.Empty);
                archiveHeader.Attributes.Add("disabled", "disabled");
                ddlTaskType.Items.Add(archiveHeader);
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteArchiveCustomerData), ((int)TaskType.SiteArchiveCustomerData).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteArchiveGatewayData), ((int)TaskType.SiteArchiveGatewayData).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteArchiveListings), ((int)TaskType.SiteArchiveListings).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteArchiveExpiredSubscriptionData), ((int)TaskType.SiteArchiveExpiredSubscriptionData).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SiteArchiveEmailLogs), ((int)TaskType.SiteArchiveEmailLogs).ToString(CultureInfo.InvariantCulture)));
                
                // This group lists the Rapid-prefixed enum members rather than Site-prefixed ones.
                ListItem rapidHeader = new ListItem("Rapid", string.Empty);
                rapidHeader.Attributes.Add("disabled", "disabled");
                ddlTaskType.Items.Add(rapidHeader);
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RapidCalculateAllScoreTotals), ((int)TaskType.RapidCalculateAllScoreTotals).ToString(CultureInfo.InvariantCulture)));
                ddlTaskType.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RapidUpdateElasticSearchScoreTotals), ((int)TaskType.RapidUpdateElasticSearchScoreTotals).ToString(CultureInfo.InvariantCulture)));
		}
		
		/// <summary>
		/// Fills the notification-setting list in a fixed order, using display text from EnumHelper
		/// and integer values. A new task defaults to WhenStoppedDuetoError. When editing,
		/// PopulateTask runs afterwards and replaces that default with the stored setting, so this
		/// method must run first.
		/// </summary>
		private void PopulateEmailNotificationSettings()
		{
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.Always), ((int)TaskEmailNotificationSetting.Always).ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.OnlyOnError), ((int)TaskEmailNotificationSetting.OnlyOnError).ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.Never), ((int)TaskEmailNotificationSetting.Never).ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.WhenStoppedDuetoError), ((int)TaskEmailNotificationSetting.WhenStoppedDuetoError)	.ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.OnSuccess), ((int)TaskEmailNotificationSetting.OnSuccess).ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.SuccessAndFailures), ((int)TaskEmailNotificationSetting.SuccessAndFailures).ToString(CultureInfo.InvariantCulture)));
			ddlTaskEmailNotificationSetting.Items.Add(new ListItem(EnumHelper.GetTaskEmailNotificationSetting(TaskEmailNotificationSetting.WhenNotificationGenerated), ((int)TaskEmailNotificationSetting.WhenNotificationGenerated).ToString(CultureInfo.InvariantCulture)));
			
			// setting default selection
			ddlTaskEmailNotificationSetting.SelectedValue = ((int)TaskEmailNotificationSetting.WhenStoppedDuetoError).ToString(CultureInfo.InvariantCulture);;
		}
		
		/// <summary>
		/// Fills the lists and loads the task only on the first request. On postbacks the controls
		/// keep their items and selections, and calling the populate methods again would append
		/// duplicate items. PopulateTask comes last because it assigns SelectedValue on the lists
		/// filled before it.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			if (!IsPostBack)
			{
				PopulateTaskTypes();
				PopulateEmailNotificationSettings();
				PopulateSites();
				PopulateTask();
			}
			
			// Runs on every request, postbacks included, because _title is a plain field and is
			// not kept between requests.
			SetPopupTitle();
		}
		
		/// <summary>
		/// Groups sites under their site type, in the order GetSiteList and GetSiteTypeList return
		/// them. Each type that has at least one site gets a disabled header with an empty value,
		/// followed by its sites, indented, with the site id as the value. A site whose SiteTypeId
		/// matches none of the listed types never appears. An empty value from a header is treated
		/// as "no site" by OnSave.
		/// </summary>
		private void PopulateSites()
		{
			var siteService = ServiceFactory.CreateService<SiteService>();
			var sites = siteService.GetSiteList();
			var siteTypes = siteService.GetSiteTypeList();
			
			foreach (var siteType in siteTypes)
			{
				// Deferred LINQ query over the site list, filtered to the current type. It is
				// evaluated once by Count and again by the foreach below.
				var currentSites = from s in sites
					where s.SiteTypeId == siteType.Id
					select s;
				
				if (currentSites.Count() > 0)
				{
					var siteTypeListItem = new ListItem(siteType.SiteTypeName, string.Empty);
					siteTypeListItem.Attributes.Add("disabled", "disabled");
					
					ddlSites.Items.Add(siteTypeListItem);
					bool listItemAdded = false;
					foreach (var site in currentSites)
					{
						ddlSites.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + site.Name, site.Id.ToString(CultureInfo.InvariantCulture)));
						listItemAdded = true;
					}
					
					if (!listItemAdded)
					{
						ddlSites.Items.Remove(siteTypeListItem);
					}
				}
			}
		}
		
		/// <summary>
		/// Picks the edit or add wording from TaskId, which Title then returns to the dialog.
		/// </summary>
		private void SetPopupTitle()
		{
			if (TaskId > 0)
			{
				_title = "Edit Scheduler Task";
			}
			else
			{
				_title = "Add Scheduler Task";
			}
		}
		
		/// <summary>
		/// For a positive TaskId it loads the task and copies its fields into the controls. When
		/// GetTask returns null the controls keep their defaults, but the type list is still
		/// locked. For a new task it hides the last-run and status rows, since a new task has
		/// neither.
		/// </summary>
		private void PopulateTask()
		{
			if (TaskId > 0)
			{
				VerticalPlatform.Core.Data.Entities.Task Task = _schedulerService.GetTask(TaskId);
				if (Task != null)
				{
					txtName.Text = Task.TaskName;
					ddlTaskType.SelectedValue = ((int)Task.Type).ToString(CultureInfo.InvariantCulture);
					if (Task.LastRunTime.HasValue)
					{
						// "hh" is the 12-hour clock with no AM/PM marker, so a run at 14:05:09 on
						// that date shows as 02:05:09.
						lblLastRuntime.Text = Task.LastRunTime.Value.ToString("yyyy-MM-dd hh:mm:ss", CultureInfo.InvariantCulture);
					}
					
					if (Task.SiteId.HasValue)
					{
						// The stored site id must match a value added by PopulateSites for this
						// selection to take effect.
						ddlSites.SelectedValue = Task.SiteId.Value.ToString(CultureInfo.InvariantCulture);
					}
					else
					{
						// A task without a site selects the value "-1". PopulateSites adds no item
						// with that value, so it must come from items declared with the control.
						ddlSites.SelectedValue = "-1";
					}

					lblStatus.Text = Task.Status;
					txtRecipientEmail.Text = Task.NotificationEmails;

					chkEnabled.Checked = Task.Enabled;
					// Overrides the default chosen in PopulateEmailNotificationSettings.
					ddlTaskEmailNotificationSetting.SelectedValue = ((int)Task.EmailNotificationSetting).ToString(CultureInfo.InvariantCulture);                    

				}
				// The task type cannot be changed once a task exists; only new tasks can pick one.
				ddlTaskType.Enabled = false;
			}
			else
			{
				// Last run time and status are only shown when editing.
				liLastRuntime.Visible = false;
				liStatus.Visible = false;
			}
		}
		
		/// <summary>
		/// Fills an entity from the form and saves it. When editing, the task is fetched first so
		/// that fields this form does not touch keep their stored values. A new task starts with an
		/// empty Status.
		/// </summary>
		public override void OnSave()
		{
			base.OnSave();
			VerticalPlatform.Core.Data.Entities.Task Task = new VerticalPlatform.Core.Data.Entities.Task();
			if (TaskId > 0)
			{
				// Replaces the blank entity with the stored one so unedited fields are carried
				// through to SaveTask.
				Task = _schedulerService.GetTask(TaskId);
			}
			else
			{
                Task.Status = String.Empty;
			}
			
			
			// The site id is 0 unless parsing succeeds.
			int siteId = 0;
            // Only a positive parsed id is kept. For example, "7" gives SiteId 7, while "-1", a
            // header's empty value, or non-numeric text all give null.
            if (!string.IsNullOrEmpty(ddlSites.SelectedValue) && int.TryParse(ddlSites.SelectedValue, out siteId) && siteId > 0)
            {
                Task.SiteId = siteId;
            }
            else
            {
                Task.SiteId = null;
            }


            // The name is trimmed before saving, but the messages below use the untrimmed text.
            Task.TaskName = txtName.Text.Trim();
			// Throws if the selection is empty or not numeric, which is why Validate rejects an
			// empty task type.
			Task.Type = (TaskType)int.Parse(ddlTaskType.SelectedValue, CultureInfo.InvariantCulture);
			Task.Enabled = chkEnabled.Checked;
			
			// Checks the whole trimmed address text in one call. If it fails, the method reports a
			// failure and returns without calling SaveTask, so the values already copied onto the
			// entity are not stored.
			if (!_emailService.ValidateEmails(txtRecipientEmail.Text.Trim()))
			{
				OnDialogEvent(this, DialogEventResult.Failed, "Notification emails contains invalid addresses.");
				return;
			}
			
			// Stored exactly as validated, which is the trimmed text.
			Task.NotificationEmails = txtRecipientEmail.Text.Trim();
			// Parsed from the integer value written by PopulateEmailNotificationSettings.
			Task.EmailNotificationSetting =(TaskEmailNotificationSetting) int.Parse(ddlTaskEmailNotificationSetting.SelectedValue, CultureInfo.InvariantCulture);
			
			// Only DataException is caught here; it is logged and reported as a failed save. Other
			// exception types are not handled in this method.
			try
			{
				_schedulerService.SaveTask(Task);
				// The success event passes an extra true argument that the failure events do not.
				OnDialogEvent(this, DialogEventResult.Success, "Scheduler task \' " + txtName.Text + "\' saved.", true);
			}
			catch (DataException ex)
			{
				Log.Error(ex);
				OnDialogEvent(this, DialogEventResult.Failed, "Scheduler task \' " + txtName.Text + "\' save failed.");
			}
		}
		
		/// <summary>
		/// Returns the wording set by SetPopupTitle, or null if OnLoad has not run yet.
		/// </summary>
		public override string Title
		{
			get
			{
				return _title;
			}
		}
		
		/// <summary>
		/// Performs only the task-type check, which prevents OnSave's int.Parse from failing on an
		/// empty header value; other rules depend on the controls' own validation. It returns false
		/// and raises a failure event when no task type is selected.
		/// </summary>
		public override bool Validate()
		{
			bool valid = false;
			// Validation if othere validation is required other than Validate attributes on control
			
			if (string.IsNullOrEmpty(ddlTaskType.SelectedValue))
			{
				OnDialogEvent(this, DialogEventResult.Failed, "Please Select Task Type.");
				return valid;
			}
			valid = true;
			return valid;
		}
	}
}
