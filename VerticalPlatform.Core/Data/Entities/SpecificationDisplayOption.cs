using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a product's specification shows (the flags of product_specification.display_options); the specification pages name
    /// these flags also DisplayOptions and SpecificationTypeDisplayOption.
    /// </summary>
    [Flags]
    public enum SpecificationDisplayOption
    {
        None = 0,
        ShowInVerticalMatrix = 1,
        ShowInProductComparePage = 2,
        ShowInProductDetail = 4,
        ShowInHorizontalMatrix = 8
    }
}
