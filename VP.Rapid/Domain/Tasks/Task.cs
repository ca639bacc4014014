using System;

namespace VP.Rapid.Domain.Tasks
{
    /// <summary>
    /// A Rapid task (table rapid_task): an uploaded file that the background program works through; Status is a VerticalPlatform TaskStatus value.
    /// </summary>
    public class Task
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int Status { get; set; }

        public int? VendorId { get; set; }

        public DateTime Created { get; set; }

        public int SiteId { get; set; }

        public int? UserId { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Gets or sets whether the rows' vendors are saved as the products' manufacturers (else as their sellers).
        /// </summary>
        public bool IsManufacturer { get; set; } = true;
    }
}
