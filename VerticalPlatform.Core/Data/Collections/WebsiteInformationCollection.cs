using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of WebsiteInformation entities.
    /// </summary>
    [Serializable]
    public class WebsiteInformationCollection : EntityCollection<WebsiteInformation>
    {
    }
}
