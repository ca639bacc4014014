namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A user agent that the spider management knows (table user_agent): matched by its full name or a part of it, blocked or not;
    /// "[empty]" stands for requests without one.
    /// </summary>
    public class UserAgent
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool FullNameMatch { get; set; }

        public bool Blocked { get; set; }

        public bool Enabled { get; set; }
    }
}
