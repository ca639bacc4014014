namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An admin role (table role): a set of allowed (subsystem, operation) pairs.
    /// </summary>
    public class Role
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
