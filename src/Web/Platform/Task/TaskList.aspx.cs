/*
 * Lists scheduled tasks one page at a time, with optional filters for site, task type, status and
 * name, and supports deleting tasks. OnLoad calls DisplayTasks on every request, and this happens
 * before any postback event handler runs. The Apply, Reset, pager and delete handlers then change
 * the page index or filter flag kept in ViewState and call DisplayTasks again, so the list
 * reflects the new state. The filter drop-downs are filled only on the first request, and
 * DisplayTasks reads them only after Apply has set the filter flag. Each bound row is decorated in
 * rptTaskList_ItemDataBound, which makes per-row service calls for the site name and checks on
 * disk for a settings dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Collections.Generic;

using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Data.Collections;

using EvlaRix.ModuleAdmin;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Task
{
	public partial class TaskList : VerticalPlatform.Admin.Web.UI.PageBase
	{
		private const string PageName = "ScheduledTaskList";
        /// <summary>
        /// Service instances are created once per page instance and shared by DisplayTasks,
        /// GetStatusCode, row binding and the delete handler.
        /// </summary>
        SchedulerService _schedulerService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<SchedulerService>();
        SiteService _siteService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<SiteService>();
		/// <summary>
		/// Holds the page of tasks fetched by the most recent DisplayTasks call; each call replaces
		/// it.
		/// </summary>
		TaskCollection taskList;
		
		/// <summary>
		/// These overrides supply PageBase with this page's subsystem (Admin) and operation (None).
		/// </summary>
		protected override AdminSubsystem Subsystem
		{
			get { return AdminSubsystem.Admin; }
		}

		protected override AdminOperation Operation
		{
			get { return AdminOperation.None; }
		}

		/// <summary>
		/// Reads the DefaultPageSize app setting and falls back to 20 when the setting is missing,
		/// empty or not an integer. For example, "50" gives 50 and "abc" gives 20. Any value that
		/// parses is returned unchanged, including zero or a negative number.
		/// </summary>
		private int PageSize
		{
			get
			{
				string pageSize = ConfigurationManager.AppSettings["DefaultPageSize"];
				if (!string.IsNullOrEmpty(pageSize))
				{
					int nPageSize = 0;
					if (int.TryParse(pageSize, out nPageSize))
					{
						return nPageSize;
					}
				}
				return 20;
			}
		}
		/// <summary>
		/// The page index is 1-based and is stored in ViewState, so it survives postbacks. It reads
		/// as 1 when nothing has been stored yet or when the stored value is empty.
		/// </summary>
		private int PageIndex
		{
			get
			{
				if (ViewState["PageIndex"] == null || string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
				{
					return 1;
				}
				else
				{ return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture); }
			}
			set { ViewState["PageIndex"] = value; }
		}

		/// <summary>
		/// Stored in ViewState and false until Apply sets it. While it is false, DisplayTasks
		/// ignores whatever the filter controls currently hold.
		/// </summary>
		private bool IsFilterApplied
		{
			get
			{
				bool isFilterApplied = false;
				if (ViewState["IsFilterApplied"] != null && Convert.ToBoolean(ViewState["IsFilterApplied"], CultureInfo.InvariantCulture))
				{
					isFilterApplied = true;
				}
				return isFilterApplied;
			}
			set { ViewState["IsFilterApplied"] = value; }
		}

		/// <summary>
		/// DisplayTasks runs here, before the control event handlers, so handlers that change
		/// paging or filters must call it again. On the first request the drop-downs are still
		/// empty at this point, but IsFilterApplied is false, so DisplayTasks never reads them.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Title = "Scheduled Task List";
			lblHeader.Text = "Scheduled Task List";
			lnkAddTask.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SchedulerTask, null);
			// The pager size is set before DisplayTasks so that the pager and the service query
			// use the same page size.
			PagerTaskList.RecordsPerPage = this.PageSize;
			DisplayTasks();

			// The drop-downs are filled only on the first request. On postbacks their items are
			// restored from view state, and adding them again would duplicate every entry.
			if (!IsPostBack)
			{
				PopulateSites();
				PopulateTaskTypes();
				PopulateTaskStatuses();
			}
		}

        /// <summary>
        /// Each status item shows the enum name as its text and the enum's integer value, formatted
        /// in the invariant culture, as its value. DisplayTasks parses that value back into the
        /// enum.
        /// </summary>
        private void PopulateTaskStatuses()
        {
            ddlTaskStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.TaskStatusCode.Processing.ToString(), ((Int32)VerticalPlatform.Core.Data.Entities.TaskStatusCode.Processing).ToString(CultureInfo.InvariantCulture)));
            ddlTaskStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.TaskStatusCode.Failed.ToString(), ((Int32)VerticalPlatform.Core.Data.Entities.TaskStatusCode.Failed).ToString(CultureInfo.InvariantCulture)));
            ddlTaskStatus.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.TaskStatusCode.Completed.ToString(), ((Int32)VerticalPlatform.Core.Data.Entities.TaskStatusCode.Completed).ToString(CultureInfo.InvariantCulture)));
        }

		/// <summary>
		/// Turns the current filter state into service arguments, fetches one page and binds it to
		/// the repeater and the pager. When no filter is applied, the service receives null for
		/// type, status and site and an empty name. A selected value that is empty, zero or
		/// negative also leaves its filter null.
		/// </summary>
		private void DisplayTasks()
		{
			TaskType? taskType = null;
		    TaskStatusCode? taskStatusCode = null;
            string taskName = string.Empty;
			int? siteId = null;

			if (IsFilterApplied)
			{
				if (!string.IsNullOrEmpty(ddlTaskType.SelectedValue))
				{
					// Group header items have an empty value, so selecting one is skipped by the
					// check above instead of reaching int.Parse.
					int nTaskTypeId = int.Parse(ddlTaskType.SelectedValue, CultureInfo.InvariantCulture);
					if (nTaskTypeId > 0)
					{ taskType = ((TaskType)nTaskTypeId); }
				}

				if (!string.IsNullOrEmpty(ddlTaskStatus.SelectedValue))
				{
                    int taskStatusCodeId = int.Parse(ddlTaskStatus.SelectedValue, CultureInfo.InvariantCulture);
                    if (taskStatusCodeId > 0)
					{ taskStatusCode = ((TaskStatusCode)taskStatusCodeId); }
				}

			    // Surrounding whitespace is removed before the name is sent, so " backup " is
			    // passed as "backup".
			    taskName = txtTaskName.Text.Trim();

				if (!string.IsNullOrEmpty(ddlSites.SelectedValue))
				{
					int nSiteId = int.Parse(ddlSites.SelectedValue, CultureInfo.InvariantCulture);
					if (nSiteId > 0)
					{ siteId = nSiteId; }
				}
			}

            // PageIndex is 1-based and is sent together with PageSize, so page 3 at size 20 asks
            // for records 41 to 60 of the filtered set.
            taskList = _schedulerService.GetTaskList(siteId, PageSize, PageIndex, taskType, taskStatusCode, taskName);

			rptTaskList.DataSource = taskList;
			rptTaskList.DataBind();

			// TotalCount is nullable. When it has no value, the pager keeps whatever TotalRecords
			// it already had.
			if (taskList.TotalCount.HasValue)
			{ PagerTaskList.TotalRecords = taskList.TotalCount.Value; }

			// The pager is built only after TotalRecords has been updated, so the page count
			// matches this query.
			PagerTaskList.CreatePager();
		}

        /// <summary>
        /// Builds a status string for one bound task from its most recent history entry, which
        /// costs one service call per task. When history exists, the result is that entry's status
        /// code name, followed by " taskReset" if the task's own Status is empty. For example, a
        /// Failed entry on a task with an empty Status gives "Failed taskReset". A task with no
        /// history gives "None".
        /// </summary>
        public string GetStatusCode(object dataItem)
        {
            VerticalPlatform.Core.Data.Entities.Task task = (VerticalPlatform.Core.Data.Entities.Task)dataItem;
            VerticalPlatform.Core.Data.Entities.TaskHistory lastExecutedTaskHistory = _schedulerService.GetLastExecutedItemFromHistory(task.Id, task.SiteId);

            StringBuilder sb = new StringBuilder();

            if (lastExecutedTaskHistory != null)
            {
                sb.Append(lastExecutedTaskHistory.StatusCode.ToString());
                if (string.IsNullOrEmpty(task.Status))
                {
                    sb.Append(" taskReset");
                }
            }
            else
            {
                sb.Append("None");
            }
            return sb.ToString();
        }
		

		/// <summary>
		/// Fills per-row controls from the bound Task. DataItem is null for header, footer and
		/// separator items, and the null check skips those rows. Each control is looked up by ID
		/// and set only if the row template contains it.
		/// </summary>
		protected void rptTaskList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
            VerticalPlatform.Core.Data.Entities.Task task = (VerticalPlatform.Core.Data.Entities.Task)e.Item.DataItem;

			if (task != null)
			{
				CheckBox chkTaskEnable = e.Item.FindControl("chkTaskEnable") as CheckBox;
				if (chkTaskEnable != null)
				{ chkTaskEnable.Checked = task.Enabled; }

				HyperLink lnkAddTrigger = e.Item.FindControl("lnkAddTrigger") as HyperLink;
				if (lnkAddTrigger != null)
				{
                    // The task id is passed as "tid" so that the trigger popup knows which task
                    // the new trigger belongs to.
                    Dictionary<string, string> parms = new Dictionary<string, string>();
                    parms.Add("tid", task.Id.ToString(CultureInfo.InvariantCulture));
                    
                    lnkAddTrigger.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SchedulerTrigger, parms);
                }

				// The task id stored here is read back and parsed in rptTaskList_ItemCommand when
				// the delete button raises its command.
				LinkButton btnDeleteTask = e.Item.FindControl("lbtnDeleteTask") as LinkButton;
				if (btnDeleteTask != null)
				{ btnDeleteTask.CommandArgument = task.Id.ToString(CultureInfo.InvariantCulture); }
                
                Label lblTaskType = e.Item.FindControl("lblTaskType") as Label;
                if (lblTaskType != null)
                {
                    lblTaskType.Text = EnumHelper.GetTaskTypeName(task.Type);
                }

                // The site name is looked up only for tasks that have a SiteId, which costs one
                // GetSite call per row. The label stays empty when the site is not found.
                Label lblSite = e.Item.FindControl("lblSite") as Label;
                if (lblSite != null && task.SiteId.HasValue)
                {
                    VerticalPlatform.Core.Data.Entities.Site site = _siteService.GetSite(task.SiteId.Value);
                    if (site !=null)
                    lblSite.Text = site.Name;
                }
                
                // The settings link is hidden when SettingsAvailable finds no dialog file.
                // Otherwise the task id is placed in the link's rel attribute.
                HyperLink lnkSettings = e.Item.FindControl("lnkSettings") as HyperLink;
                if (lnkSettings != null)
                {
                    if (!SettingsAvailable(task))
                    {
                        lnkSettings.Visible = false;
                    }
                    else
                    {
                        lnkSettings.Attributes.Add("rel", task.Id.ToString(CultureInfo.InvariantCulture));
                    }
                }
			}
		}

        /// <summary>
        /// Maps the task type to its settings popup control, resolves that control's virtual path
        /// and reports true only if the path is non-empty and the mapped file exists on the
        /// server's disk. This makes one file-system check per row bound.
        /// </summary>
        private Boolean SettingsAvailable(VerticalPlatform.Core.Data.Entities.Task task)
        {
            bool isSettingsAvailable = false;
            string path = PopupControlPath.GetControlPath(PopupControlPath.GetTaskSettingsDialogPopupControl(task.Type));
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(Server.MapPath(path)))
            {
                isSettingsAvailable = true;
            }
            return isSettingsAvailable;
        }
		/// <summary>
		/// Handles only the DeleteTask command and ignores any other command name. The task is
		/// loaded before the delete so that its name can appear in the message afterwards. The list
		/// is rebound only when the delete succeeds. A DataException is logged and reported, and
		/// the current rows are left as they were.
		/// </summary>
		protected void rptTaskList_ItemCommand(object source, CommandEventArgs e)
		{
			if (e.CommandName == "DeleteTask")
			{
				int nTaskId = 0;
				if (int.TryParse(e.CommandArgument.ToString(), out nTaskId))
				{
                    VerticalPlatform.Core.Data.Entities.Task task = _schedulerService.GetTask(nTaskId);
					try
					{
						_schedulerService.DeleteTask(nTaskId);
						NotifyHelper.SetMessage("Deleted task '" + task.TaskName + "'.", "ok");
                        DisplayTasks();
					}
					catch (DataException ex)
					{
						Log.Error(ex);
						NotifyHelper.SetMessage("Error in deleting task '" + task.TaskName + "'.", "error");
					}
				}
				else
				{
					// This path is taken when the command argument is not an integer, so no task
					// could be identified.
					NotifyHelper.SetMessage("Error in deleting task. ", "error");
				}
			}
		}

		/// <summary>
		/// Copies the pager's selected page into ViewState and rebinds, because the list built
		/// during OnLoad used the earlier page.
		/// </summary>
		protected void pagerTaskList_PageIndexClick()
		{
			PageIndex = PagerTaskList.CurrentPageNumber;
			DisplayTasks();
		}

		/// <summary>
		/// Fills the site drop-down grouped by site type. Each type that has sites gets a disabled
		/// header item with an empty value, followed by its sites sorted by name. Types with no
		/// sites get no header.
		/// </summary>
		private void PopulateSites()
		{
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            var sites = siteService.GetSiteList();
            var siteTypes = siteService.GetSiteTypeList();
            foreach (SiteType siteType in siteTypes)
            {
                // The query is deferred, so it is evaluated once by Count() and again by the
                // foreach below.
                var sitesByType = sites.Where(s => s.SiteTypeId == siteType.Id).OrderBy(s => s.Name);
                if (sitesByType.Count() > 0)
                {
                    ListItem typeName = new ListItem(siteType.SiteTypeName, string.Empty);
                    typeName.Attributes.Add("disabled", "disabled");
                    ddlSites.Items.Add(typeName);
                    bool itemsAdded = false;
                    foreach (VerticalPlatform.Core.Data.Entities.Site site in sitesByType)
                    {
                        // HtmlDecode turns each "&nbsp;" into a non-breaking space character, so
                        // site names appear indented under their type header. The value is the
                        // site id in the invariant culture, which DisplayTasks parses back.
                        ListItem item = new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + site.Name, site.Id.ToString(CultureInfo.InvariantCulture));
                        ddlSites.Items.Add(item);
                        itemsAdded = true;
                    }
                    if (!itemsAdded)
                    {
                        ddlSites.Items.Remove(typeName);
                    }
                }
            }
		}

		/// <summary>
		/// The groups are appended in this order: Site, BulkEmail, Search, Archive, Rapid. Each
		/// group starts with its own disabled header.
		/// </summary>
		private void PopulateTaskTypes()
		{
            ddlTaskType.Items.AddRange(LoadSiteTasks().ToArray());
            ddlTaskType.Items.AddRange(LoadBulkEmailTasks().ToArray());
            ddlTaskType.Items.AddRange(LoadSearchTasks().ToArray());
            ddlTaskType.Items.AddRange(LoadArchiveTasks().ToArray());
            ddlTaskType.Items.AddRange(LoadRapidTasks().ToArray());
		}

        /// <summary>
        /// Every task item shares the same indent prefix, so sorting by Text orders the items by
        /// display name. The header is inserted after sorting so that it stays first.
        /// </summary>
        private List<ListItem> LoadSearchTasks()
        {
            List<ListItem> items = new List<ListItem>();

            ListItem searchGroup = new ListItem("Search", string.Empty);
            searchGroup.Attributes.Add("disabled", "disabled");
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SearchDateClean), ((Int32)TaskType.SearchDateClean).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RecordCleanup), ((Int32)TaskType.RecordCleanup).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.EventCleanup), ((Int32)TaskType.EventCleanup).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SelectionBasketItemCollectionFiltering), ((Int32)TaskType.SelectionBasketItemCollectionFiltering).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SearchPrePopulate), ((Int32)TaskType.SearchPrePopulate).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.InvenBackgroundProcessorTask), ((Int32)TaskType.InvenBackgroundProcessorTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.GenerateSearchFilterTask), ((Int32)TaskType.GenerateSearchFilterTask).ToString(CultureInfo.InvariantCulture)));
            
            items = items.OrderBy(li => li.Text).ToList();
            items.Insert(0, searchGroup);
            return items;
        }

        private List<ListItem> LoadBulkEmailTasks()
        {
            List<ListItem> items = new List<ListItem>();

            ListItem bulkEmailGroup = new ListItem("BulkEmail", string.Empty);
            bulkEmailGroup.Attributes.Add("disabled", "disabled");
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailBackgroundProcessedTask), ((Int32)TaskType.BulkEmailBackgroundProcessedTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailDeliveryTask), ((Int32)TaskType.BulkEmailDeliveryTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailDecisionTask), ((Int32)TaskType.BulkEmailDecisionTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailRecoveryProcessingTracking), ((Int32)TaskType.BulkEmailRecoveryProcessingTracking).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailRuleSetBackgroundDelivery), ((Int32)TaskType.BulkEmailRuleSetBackgroundDelivery).ToString(CultureInfo.InvariantCulture)));
            
            items = items.OrderBy(li => li.Text).ToList();
            items.Insert(0, bulkEmailGroup);
            return items;
        }

        private List<ListItem> LoadSiteTasks()
        {
            List<ListItem> items = new List<ListItem>();

            ListItem siteGroup = new ListItem("Site", string.Empty);
            siteGroup.Attributes.Add("disabled", "disabled");
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RebuildSite), ((Int32)TaskType.RebuildSite).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.Reindex), ((Int32)TaskType.Reindex).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ClearCacheAllSites), ((Int32)TaskType.ClearCacheAllSites).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ClearCacheBySite), ((Int32)TaskType.ClearCacheBySite).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ReconcileTree), ((Int32)TaskType.ReconcileTree).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ResetLowResolutionAssetVersionStatus), ((Int32)TaskType.ResetLowResolutionAssetVersionStatus).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.CatalogSyndicationForTouchPointSites), ((Int32)TaskType.CatalogSyndicationForTouchPointSites).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ResetSiteSpecific), ((Int32)TaskType.ResetSiteSpecific).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.SendEmail), ((Int32)TaskType.SendEmail).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.CatalogSyndicationForEmuStudioSites), ((Int32)TaskType.CatalogSyndicationForEmuStudioSites).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ShippingContentSync), ((Int32)TaskType.ShippingContentSync).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ArticleAlternateLinkSyndication), ((Int32)TaskType.ArticleAlternateLinkSyndication).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.ArticleMediaSyndication), ((Int32)TaskType.ArticleMediaSyndication).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.TrimContentChangeHistory), ((Int32)TaskType.TrimContentChangeHistory).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.PGSyncTask), ((Int32)TaskType.PGSyncTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.FolderObservationTask), ((Int32)TaskType.FolderObservationTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.AutoPopulateInventoryTask), ((Int32)TaskType.AutoPopulateInventoryTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.GenericSiteTask), ((Int32)TaskType.GenericSiteTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.EmailPlaceholderRecalculationTask), ((Int32)TaskType.EmailPlaceholderRecalculationTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.MarkAllContentAsReindexRequired), ((Int32)TaskType.MarkAllContentAsReindexRequired).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.MoveTemporaryAssetsToPermanentLibraryLocationTask), ((Int32)TaskType.MoveTemporaryAssetsToPermanentLibraryLocationTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.MessagingQueueUpdateTask), ((Int32)TaskType.MessagingQueueUpdateTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.MessagingMailBackgroundProcessorTask), ((Int32)TaskType.MessagingMailBackgroundProcessorTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.CatalogAlternateLinkSyndicationTask), ((Int32)TaskType.CatalogAlternateLinkSyndicationTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.WarehouseContentSync), ((Int32)TaskType.WarehouseContentSync).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.VendorInformationSync), ((Int32)TaskType.VendorInformationSync).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.FacetSyncTask), ((Int32)TaskType.FacetSyncTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.BulkEmailEventAnalyzerTask), ((Int32)TaskType.BulkEmailEventAnalyzerTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.FixedAssetKeyTasks), ((Int32)TaskType.FixedAssetKeyTasks).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RemovePreviousVersionAssetFilesTask), ((Int32)TaskType.RemovePreviousVersionAssetFilesTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.LMBGenerateListViewData), ((Int32)TaskType.LMBGenerateListViewData).ToString(CultureInfo.InvariantCulture)));
            
            items = items.OrderBy(li => li.Text).ToList();
            items.Insert(0, siteGroup);
            return items;
        }

        /// <summary>
        /// Unlike the Site, BulkEmail and Search groups, the archive items are not sorted. They
        /// appear in the order they are added.
        /// </summary>
        private List<ListItem> LoadArchiveTasks()
        {
            List<ListItem> items = new List<ListItem>();

            ListItem archiveGroup = new ListItem("Archive", string.Empty);
            archiveGroup.Attributes.Add("disabled", "disabled");

            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.DataCleanupTask), ((Int32)TaskType.DataCleanupTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.GlobalDataPublisherTask), ((Int32)TaskType.GlobalDataPublisherTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.DataSDBReportTask), ((Int32)TaskType.DataSDBReportTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.DataArchiveTask), ((Int32)TaskType.DataArchiveTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.DataArchiveAssetTask), ((Int32)TaskType.DataArchiveAssetTask).ToString(CultureInfo.InvariantCulture)));

            items.Insert(0, archiveGroup);
            return items;
        }

        /// <summary>
        /// The rapid items are not sorted either. The header is placed in front of the two items,
        /// which keep their listed order.
        /// </summary>
        private List<ListItem> LoadRapidTasks()
        {
            List<ListItem> items = new List<ListItem>();
            ListItem rapidGroup = new ListItem("Rapid", string.Empty);
            rapidGroup.Attributes.Add("disabled", "disabled");

            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RapidTask), ((Int32)TaskType.RapidTask).ToString(CultureInfo.InvariantCulture)));
            items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + EnumHelper.GetTaskTypeName(TaskType.RapidSearchTask), ((Int32)TaskType.RapidSearchTask).ToString(CultureInfo.InvariantCulture)));

            items.Insert(0, rapidGroup);
            return items;
        }

		/// <summary>
		/// Turns filtering on and returns to page 1 before rebinding. The list built during OnLoad
		/// still used the previous filter state, so DisplayTasks has to run again here.
		/// </summary>
		protected void btnApply_Click(object sender, EventArgs e)
		{
			IsFilterApplied = true;
			PageIndex = 1;
			PagerTaskList.ResetCurrentPage();
			DisplayTasks();
		}

		/// <summary>
		/// Turns filtering off, returns to page 1, clears the name box and sets each drop-down's
		/// SelectedValue to "-1" before rebinding. Because the filter flag is now false,
		/// DisplayTasks does not read these controls.
		/// </summary>
		protected void btnReset_Click(object sender, EventArgs e)
		{
			IsFilterApplied = false;
			PageIndex = 1;
			PagerTaskList.ResetCurrentPage();
			txtTaskName.Text = string.Empty;
			ddlSites.SelectedValue = "-1";
			ddlTaskType.SelectedValue = "-1";
			ddlTaskStatus.SelectedValue = "-1";
			DisplayTasks();
		}
	}
}
