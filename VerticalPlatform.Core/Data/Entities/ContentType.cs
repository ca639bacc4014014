namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name; Article is 16 (main's value).
    /// The content picker's SQL (ArticleResultsBuilder) joins content_to_content rows of type 16 on article.article_type_id for
    /// cross-posted articles, where associations of article types are kept as ArticleType (40): the content picker (J33) is to
    /// compare with ArticleType's id. The form field designer (Field.aspx) is reached with the names of its callers (LeadField, LeadForm,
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
        Article = 16,
        News = 17,
        ShortArticle = 18,
        Blog = 19,
        Event = 20,
        Html = 21,
        Link = 22,
        Media = 23,
        File = 24,
        Image = 25,
        VendorListResults = 26,
        Slide = 27,
        Post = 28,
        Review = 29,
        Editorial = 30,
        Asset = 31,
        Unknown = 0,
        ArticleType = 40,
        Articles = 41,
        Authors = 42,
        Collection = 43,
        ForumThread = 44,
        ForumTopic = 45,
        Content = 47,
        Tag = 48,
        ContentList = 49,
        ContentCategory = 50,
        SubCategory = 51,
        ProductReview = 52,
        Library = 53,
        Subscription = 54,
        Brand = 55,
        Template = 57,
        VerityResult = 58,
        VerityField = 59,
        HomePage = 60,
        ReviewType = 61,
        ArticleAuthor = 62
    }
}
