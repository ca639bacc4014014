namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// The tabs of CategoryInfo.aspx, by the tabcontval it reads; an embedded category's link opens its search options.
    /// </summary>
    public enum TabCode
    {
        Category = 1,
        FixedUrl = 2,
        Metadata = 3,
        Specification = 4,
        Parameter = 5,
        Association = 6,
        SearchGroup = 7,
        SearchAspect = 8,
        GuidedBrowse = 9,
        CategoryRelationship = 10,
        CategoryUrl = 11,
        FixedGuidedBrowse = 12,
        ProductCompletenessFactor = 13,
        SearchOptions = 14,
        OptionCategories = SearchOptions
    }
}
