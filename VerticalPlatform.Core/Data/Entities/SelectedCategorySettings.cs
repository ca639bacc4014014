using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A category that a category browser module shows, with the name it shows it by (kept as XML in CategoryBrowserSelectedCategories).
    /// </summary>
    [Serializable]
    public class SelectedCategorySettings
    {
        public int CategoryId { get; set; }

        public string DisplayName { get; set; }
    }
}
