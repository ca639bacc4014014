using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Collections
{
    /// <summary>
    /// The author data items that an article type shows, in order.
    /// </summary>
    public class AuthorDataItemCollection : List<AuthorDataItem>
    {
    }
}
