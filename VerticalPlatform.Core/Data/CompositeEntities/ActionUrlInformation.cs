/*
 * Bundles an action URL with the locations to update and those to delete; both lists start empty,
 * so callers can add to them without creating them first.
 */
using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An action URL with its locations.
    /// </summary>
    [Serializable]
    public class ActionUrlInformation
    {
        public ActionUrl ActionUrl { get; set; }

        public ContentLocationCollection UpdatedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();
    }
}
