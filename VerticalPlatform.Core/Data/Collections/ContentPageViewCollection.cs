using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentPageView entities.
    /// </summary>
    [Serializable]
    public class ContentPageViewCollection : EntityCollection<ContentPageView>
    {
    }
}
