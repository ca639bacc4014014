using System;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A list of SponsoredProduct entities (beside its entity: the sponsored products' page names it without the collections' namespace).
    /// </summary>
    [Serializable]
    public class SponsoredProductCollection : EntityCollection<SponsoredProduct>
    {
    }
}
