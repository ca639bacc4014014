using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Data.Collections.ParameterCollections
{
    /// <summary>
    /// A list of SiteParameter entities.
    /// </summary>
    public class SiteParameterCollection : List<SiteParameter>
    {
        /// <summary>
        /// The parameter of the type, or null.
        /// </summary>
        public SiteParameter GetParameter(ParameterType parameterType)
        {
            return this.FirstOrDefault(p => p.ParameterType == parameterType);
        }
    }
}
