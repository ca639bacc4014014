namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Categories of page types; the value is page_type.page_category_id.
    /// </summary>
    public enum PageCategory
    {
        Unknown = 0,
        Undefined = Unknown,
        HtmlPage = 1,
        StructuredContentPage = 2,
        GenPage = 3,
        SearchPage = 4,
        Patient = 5,
        Physician = 6,
        Global = 7,
        SSO = 8,
        Site = 9
    }
}
