namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A group of known IP addresses (table request_ip_group).
    /// </summary>
    public class RequestIPGroup
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }
    }
}
