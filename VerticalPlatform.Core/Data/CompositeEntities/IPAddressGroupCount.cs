namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An IP group with the count of its IP addresses; GroupId -1 stands for the addresses in no group.
    /// </summary>
    public class IPAddressGroupCount
    {
        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public string Description { get; set; }

        public int IPCount { get; set; }
    }
}
