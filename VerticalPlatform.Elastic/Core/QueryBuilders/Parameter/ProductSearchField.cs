namespace VerticalPlatform.Elastic.Core.QueryBuilders.Parameter
{
    /// <summary>
    /// The product properties that a category's search aspect can search in.
    /// </summary>
    public enum ProductSearchField
    {
        Brand = 1,
        Color = 2,
        Price = 3,
        Grade = 4,
        Length = 5,
        Pole = 6
    }
}
