using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorToContentAssociation entities.
    /// </summary>
    [Serializable]
    public class VendorToContentAssociationCollection : EntityCollection<VendorToContentAssociation>
    {
    }
}
