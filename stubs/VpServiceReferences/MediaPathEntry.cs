// Stand-in for the media and file servers' folder entry (MediaPathEntry): a folder or file and the path under which the
// servers know it. Kept in view state by the media pages.
using System;

namespace EvlaRix
{
    [Serializable]
    public class MediaPathEntry
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
