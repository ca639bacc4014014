using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PublicUserField entities.
    /// </summary>
    public class PublicUserFieldCollection : List<PublicUserField>
    {
    }
}
