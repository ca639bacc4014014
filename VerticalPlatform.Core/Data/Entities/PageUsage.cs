namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What the pages of a page type show, as a page category of the page type (page_type.page_category_id).
    /// </summary>
    public enum PageUsage
    {
        Article = 20,
        Brand = 21,
        Category = 22
    }
}
