using System;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Data.Collections.ParameterCollections
{
    /// <summary>
    /// A list of ProductParameter entities.
    /// </summary>
    [Serializable]
    public class ProductParameterCollection : EntityCollection<ProductParameter>
    {
    }
}
