using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The flags of SpecificationDisplayOption under the names of the product specification dialog.
    /// </summary>
    [Flags]
    public enum SpecificationTypeDisplayOption
    {
        ShowProductDetailPage = SpecificationDisplayOption.ShowInProductDetail
    }
}
