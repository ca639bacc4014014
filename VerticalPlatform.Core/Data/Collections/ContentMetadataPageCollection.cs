using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentMetadataPage entities.
    /// </summary>
    public class ContentMetadataPageCollection : List<ContentMetadataPage>
    {
    }
}
