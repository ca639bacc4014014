namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How the public sites treat the requests of a known IP address (request_ip_address.blocked_status). The IP address list names
    /// the values Allowed, Disallowed and None, the IP address dialog Permitted, Full (blocked) and Temporary (blocked for a while):
    /// Permitted is Allowed and Full is Disallowed. As a filter of the list, None is every status.
    /// </summary>
    public enum BlockedStatus
    {
        None = 0,
        Allowed = 1,
        Permitted = Allowed,
        Disallowed = 2,
        Full = Disallowed,
        Temporary = 3
    }
}
