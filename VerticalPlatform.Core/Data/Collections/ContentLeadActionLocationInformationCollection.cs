using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentLeadActionLocationInformation entities.
    /// </summary>
    [Serializable]
    public class ContentLeadActionLocationInformationCollection : EntityCollection<ContentLeadActionLocationInformation>
    {
    }
}
