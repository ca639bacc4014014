using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of File entities.
    /// </summary>
    public class FileCollection : EntityCollection<File>
    {
    }
}
