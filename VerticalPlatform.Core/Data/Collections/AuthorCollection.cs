using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Author entities.
    /// </summary>
    [Serializable]
    public class AuthorCollection : EntityCollection<Author>
    {
    }
}
