using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ExhibitionCategoryToExhibitionVendor entities.
    /// </summary>
    public class ExhibitionCategoryToExhibitionVendorCollection : List<ExhibitionCategoryToExhibitionVendor>
    {
    }
}
