namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of URLs (table url).
    /// </summary>
    public enum UrlType
    {
        External
    }
}
