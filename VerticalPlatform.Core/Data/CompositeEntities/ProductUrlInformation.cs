/*
 * Url and ProductUrl stay null until set, while ModifiedLocations and DeletedLocations start
 * empty. Nothing in this class stops a location from appearing in both lists.
 */
using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A product's URL with its link and locations.
    /// </summary>
    [Serializable]
    public class ProductUrlInformation
    {
        public Url Url { get; set; }

        public ProductUrl ProductUrl { get; set; }

        public ContentLocationCollection ModifiedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();
    }
}
