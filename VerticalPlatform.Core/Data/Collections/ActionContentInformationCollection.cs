using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ActionContentInformation entities.
    /// </summary>
    [Serializable]
    public class ActionContentInformationCollection : EntityCollection<ActionContentInformation>
    {
    }
}
