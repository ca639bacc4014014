/*
 * Reads and writes scheduled tasks, their settings and triggers, their run history and campaign
 * schedules in a PostgreSQL database through the static DataAccess helper, which takes SQL text,
 * an anonymous object of parameters and, for reads, a mapper from IDataRecord to an entity.
 * Private static readers (ReadTask, ReadTrigger, ReadTaskHistory and the lambdas given to
 * ReadScheduleDetails) turn rows into entities, and the column-list constants fix which columns
 * those readers find. Saves choose insert or update by whether Id is above zero, and inserts write
 * the id returned by RETURNING back onto the object. Paged lists run a count query and a page
 * query that share the same WHERE text and arguments, and setting batches run inside a
 * TransactionScope. The class keeps no state of its own, so its calls need no set order.
 */
using System;
using System.Data;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The scheduled tasks, their settings, triggers and trigger settings, and the history of their runs, which the scheduler
    /// service writes.
    /// </summary>
    public class SchedulerService
    {
        /// <summary>
        /// Task queries alias the table as t. The WHERE clauses appended in GetTaskList and
        /// elsewhere, and the correlated LastStatusCode subquery, refer to t.task_id and t.site_id,
        /// so any query built on this text must keep that alias.
        /// </summary>
        private const string TaskColumns = "SELECT t.task_id, t.task_name, t.task_type_id, t.site_id, t.enabled, t.status, t.last_run_time, " +
            "t.notification_emails, t.email_notification_setting FROM task t";

        /// <summary>
        /// The table has no alias here, so appended clauses name trigger columns bare.
        /// </summary>
        private const string TriggerColumns = "SELECT trigger_id, task_id, trigger_name, trigger_type_id, enabled FROM task_trigger";

        /// <summary>
        /// ReadTaskHistory expects these seven columns.
        /// </summary>
        private const string TaskHistoryColumns = "SELECT task_history_id, task_id, site_id, start_time, end_time, status_code, message FROM task_history";

        /// <summary>
        /// The status code of the task's last run.
        /// </summary>
        private const string LastStatusCode = "(SELECT h.status_code FROM task_history h WHERE h.task_id = t.task_id " +
            "ORDER BY h.start_time DESC, h.task_history_id DESC LIMIT 1)";

        /// <summary>
        /// Settings come back in task_setting_id order. A task with no settings, or an unknown
        /// taskId, gives an empty collection.
        /// </summary>
        public TaskSettingCollection GetTaskSettings(int taskId)
        {
            TaskSettingCollection settings = new TaskSettingCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT task_setting_id, task_id, setting_name, setting_value FROM task_setting WHERE task_id = @taskId ORDER BY task_setting_id",
                new { taskId },
                r => new TaskSetting { Id = r.Get<int>("task_setting_id"), TaskId = r.Get<int>("task_id"), SettingName = r.Get<string>("setting_name"), SettingValue = r.Get<string>("setting_value") }));
            return settings;
        }

        #region Tasks

        /// <summary>
        /// The task, or null.
        /// </summary>
        public Task GetTask(int taskId)
        {
            return DataAccess.QuerySingle(TaskColumns + " WHERE t.task_id = @taskId", new { taskId }, ReadTask);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the tasks by name, of the site, type, status of the last run and name part given (null:
        /// any), with the count of all in TotalCount.
        /// </summary>
        public TaskCollection GetTaskList(int? siteId, int pageSize, int pageIndex, TaskType? taskType, TaskStatusCode? taskStatusCode, string taskName)
        {
            // The offset is clamped at zero, so pageIndex 0 and 1 both give the first page. For
            // example, pageIndex 3 with pageSize 20 gives offset 40. A null taskName becomes "%%",
            // which matches every non-null name. Any % or _ typed in taskName still acts as a
            // wildcard.
            var args = new
            {
                siteId,
                taskType = (int?)taskType,
                statusCode = (int?)taskStatusCode,
                taskName = "%" + (taskName ?? string.Empty) + "%",
                offset = Math.Max(pageIndex - 1, 0) * pageSize,
                pageSize
            };
            // Each parameter is cast to integer so that it has one type in both the IS NULL test
            // and the comparison, which lets a null argument turn that filter off. The status
            // filter compares the task's latest history row. A task with no history gives NULL
            // from the subquery, so it never matches when a status code is given.
            string where = " WHERE (@siteId::integer IS NULL OR t.site_id = @siteId::integer) AND (@taskType::integer IS NULL OR t.task_type_id = @taskType::integer) " +
                "AND (@statusCode::integer IS NULL OR " + LastStatusCode + " = @statusCode::integer) AND t.task_name ILIKE @taskName";

            TaskCollection tasks = new TaskCollection();
            // The count uses the same filter with no OFFSET or LIMIT, so TotalCount is the size of
            // the whole filtered set, not of the page.
            tasks.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM task t" + where, args));
            // The name is case-insensitive because of ILIKE, and ordering by task_id after the
            // name keeps tasks with equal names in a fixed order from page to page.
            tasks.AddRange(DataAccess.Query(TaskColumns + where + " ORDER BY t.task_name, t.task_id OFFSET @offset LIMIT @pageSize", args, ReadTask));
            return tasks;
        }

        /// <summary>
        /// Adds the task (setting its Id) or saves its changes; its status and last run time are the scheduler's.
        /// </summary>
        public void SaveTask(Task task)
        {
            // A null Status is stored as an empty string. Only the INSERT uses status, and
            // last_run_time is never written here.
            var args = new
            {
                id = task.Id,
                name = task.TaskName,
                type = (int)task.Type,
                siteId = task.SiteId,
                enabled = task.Enabled,
                status = task.Status ?? string.Empty,
                emails = task.NotificationEmails,
                notification = (int)task.EmailNotificationSetting
            };
            // An Id of zero or less means a new task. A positive Id that matches no row makes the
            // UPDATE change nothing and raises no error.
            if (task.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE task SET task_name = @name, task_type_id = @type, site_id = @siteId::integer, enabled = @enabled, notification_emails = @emails, " +
                    "email_notification_setting = @notification WHERE task_id = @id",
                    args);
            }
            else
            {
                // RETURNING gives back the generated key in the same statement, and it is written
                // onto the caller's object.
                task.Id = Convert.ToInt32(DataAccess.ExecuteScalar(
                    "INSERT INTO task (task_name, task_type_id, site_id, enabled, status, notification_emails, email_notification_setting) " +
                    "VALUES (@name, @type, @siteId::integer, @enabled, @status, @emails, @notification) RETURNING task_id",
                    args));
            }
        }

        /// <summary>
        /// Deletes the task with its settings, triggers and history.
        /// </summary>
        public void DeleteTask(int taskId)
        {
            // Only the task row is named here.
            DataAccess.Execute("DELETE FROM task WHERE task_id = @taskId", new { taskId });
        }

        /// <summary>
        /// Empties the task's status, so that the scheduler may run it again.
        /// </summary>
        public void ResetTask(int taskId)
        {
            // The empty string written here is the same value SaveTask stores for a new task whose
            // Status is null.
            DataAccess.Execute("UPDATE task SET status = '' WHERE task_id = @taskId", new { taskId });
        }

        /// <summary>
        /// One page (pageNumber 1 or 0: the first) of the tasks of the types by name, with their settings.
        /// </summary>
        public TaskInformationCollection GetTaskInformation(TaskTypeCollection taskTypes, int pageNumber, int pageSize)
        {
            // Each task on the page costs one more query for its settings, so a page of 10 tasks
            // runs 11 queries in all.
            TaskInformationCollection tasks = new TaskInformationCollection();
            // The enum values go in as an int array for ANY. An empty taskTypes matches nothing
            // and gives an empty collection, and a null taskTypes throws from Select. The offset
            // is clamped the same way as in GetTaskList.
            tasks.AddRange(DataAccess.Query(
                TaskColumns + " WHERE t.task_type_id = ANY(@types) ORDER BY t.task_name, t.task_id OFFSET @offset LIMIT @pageSize",
                new { types = taskTypes.Select(t => (int)t).ToArray(), offset = Math.Max(pageNumber - 1, 0) * pageSize, pageSize },
                ReadTask).Select(GetTaskInformation));
            return tasks;
        }

        /// <summary>
        /// The first task of the type (of the site, when one is given) with its settings, or null.
        /// </summary>
        public TaskInformation GetTaskInformationForSiteAndType(TaskType taskType, int? siteId = null)
        {
            // With several matches, the lowest task_id wins. A null siteId lets a task of any site
            // match.
            Task task = DataAccess.QuerySingle(
                TaskColumns + " WHERE t.task_type_id = @taskType AND (@siteId::integer IS NULL OR t.site_id = @siteId::integer) ORDER BY t.task_id LIMIT 1",
                new { taskType = (int)taskType, siteId },
                ReadTask);
            // Settings are loaded only when a task is found.
            return task == null ? null : GetTaskInformation(task);
        }

        /// <summary>
        /// Saves each setting's value (an empty value for none), adding the settings that have no Id.
        /// </summary>
        public void UpdateTaskSettings(TaskSettingCollection taskSettings)
        {
            // Complete marks the scope to commit. If an exception skips Complete, the scope aborts
            // when it is disposed.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (TaskSetting setting in taskSettings)
                {
                    // The name and taskId are used only when a setting is inserted. An existing
                    // setting changes only its value.
                    var args = new { id = setting.Id, taskId = setting.TaskId, name = setting.SettingName, value = setting.SettingValue ?? string.Empty };
                    if (setting.Id > 0)
                    {
                        DataAccess.Execute("UPDATE task_setting SET setting_value = @value WHERE task_setting_id = @id", args);
                    }
                    else
                    {
                        // The new key is written back onto the setting, so saving the same
                        // collection again updates those rows instead of adding them twice.
                        setting.Id = Convert.ToInt32(DataAccess.ExecuteScalar(
                            "INSERT INTO task_setting (task_id, setting_name, setting_value) VALUES (@taskId, @name, @value) RETURNING task_setting_id", args));
                    }
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Pairs the task with its settings using one GetTaskSettings query per call.
        /// </summary>
        private TaskInformation GetTaskInformation(Task task)
        {
            return new TaskInformation { Task = task, TaskSettings = GetTaskSettings(task.Id) };
        }

        /// <summary>
        /// A cast from int to an enum does not check the number, so a type id with no TaskType
        /// member still reads as that number. site_id and last_run_time are read as nullable.
        /// </summary>
        private static Task ReadTask(IDataRecord record)
        {
            return new Task
            {
                Id = record.Get<int>("task_id"),
                TaskName = record.Get<string>("task_name"),
                Type = (TaskType)record.Get<int>("task_type_id"),
                SiteId = record.Get<int?>("site_id"),
                Enabled = record.Get<bool>("enabled"),
                Status = record.Get<string>("status"),
                LastRunTime = record.Get<DateTime?>("last_run_time"),
                NotificationEmails = record.Get<string>("notification_emails"),
                EmailNotificationSetting = (TaskEmailNotificationSetting)record.Get<int>("email_notification_setting")
            };
        }

        #endregion

        #region Triggers

        /// <summary>
        /// The trigger, or null.
        /// </summary>
        public Trigger GetTriggerById(int triggerId)
        {
            return DataAccess.QuerySingle(TriggerColumns + " WHERE trigger_id = @triggerId", new { triggerId }, ReadTrigger);
        }

        /// <summary>
        /// Triggers are sorted by name, and trigger_id breaks ties between equal names.
        /// </summary>
        public TriggerCollection GetTriggersByTaskId(int taskId)
        {
            TriggerCollection triggers = new TriggerCollection();
            triggers.AddRange(DataAccess.Query(TriggerColumns + " WHERE task_id = @taskId ORDER BY trigger_name, trigger_id", new { taskId }, ReadTrigger));
            return triggers;
        }

        /// <summary>
        /// Adds the trigger (setting its Id) or saves its changes.
        /// </summary>
        public void SaveTrigger(Trigger trigger)
        {
            // The UPDATE also writes task_id, so saving a trigger whose TaskId has changed moves
            // it to that task.
            var args = new { id = trigger.Id, taskId = trigger.TaskId, name = trigger.TriggerName, type = (int)trigger.Type, enabled = trigger.Enabled };
            if (trigger.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE task_trigger SET task_id = @taskId, trigger_name = @name, trigger_type_id = @type, enabled = @enabled WHERE trigger_id = @id", args);
            }
            else
            {
                trigger.Id = Convert.ToInt32(DataAccess.ExecuteScalar(
                    "INSERT INTO task_trigger (task_id, trigger_name, trigger_type_id, enabled) VALUES (@taskId, @name, @type, @enabled) RETURNING trigger_id", args));
            }
        }

        /// <summary>
        /// Deletes the trigger with its settings.
        /// </summary>
        public void DeleteTrigger(int triggerId)
        {
            DataAccess.Execute("DELETE FROM task_trigger WHERE trigger_id = @triggerId", new { triggerId });
        }

        /// <summary>
        /// Settings come back in trigger_setting_id order. A trigger with no settings gives an
        /// empty collection.
        /// </summary>
        public TriggerSettingCollection GetTriggerSettingCollection(int triggerId)
        {
            TriggerSettingCollection settings = new TriggerSettingCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT trigger_setting_id, trigger_id, setting_name, setting_value FROM trigger_setting WHERE trigger_id = @triggerId ORDER BY trigger_setting_id",
                new { triggerId },
                r => new TriggerSetting { Id = r.Get<int>("trigger_setting_id"), TriggerId = r.Get<int>("trigger_id"), SettingName = r.Get<string>("setting_name"), SettingValue = r.Get<string>("setting_value") }));
            return settings;
        }

        /// <summary>
        /// Saves each setting's value (an empty value for none), adding the settings that have no Id.
        /// </summary>
        public void UpdateTriggerSettings(TriggerSettingCollection triggerSettings)
        {
            // Same pattern as UpdateTaskSettings. Existing rows change only their value, and new
            // rows take their key from RETURNING.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (TriggerSetting setting in triggerSettings)
                {
                    var args = new { id = setting.Id, triggerId = setting.TriggerId, name = setting.SettingName, value = setting.SettingValue ?? string.Empty };
                    if (setting.Id > 0)
                    {
                        DataAccess.Execute("UPDATE trigger_setting SET setting_value = @value WHERE trigger_setting_id = @id", args);
                    }
                    else
                    {
                        setting.Id = Convert.ToInt32(DataAccess.ExecuteScalar(
                            "INSERT INTO trigger_setting (trigger_id, setting_name, setting_value) VALUES (@triggerId, @name, @value) RETURNING trigger_setting_id", args));
                    }
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Unknown trigger type numbers pass through the enum cast unchecked.
        /// </summary>
        private static Trigger ReadTrigger(IDataRecord record)
        {
            return new Trigger
            {
                Id = record.Get<int>("trigger_id"),
                TaskId = record.Get<int>("task_id"),
                TriggerName = record.Get<string>("trigger_name"),
                Type = (TriggerType)record.Get<int>("trigger_type_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        #region History

        /// <summary>
        /// The task's latest run (of the site, when one is given), or null.
        /// </summary>
        public TaskHistory GetLastExecutedItemFromHistory(int taskId, int? siteId)
        {
            // This uses the same ordering as LastStatusCode, so two runs with equal start times
            // resolve to the one with the higher task_history_id. A null siteId accepts runs of
            // any site.
            return DataAccess.QuerySingle(
                TaskHistoryColumns + " WHERE task_id = @taskId AND (@siteId::integer IS NULL OR site_id = @siteId::integer) " +
                "ORDER BY start_time DESC, task_history_id DESC LIMIT 1",
                new { taskId, siteId },
                ReadTaskHistory);
        }

        /// <summary>
        /// One page (1-based currentPage) of the task's runs, latest first, or the one run of taskHistoryId; with the count of all in
        /// TotalCount.
        /// </summary>
        public TaskHistoryCollection GetTaskHistory(int taskId, int? taskHistoryId, int pageSize, int currentPage)
        {
            // For example, currentPage 2 with pageSize 25 gives offset 25, and currentPage 0 or 1
            // gives offset 0.
            var args = new { taskId, taskHistoryId, offset = Math.Max(currentPage - 1, 0) * pageSize, pageSize };
            // When taskHistoryId is given, the row must also belong to taskId. The result then
            // holds at most one run, and TotalCount is 0 or 1.
            string where = " WHERE task_id = @taskId AND (@taskHistoryId::integer IS NULL OR task_history_id = @taskHistoryId::integer)";

            TaskHistoryCollection history = new TaskHistoryCollection();
            // The count is taken over the same filter with no paging.
            history.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM task_history" + where, args));
            history.AddRange(DataAccess.Query(
                TaskHistoryColumns + where + " ORDER BY start_time DESC, task_history_id DESC OFFSET @offset LIMIT @pageSize", args, ReadTaskHistory));
            return history;
        }

        /// <summary>
        /// start_time is read as non-nullable, while end_time can be null.
        /// </summary>
        private static TaskHistory ReadTaskHistory(IDataRecord record)
        {
            return new TaskHistory
            {
                Id = record.Get<int>("task_history_id"),
                TaskId = record.Get<int>("task_id"),
                SiteId = record.Get<int?>("site_id"),
                StartTime = record.Get<DateTime>("start_time"),
                EndTime = record.Get<DateTime?>("end_time"),
                StatusCode = (TaskStatusCode)record.Get<int>("status_code"),
                Message = record.Get<string>("message")
            };
        }

        #endregion

        #region Campaign schedules

        /// <summary>
        /// The schedule, or null.
        /// </summary>
        public Schedule GetSchedule(int scheduleId)
        {
            // SELECT * returns every column, but only these five are mapped.
            return DataAccess.QuerySingle(
                "SELECT * FROM schedule WHERE schedule_id = @scheduleId",
                new { scheduleId },
                r => new Schedule
                {
                    Id = r.Get<int>("schedule_id"),
                    SiteId = r.Get<int>("site_id"),
                    ScheduleType = (ScheduleType)r.Get<int>("schedule_type_id"),
                    TimeZoneId = r.Get<string>("time_zone_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The daily details of the schedule, or null when it is of another type.
        /// </summary>
        public DailySchedule GetDailySchedule(int scheduleId)
        {
            // The details come from the schedule table itself, so Id and ScheduleId both take
            // schedule_id and are always equal.
            return ReadScheduleDetails(scheduleId, ScheduleType.Daily, r => new DailySchedule
            {
                Id = r.Get<int>("schedule_id"),
                ScheduleId = r.Get<int>("schedule_id"),
                Time = r.Get<DateTime>("time_of_day"),
                RecurrenceInterval = r.Get<int>("recurrence_interval"),
                StartDate = r.Get<DateTime>("start_date"),
                EndDate = r.Get<DateTime>("end_date"),
                Enabled = r.Get<bool>("enabled")
            });
        }

        /// <summary>
        /// The weekly details, or null when the schedule is of another type. weekday is cast to
        /// DayOfWeek, where 0 is Sunday and 6 is Saturday.
        /// </summary>
        public WeeklySchedule GetWeeklySchedule(int scheduleId)
        {
            return ReadScheduleDetails(scheduleId, ScheduleType.Weekly, r => new WeeklySchedule
            {
                Id = r.Get<int>("schedule_id"),
                ScheduleId = r.Get<int>("schedule_id"),
                Weekday = (DayOfWeek)r.Get<int>("weekday"),
                Time = r.Get<DateTime>("time_of_day"),
                RecurrenceInterval = r.Get<int>("recurrence_interval"),
                StartDate = r.Get<DateTime>("start_date"),
                EndDate = r.Get<DateTime>("end_date"),
                Enabled = r.Get<bool>("enabled")
            });
        }

        /// <summary>
        /// The monthly details, or null when the schedule is of another type. day_of_month is
        /// copied into Day without a range check.
        /// </summary>
        public MonthlySchedule GetMonthlySchedule(int scheduleId)
        {
            return ReadScheduleDetails(scheduleId, ScheduleType.Monthly, r => new MonthlySchedule
            {
                Id = r.Get<int>("schedule_id"),
                ScheduleId = r.Get<int>("schedule_id"),
                Day = r.Get<int>("day_of_month"),
                Time = r.Get<DateTime>("time_of_day"),
                RecurrenceInterval = r.Get<int>("recurrence_interval"),
                StartDate = r.Get<DateTime>("start_date"),
                EndDate = r.Get<DateTime>("end_date"),
                Enabled = r.Get<bool>("enabled")
            });
        }

        /// <summary>
        /// The one-time details, or null for another type. Only the instant in one_time and the
        /// enabled flag are mapped.
        /// </summary>
        public OnetimeSchedule GetOnetimeSchedule(int scheduleId)
        {
            return ReadScheduleDetails(scheduleId, ScheduleType.Onetime, r => new OnetimeSchedule
            {
                Id = r.Get<int>("schedule_id"),
                ScheduleId = r.Get<int>("schedule_id"),
                DateTime = r.Get<DateTime>("one_time"),
                Enabled = r.Get<bool>("enabled")
            });
        }

        /// <summary>
        /// Matching both the id and the expected type makes a schedule of another type give no row,
        /// so each typed getter returns that mapper's empty result instead of reading columns that
        /// do not apply.
        /// </summary>
        private static T ReadScheduleDetails<T>(int scheduleId, ScheduleType scheduleType, Func<IDataRecord, T> read)
        {
            return DataAccess.QuerySingle("SELECT * FROM schedule WHERE schedule_id = @scheduleId AND schedule_type_id = @scheduleType", new { scheduleId, scheduleType = (int)scheduleType }, read);
        }

        #endregion
    }
}
