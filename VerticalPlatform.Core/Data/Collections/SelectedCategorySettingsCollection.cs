using System;
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// The categories of a category browser module, in order.
    /// </summary>
    [Serializable]
    public class SelectedCategorySettingsCollection : List<SelectedCategorySettings>
    {
    }
}
