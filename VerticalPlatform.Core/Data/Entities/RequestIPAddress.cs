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
    }
}
