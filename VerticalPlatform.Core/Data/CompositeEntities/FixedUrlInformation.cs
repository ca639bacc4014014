using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A fixed URL with its settings.
    /// </summary>
    public class FixedUrlInformation
    {
        public FixedUrl FixedUrl { get; set; } = new FixedUrl();

        public FixedUrlSettingCollection FixedUrlSettingCollection { get; set; } = new FixedUrlSettingCollection();
    }
}
