namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Category types; the value is category.category_type_id. Department is the trunk level; the leaf types hold products (Category.IsLeaf).
    /// </summary>
    public enum CategoryType
    {
        Department = 1,
        Category = 2,
        Facet = 3,
        LeafLevelCategory = 4,
        Product = 5,
        ProductCategory = 6,
        MatrixProductCategory = 7,
        Article = 8,
        Brand = 9,
        SpecificField = 10,
        Classification = 11,
        SubjectCategory = 12,
        Permutation = 13,
        Generic = 14,

        /// <summary>
        /// No category's own type: the pickers' name for the leaf types together (Category.IsLeaf), the categories that take products.
        /// </summary>
        Leaf = 15
    }
}
