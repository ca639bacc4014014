using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A page with all that belongs to it: parameters, fixed url, the tree of its module instances with their settings, and
    /// the site's common module instances shown on it. PageService saves it as a whole (e.g. a clone, its ids set to 0).
    /// </summary>
    public class PageInformation
    {
        public Page Page { get; set; }

        public PageParameterCollection PageParameterCollection { get; set; }

        public FixedUrl FixedUrl { get; set; }

        public ModuleInformationCollection ModuleInformationCollection { get; set; }

        public PageCommonModuleInstanceCollection PageCommonModuleInstanceCollection { get; set; }
    }
}
