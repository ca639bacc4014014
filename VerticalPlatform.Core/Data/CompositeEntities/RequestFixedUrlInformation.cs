using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The page views of one fixed URL by one IP address: their count and the user agents that made them.
    /// </summary>
    public class RequestFixedUrlInformation
    {
        public int Count { get; set; }

        public List<string> UserAgents { get; set; }
    }
}
