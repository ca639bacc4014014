namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kind of a page; the value is page.page_category_id. Site pages are the site's own (not a module's or an application's).
    /// </summary>
    public enum PageCategory
    {
        Site = 1
    }
}
