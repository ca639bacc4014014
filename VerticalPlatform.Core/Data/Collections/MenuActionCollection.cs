using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of MenuAction entities.
    /// </summary>
    public class MenuActionCollection : List<MenuAction>
    {
    }
}
