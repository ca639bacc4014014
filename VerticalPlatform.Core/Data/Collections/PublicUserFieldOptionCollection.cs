using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PublicUserFieldOption entities.
    /// </summary>
    public class PublicUserFieldOptionCollection : List<PublicUserFieldOption>
    {
    }
}
