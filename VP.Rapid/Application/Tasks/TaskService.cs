/*
 * Stores and reads rapid_task rows for ITaskService on top of RapidRepository. The paged Retrieve
 * and Count come from the base class, built on the Select text, the Columns map and Read. Save
 * chooses between INSERT and UPDATE by the task's Id, and RetrieveById narrows the single-argument
 * Retrieve to one row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VP.Rapid.Domain.Tasks;

namespace VP.Rapid.Application.Tasks
{
    /// <summary>
    /// Keeps the Rapid tasks in the table rapid_task.
    /// </summary>
    public class TaskService : RapidRepository<Task>, ITaskService
    {
        protected override string Select
        {
            get { return "SELECT rapid_task_id, task_name, status, vendor_id, created, site_id, user_id, email, is_manufacturer FROM rapid_task"; }
        }

        /// <summary>
        /// Email and IsManufacturer have no entry in this map.
        /// </summary>
        protected override IDictionary<string, string> Columns { get; } = new Dictionary<string, string>
        {
            { "Id", "rapid_task_id" },
            { "Name", "task_name" },
            { "Status", "status" },
            { "VendorId", "vendor_id" },
            { "Created", "created" },
            { "SiteId", "site_id" },
            { "UserId", "user_id" }
        };

        /// <summary>
        /// Inserts a new task (Id 0, then set to the new row's id) or updates it.
        /// </summary>
        public void Save(Task task)
        {
            // One parameter object serves both statements; the INSERT ignores @Id and the UPDATE
            // ignores @Created.
            var args = new { task.Id, task.Name, task.Status, task.VendorId, task.Created, task.SiteId, task.UserId, task.Email, task.IsManufacturer };
            if (task.Id == 0)
            {
                // RETURNING hands back the new key, which is written into task.Id. Saving the same
                // object again therefore updates that row instead of inserting a second one.
                task.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO rapid_task (task_name, status, vendor_id, created, site_id, user_id, email, is_manufacturer) " +
                    "VALUES (@Name, @Status, @VendorId, @Created, @SiteId, @UserId, @Email, @IsManufacturer) RETURNING rapid_task_id",
                    args);
            }
            else
            {
                // created is not in the SET list, so the creation time stored at insert stays,
                // whatever task.Created now holds. The count of affected rows is not checked.
                DataAccess.Execute(
                    "UPDATE rapid_task SET task_name = @Name, status = @Status, vendor_id = @VendorId, site_id = @SiteId, user_id = @UserId, email = @Email, " +
                    "is_manufacturer = @IsManufacturer " +
                    "WHERE rapid_task_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// The task, or null.
        /// </summary>
        public Task RetrieveById(int id)
        {
            return this.Retrieve(t => t.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// VendorId and UserId may be null; the other value columns are read as non-nullable.
        /// </summary>
        protected override Task Read(IDataRecord record)
        {
            return new Task
            {
                Id = record.Get<int>("rapid_task_id"),
                Name = record.Get<string>("task_name"),
                Status = record.Get<int>("status"),
                VendorId = record.Get<int?>("vendor_id"),
                Created = record.Get<DateTime>("created"),
                SiteId = record.Get<int>("site_id"),
                UserId = record.Get<int?>("user_id"),
                Email = record.Get<string>("email"),
                IsManufacturer = record.Get<bool>("is_manufacturer")
            };
        }
    }
}
