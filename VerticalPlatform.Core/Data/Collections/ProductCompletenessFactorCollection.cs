using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductCompletenessFactor entities.
    /// </summary>
    public class ProductCompletenessFactorCollection : List<ProductCompletenessFactor>
    {
    }
}
