using System;
using System.Collections.Generic;

namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// A list of entities; a paged query sets TotalCount, the number of rows that match without paging. Unset, it is the list's count.
    /// </summary>
    [Serializable]
    public class EntityCollection<T> : List<T>
    {
        private int? _totalCount;

        public int? TotalCount
        {
            get { return _totalCount ?? Count; }
            set { _totalCount = value; }
        }
    }
}
