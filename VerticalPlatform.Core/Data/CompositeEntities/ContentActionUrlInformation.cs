using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A clickthrough action of a site with the URLs that a content gives it.
    /// </summary>
    public class ContentActionUrlInformation
    {
        public Action Action { get; set; }

        public ActionUrlInformationCollection ActionUrlInformationList { get; set; } = new ActionUrlInformationCollection();
    }
}
