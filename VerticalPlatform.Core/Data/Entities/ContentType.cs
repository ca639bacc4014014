namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name.
    /// </summary>
    public enum ContentType
    {
        Product = 1,
        ExpertReviewStandardField = 2,
        Registration = 12,
        Mailinglist = 14,
        Article = 16,
        News = 17,
        ShortArticle = 18,
        Blog = 19,
        Event = 20
    }
}
