namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of URLs; each value is a url_type_id of table url.
    /// </summary>
    public enum UrlType
    {
        External = 1,
        Category = 2,
        ExternalUrl = External,
        DefaulUrl = External
    }
}
