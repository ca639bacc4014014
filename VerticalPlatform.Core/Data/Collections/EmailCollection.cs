using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Email entities.
    /// </summary>
    public class EmailCollection : List<Email>
    {
    }
}
