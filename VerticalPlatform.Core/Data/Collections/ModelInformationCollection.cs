using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ModelInformation entities.
    /// </summary>
    [Serializable]
    public class ModelInformationCollection : EntityCollection<ModelInformation>
    {
    }
}
