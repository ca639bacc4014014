using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PublicUserLogin entities.
    /// </summary>
    public class PublicUserLoginCollection : List<PublicUserLogin>
    {
        /// <summary>
        /// The count of all the logins that the query found, of every page.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
