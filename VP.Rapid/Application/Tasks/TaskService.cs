using VerticalPlatform.Core.Data;
using VP.Rapid.Domain.Tasks;

namespace VP.Rapid.Application.Tasks
{
    /// <summary>
    /// Keeps the Rapid tasks in the table rapid_task.
    /// </summary>
    public class TaskService : ITaskService
    {
        /// <summary>
        /// Inserts a new task (Id 0, then set to the new row's id) or updates it.
        /// </summary>
        public void Save(Task task)
        {
            var args = new { task.Id, task.Name, task.Status, task.VendorId, task.Created, task.SiteId, task.UserId, task.Email };
            if (task.Id == 0)
            {
                task.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO rapid_task (task_name, status, vendor_id, created, site_id, user_id, email) " +
                    "VALUES (@Name, @Status, @VendorId, @Created, @SiteId, @UserId, @Email) RETURNING rapid_task_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE rapid_task SET task_name = @Name, status = @Status, vendor_id = @VendorId, site_id = @SiteId, user_id = @UserId, email = @Email " +
                    "WHERE rapid_task_id = @Id",
                    args);
            }
        }
    }
}
