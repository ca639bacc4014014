using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A content (an article) associated with a vendor, and whether all the vendor's products are to be associated with it as well.
    /// </summary>
    [Serializable]
    public class VendorToContentAssociation
    {
        public ContentToContent ContentToContent { get; set; }

        public bool AssociateAllVendorProducts { get; set; }
    }
}
