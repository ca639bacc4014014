using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of MultimediaEntry entities.
    /// </summary>
    [Serializable]
    public class MultimediaEntryCollection : EntityCollection<MultimediaEntry>
    {
    }
}
