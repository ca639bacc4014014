namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An admin operation (table operation); Id is an AdminOperation value.
    /// </summary>
    public class Operation
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
