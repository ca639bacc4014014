using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's search group with its chosen options.
    /// </summary>
    public class CategorySearchGroupInformation
    {
        public CategorySearchGroup CategorySearchGroup { get; set; }

        public CategorySearchGroupSearchOptionCollection CategorySearchGroupSearchOptions { get; set; } = new CategorySearchGroupSearchOptionCollection();
    }
}
