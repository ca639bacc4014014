namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An admin subsystem (table subsystem); Id is an AdminSubsystem value.
    /// </summary>
    public class Subsystem
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
