using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of UserInformation entities.
    /// </summary>
    public class UserInformationCollection : List<UserInformation>
    {
        /// <summary>
        /// The count of all the users that the query found, of every page.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
