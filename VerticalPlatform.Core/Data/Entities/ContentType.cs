namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name; Article is 16 in
    /// the content picker's SQL. The form field designer (Field.aspx) is reached with the names of its callers (LeadField, LeadForm,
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
        Campaign = 81,
        BulkEmailCampaignContent = Campaign,
        CampaignType = 85,
        CmpContentPane = CampaignType
    }
}
