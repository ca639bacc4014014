namespace VP.Rapid.Domain.Common
{
    /// <summary>
    /// What a staged specification belongs to (rapid_specification.item_type): the values of RapidSchemaItemType under the
    /// names of the specification dialog.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// The casts keep the stored numbers equal to those of RapidSchemaItemType.
        /// </summary>
        GeneralProduct = (int)RapidSchemaItemType.Product,
        Model = (int)RapidSchemaItemType.Model
    }
}
