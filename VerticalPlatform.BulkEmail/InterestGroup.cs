namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// An interest of a subscriber in a provider's list: the id of a campaign it gets.
    /// </summary>
    public class InterestGroup
    {
        public string Value { get; set; }
    }
}
