/*
 * Keeps a subsystem and an operation as raw ids and reads them back as enum values;
 * RoleToSubsystemOperation allows roles these pairs.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An operation of a subsystem (table subsystem_operation).
    /// </summary>
    public class SubsystemOperation
    {
        public int Id { get; set; }

        public int SubsystemId { get; set; }

        public int OperationId { get; set; }

        public AdminSubsystem Subsystem
        {
            // The cast never checks the id: one with no member comes back as an unnamed value.
            get { return (AdminSubsystem)this.SubsystemId; }
        }

        public AdminOperation Operation
        {
            get { return (AdminOperation)this.OperationId; }
        }
    }
}
