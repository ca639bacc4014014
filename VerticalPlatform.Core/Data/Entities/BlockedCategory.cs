namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Why a public site denied an IP address's request: the number that the access denied page hands on (ipbcat), which goes
    /// into the access code that the page shows.
    /// </summary>
    public enum BlockedCategory
    {
    }
}
