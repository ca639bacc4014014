namespace VP.Rapid.Domain.Common
{
    /// <summary>
    /// The kinds of staged rows of an upload that specifications belong to (rapid_specification.item_type).
    /// </summary>
    public enum RapidSchemaItemType
    {
        Product = 1,
        Model = 2
    }
}
