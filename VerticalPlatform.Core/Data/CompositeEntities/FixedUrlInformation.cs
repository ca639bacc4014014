using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A content item's fixed URL with its settings.
    /// </summary>
    public class FixedUrlInformation
    {
        public FixedUrl FixedUrl { get; set; } = new FixedUrl();

        public FixedUrlSettingCollection FixedUrlSettingCollection { get; set; } = new FixedUrlSettingCollection();
    }
}
