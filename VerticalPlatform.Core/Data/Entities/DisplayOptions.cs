using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The flags of SpecificationDisplayOption under the names of the category specification tab.
    /// </summary>
    [Flags]
    public enum DisplayOptions
    {
        ShowInVerticalMatrix = SpecificationDisplayOption.ShowInVerticalMatrix,
        ShowInProductComparePage = SpecificationDisplayOption.ShowInProductComparePage,
        ShowInProductDetail = SpecificationDisplayOption.ShowInProductDetail
    }
}
