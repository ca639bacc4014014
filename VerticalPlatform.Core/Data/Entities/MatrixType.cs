namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How a category shows its products; the value is category.matrix_type_id.
    /// </summary>
    public enum MatrixType
    {
        /// <summary>
        /// No member is 0, so an unset MatrixType matches no matrix type.
        /// </summary>
        NonMatrix = 1,
        Matrix = 2,
        MatrixHeader = 3,
        SubHeader = 4,
        MatrixItem = 5,
        NonSearchable = 6,
        VerticalAdvisor = 7,
        VerticalMatrix = 8,
        VendorMatrix = 9,
        CategoryMatrix = 10,
        MatrixMaster = 11,
        Dynamic = 12,
        CrosstabsGrid = 13,
        Classic = 14,
        Category = 15,
        Vendor = 16,
        Service = 17,
        ProductMultiple = 18,

        // Product uploads: a service product's category is of the services' matrix.
        VariableContent = Service
    }
}
