namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Items that an article's product list shows.
    /// </summary>
    public enum ProductDisplaySetting
    {
        FreeTextField = 1,
        Part = 2,
        PartDescription = 3,
        PartImage = 4,
        UserDefinedProperty = 5,
        ProductRevision = 6
    }
}
