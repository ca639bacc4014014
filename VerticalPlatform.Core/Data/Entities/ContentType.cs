namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name; ArticleType is 16 in the
    /// content picker's SQL (ArticleResultsBuilder joins content_to_content rows of type 16 on article.article_type_id: the
    /// article types that another site's article types are associated with). The form field designer (Field.aspx) is reached with the names of its callers (LeadField, LeadForm,
    /// Registration, ReviewFormField) and tells its cases apart by the names of its own switch: each pair is one value.
    /// </summary>
    public enum ContentType
    {
        Product = 1,
        ExpertReviewStandardField = 2,
        Site = 3,
        Home = 4,
        Category = 5,
        Vendor = 6,
        Page = 7,
        Specification = 8,
        CompletenessFactor = 9,
        ProductCompressionGroup = 10,
        LeadType = 11,
        LeadField = LeadType,
        LeadForm = LeadType,
        RegistrationPageFields = 12,
        Registration = RegistrationPageFields,
        ReviewPageFields = 13,
        ReviewFormField = ReviewPageFields,
        Mailinglist = 14,
        ArticleType = 16,
        News = 17,
        ShortArticle = 18,
        Blog = 19,
        Event = 20,
        Unknown = 0,
        Article = 40,
        Articles = 41,
        Authors = 42,
        Collection = 43,
        ForumThread = 44,
        ForumTopic = 45,
        Image = 46,
        Content = 47,
        Tag = 48,
        ContentList = 49,
        ContentCategory = 50,
        SubCategory = 51,
        ProductReview = 52,
        Library = 53,
        Subscription = 54,
        Brand = 55,
        File = 56,
        Template = 57,
        VerityResult = 58,
        VerityField = 59,
        HomePage = 60
    }
}
