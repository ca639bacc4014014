using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A content item's tag link (Content, null before it has one) and its tags.
    /// </summary>
    [Serializable]
    public class TagInformation
    {
        public TagInformation()
        {
            Tags = new TagCollection();
        }

        public ContentTag Content { get; set; }

        public TagCollection Tags { get; set; }
    }
}
