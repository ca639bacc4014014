using System.Collections.Generic;
using System.Collections.Specialized;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The rows of a content picker's query (each row's columns by name, in the query's order) and the count of all the rows
    /// that it matches.
    /// </summary>
    public class ContentPickerResultInformation
    {
        public ContentPickerResultInformation()
        {
            this.Results = new List<NameValueCollection>();
        }

        public List<NameValueCollection> Results { get; private set; }

        public int Total { get; set; }
    }
}
