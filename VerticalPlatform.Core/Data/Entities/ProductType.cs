namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product's type (product.product_type_id): a generic product keeps its name; a service goes only into service categories.
    /// </summary>
    public enum ProductType
    {
        Unique = 1,
        Multiple = 2,
        Generic = 3,
        Service = 4,

        // Product uploads: the item types of a product template's rows are these names; a Model row is a model of the product
        // that its Parent Product Id names.
        ServiceType = Service,
        /// <summary>
        /// Model is 5, a value of its own, unlike ServiceType, which is Service's 4.
        /// </summary>
        Model = 5
    }
}
