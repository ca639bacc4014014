using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A product's category link with the category.
    /// </summary>
    [Serializable]
    public class ProductCategoryInformation
    {
        public Category Category { get; set; }

        public ProductCategory ProductCategory { get; set; }
    }
}
