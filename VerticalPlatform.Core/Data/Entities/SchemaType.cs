namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The schema.org type whose markup a container module writes around its modules (setting SchemaType; Default: none).
    /// The settings dialogs offer every value but AggregateOffer.
    /// </summary>
    public enum SchemaType
    {
        Default = 0,
        Product = 1,
        AggregateOffer = 2
    }
}
