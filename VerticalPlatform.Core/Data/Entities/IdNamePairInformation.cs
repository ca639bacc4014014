using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of id and name pairs, with the count of all of them.
    /// </summary>
    public class IdNamePairInformation
    {
        public List<IdNamePair> IdNamePairList { get; set; }

        public int TotalCount { get; set; }
    }
}
