namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A known IP address of the spider management, in a group or none (table request_ip_address).
    /// </summary>
    public class RequestIPAddress
    {
        public int Id { get; set; }

        public string IPAddress { get; set; }

        public int? RequestIPGroupId { get; set; }

        public string Description { get; set; }

        public BlockedStatus BlockedStatus { get; set; }

        public string Owner { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// The access code that the public site showed when it denied the address.
        /// </summary>
        public string AccessCode { get; set; }

        public bool Enabled { get; set; }
    }
}
