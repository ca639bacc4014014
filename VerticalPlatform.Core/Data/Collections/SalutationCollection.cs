using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Salutation entities.
    /// </summary>
    [Serializable]
    public class SalutationCollection : EntityCollection<Salutation>
    {
    }
}
