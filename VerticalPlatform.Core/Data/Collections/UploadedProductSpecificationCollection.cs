using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of UploadedProductSpecification entities.
    /// </summary>
    [Serializable]
    public class UploadedProductSpecificationCollection : EntityCollection<UploadedProductSpecification>
    {
    }
}
