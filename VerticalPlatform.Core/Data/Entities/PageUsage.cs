namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a page type shows; the value is page_type.page_usage_id.
    /// </summary>
    public enum PageUsage
    {
        Article = 1,
        Brand = 2,
        Category = 3
    }
}
