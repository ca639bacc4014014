namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A (subsystem, operation) pair allowed to a role (table role_to_subsystem_operation).
    /// </summary>
    public class RoleToSubsystemOperation
    {
        public int Id { get; set; }

        public int RoleId { get; set; }

        public int SubsystemOperationId { get; set; }

        public bool Enabled { get; set; }
    }
}
