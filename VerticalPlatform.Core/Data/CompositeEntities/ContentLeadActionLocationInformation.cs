using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A content's lead action locations with their content locations.
    /// </summary>
    [Serializable]
    public class ContentLeadActionLocationInformation
    {
        public ContentLeadActionLocation ContentLeadActionLocation { get; set; }

        public ContentLocationCollection ContentLocations { get; set; } = new ContentLocationCollection();
    }
}
