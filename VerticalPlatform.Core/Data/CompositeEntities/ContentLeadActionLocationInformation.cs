using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// Where a lead type (action) of a content is offered, with the locations it is made of.
    /// </summary>
    [Serializable]
    public class ContentLeadActionLocationInformation
    {
        public ContentLeadActionLocation ContentLeadActionLocation { get; set; } = new ContentLeadActionLocation();

        public ContentLocationCollection ContentLocations { get; set; } = new ContentLocationCollection();
    }
}
