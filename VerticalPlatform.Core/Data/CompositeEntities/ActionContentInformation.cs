using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An action of a site with its setting on a content (null: not set).
    /// </summary>
    public class ActionContentInformation
    {
        public Action Action { get; set; }

        public ActionContent ActionContent { get; set; }
    }
}
