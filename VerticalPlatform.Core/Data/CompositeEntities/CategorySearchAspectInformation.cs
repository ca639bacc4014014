using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's search aspect with its contents.
    /// </summary>
    public class CategorySearchAspectInformation
    {
        public CategorySearchAspect CategorySearchAspect { get; set; }

        public CategorySearchAspectContentCollection Contents { get; set; } = new CategorySearchAspectContentCollection();
    }
}
