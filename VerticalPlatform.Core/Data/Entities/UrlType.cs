namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What an external URL belongs to; the value is url.url_type_id.
    /// </summary>
    public enum UrlType
    {
        Category = 1
    }
}
