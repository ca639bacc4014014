// Stand-in for the media and file servers' answer to a folder listing (MediaPathInfo): the entries and their count.
// Kept in view state by the media pages.
using System;

namespace EvlaRix
{
    [Serializable]
    public class MediaPathInfo
    {
        public MediaPathEntry[] MediaItems { get; set; }

        public int? TotalCount { get; set; }
    }
}
