using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named value about the database itself (table metadata), e.g. its Version.
    /// </summary>
    public class Metadata
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public DateTime Modified { get; set; }
    }
}
