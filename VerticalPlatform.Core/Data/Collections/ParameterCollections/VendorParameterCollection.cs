using System;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Data.Collections.ParameterCollections
{
    /// <summary>
    /// A list of VendorParameter entities.
    /// </summary>
    [Serializable]
    public class VendorParameterCollection : EntityCollection<VendorParameter>
    {
    }
}
