namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id (ArticleType is 16, as the content picker's SQL has it). Holds the members
    /// that the joined files name; a second name of one value is the same type under the name that other pages use.
    /// </summary>
    public enum ContentType
    {
        Product = 1,
        ExpertReviewStandardField = 2,
        Article = 3,
        ArticleType = 16,
        Catalog = 5,
        Category = 6,
        FixedGuidedBrowse = 7,
        GuidedBrowse = 8,
        Instruction = 9,
        Manual = 10,
        ProductProperty = 11,
        Resource = 12,
        SearchGroup = 13,
        SearchOption = 14,
        Specification = 15,
        SpecificationType = 4,
        Text = 17,
        Products = Product,
        ProductTabs = Specification,
        SearchGroups = SearchGroup
    }
}
