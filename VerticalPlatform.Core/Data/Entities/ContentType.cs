namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name.
    /// </summary>
    public enum ContentType
    {
        Product = 1,
        ExpertReviewStandardField = 2,
        Article,
        Articles,
        Authors,
        Category,
        Collection,
        ForumThread,
        ForumTopic,
        Image,
        Page,
        Site,
        Vendor,

        /// <summary>16: the content picker's SQL names article types so in content_to_content.</summary>
        ArticleType = 16,
        Content,
        Tag
    }
}
