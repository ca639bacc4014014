using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Dto
{
    /// <summary>
    /// An IP address's page views: their count, and by fixed URL the count and the user agents.
    /// </summary>
    public class RequestInformationDto
    {
        public string IPAddress { get; set; }

        public int Count { get; set; }

        public Dictionary<string, RequestFixedUrlInformation> FixedUrlInfo { get; set; }
    }
}
