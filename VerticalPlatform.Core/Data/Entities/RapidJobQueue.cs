using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A job of the Rapid client's queue (table rapid_job_queue), which the Rapid client (another program) fills and works
    /// through: a vendor's feed and the action to do with it; Completed or HasErrors once it ran.
    /// </summary>
    public class RapidJobQueue
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public string Action { get; set; }

        public DateTime Created { get; set; }

        public bool? Completed { get; set; }

        public bool? HasErrors { get; set; }

        public string ErrorDescription { get; set; }
    }
}
