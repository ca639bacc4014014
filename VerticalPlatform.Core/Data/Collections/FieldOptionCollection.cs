using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FieldOption entities.
    /// </summary>
    [Serializable]
    public class FieldOptionCollection : EntityCollection<FieldOption>
    {
    }
}
