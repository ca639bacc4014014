namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A module that pages show (table module): a user control of the public sites.
    /// </summary>
    public class Module
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ControlName { get; set; }

        public bool IsContainer { get; set; }

        public bool Enabled { get; set; }
    }
}
