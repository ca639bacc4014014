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
    }
}
