/*
 * Reads the job queue and its logs for display: the list of distinct actions, one filtered and
 * sorted page of jobs with a total count, and the log entries of one job. Every query goes through
 * DataAccess with an anonymous object for its parameters. ReadJob maps each queue row to a
 * RapidJobQueue. The sort column cannot be a SQL parameter, so it is checked against a fixed list
 * before being joined into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The job queue of the Rapid client (tables rapid_job_queue and rapid_log), which the Rapid client fills and logs to.
    /// </summary>
    public class RapidService
    {
        /// <summary>
        /// The sort columns that may be put into ORDER BY. The first entry is the fallback for any
        /// other sort expression.
        /// </summary>
        private static readonly string[] SortColumns = { "job_queue_id", "vendor_id", "action", "created", "completed", "has_errors" };

        /// <summary>
        /// The actions of the jobs in the queue.
        /// </summary>
        public IEnumerable<string> GetRapidJobQueueActionList()
        {
            return DataAccess.Query("SELECT DISTINCT action FROM rapid_job_queue ORDER BY action", null, r => r.Get<string>("action"));
        }

        /// <summary>
        /// The page of the queue that the parameter asks for (a sort column of the queue's, else by id), with the count of all
        /// its jobs in TotalCount.
        /// </summary>
        public RapidJobQueueCollection GetRapidJobQueueCollection(RapidJobQueueQueryParameter parameter)
        {
            // The 1-based range becomes OFFSET and LIMIT. For example, StartIndex 11 and EndIndex
            // 20 give offset 10 and count 10. Math.Max turns StartIndex 0 into offset 0, and a
            // range that ends before it starts into count 0. A null Action becomes '', which the
            // WHERE clause reads as no filter.
            var args = new
            {
                vendorId = parameter.VendorId,
                action = parameter.Action ?? string.Empty,
                offset = Math.Max(parameter.StartIndex - 1, 0),
                count = Math.Max(parameter.EndIndex - parameter.StartIndex + 1, 0)
            };
            // The count query and the page query share this clause, so TotalCount counts the same
            // rows the page is cut from. A VendorId of 0 or an empty action switches that filter
            // off.
            const string Where = " WHERE (@vendorId = 0 OR vendor_id = @vendorId) AND (@action = '' OR action = @action)";
            // A sort expression that is not in SortColumns falls back to job_queue_id. Any order
            // other than "ASC", in any case and including null, sorts descending.
            string orderBy = (SortColumns.Contains(parameter.SortExpression) ? parameter.SortExpression : SortColumns[0]) +
                (string.Equals(parameter.SortOrder, "ASC", StringComparison.OrdinalIgnoreCase) ? " ASC" : " DESC");

            RapidJobQueueCollection jobs = new RapidJobQueueCollection();
            // count(*) can come back as a 64-bit value, so it goes through Convert.ToInt32 rather
            // than a cast.
            jobs.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM rapid_job_queue" + Where, args));
            // job_queue_id comes after the chosen column so rows that tie on it keep a fixed order
            // from page to page. A null error_description is read back as ''.
            jobs.AddRange(DataAccess.Query(
                "SELECT job_queue_id, vendor_id, action, created, completed, has_errors, coalesce(error_description, '') AS error_description FROM rapid_job_queue" +
                Where + " ORDER BY " + orderBy + ", job_queue_id OFFSET @offset LIMIT @count",
                args,
                ReadJob));
            return jobs;
        }

        /// <summary>
        /// The log of the job, oldest first.
        /// </summary>
        public RapidLogCollection GetRapidLogsByQueueId(int queueId)
        {
            RapidLogCollection logs = new RapidLogCollection();
            // rapid_log_id breaks ties between entries that share a created time.
            logs.AddRange(DataAccess.Query(
                "SELECT rapid_log_id, job_queue_id, created, message FROM rapid_log WHERE job_queue_id = @queueId ORDER BY created, rapid_log_id",
                new { queueId },
                r => new RapidLog
                {
                    Id = r.Get<int>("rapid_log_id"),
                    JobQueueId = r.Get<int>("job_queue_id"),
                    Created = r.Get<DateTime>("created"),
                    Message = r.Get<string>("message")
                }));
            return logs;
        }

        /// <summary>
        /// Completed and HasErrors are read as nullable, so a job with no value in those columns
        /// maps to null rather than false.
        /// </summary>
        private static RapidJobQueue ReadJob(IDataRecord record)
        {
            return new RapidJobQueue
            {
                Id = record.Get<int>("job_queue_id"),
                VendorId = record.Get<int>("vendor_id"),
                Action = record.Get<string>("action"),
                Created = record.Get<DateTime>("created"),
                Completed = record.Get<bool?>("completed"),
                HasErrors = record.Get<bool?>("has_errors"),
                ErrorDescription = record.Get<string>("error_description")
            };
        }
    }
}
