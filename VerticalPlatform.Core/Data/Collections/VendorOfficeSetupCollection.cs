using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorOfficeSetup entities.
    /// </summary>
    [Serializable]
    public class VendorOfficeSetupCollection : EntityCollection<VendorOfficeSetup>
    {
    }
}
