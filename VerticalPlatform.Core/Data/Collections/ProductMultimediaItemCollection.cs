using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductMultimediaItem entities.
    /// </summary>
    [Serializable]
    public class ProductMultimediaItemCollection : EntityCollection<ProductMultimediaItem>
    {
    }
}
