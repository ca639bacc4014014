/*
 * Holds one message row as settable properties with no logic of its own.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A message shown to admin users (table application_message).
    /// </summary>
    public class ApplicationMessage
    {
        public int Id { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public MessageType MessageType { get; set; }

        public string MessageText { get; set; }

        public int? SiteId { get; set; }

        public bool Show { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Both dates are nullable, and nothing here checks that StartDate comes before EndDate.
        /// </summary>
        public System.DateTime? StartDate { get; set; }

        public System.DateTime? EndDate { get; set; }
    }
}
