using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentActionUrlInformation entities.
    /// </summary>
    [Serializable]
    public class ContentActionUrlInformationCollection : EntityCollection<ContentActionUrlInformation>
    {
    }
}
