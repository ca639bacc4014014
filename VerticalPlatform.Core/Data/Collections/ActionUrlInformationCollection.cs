using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ActionUrlInformation entities.
    /// </summary>
    [Serializable]
    public class ActionUrlInformationCollection : EntityCollection<ActionUrlInformation>
    {
    }
}
