namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The state of a staged row of an uploaded product template (rapid_product.row_status, rapid_model.row_status): valid to be
    /// saved, kept back by its exceptions, or saved to the products.
    /// </summary>
    public enum RowStatus
    {
        Valid = 1,
        Exception = 2,
        Saved = 3
    }
}
