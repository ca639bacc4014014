namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A common module instance of the site (one without a page) shown on a page (table page_common_module_instance).
    /// </summary>
    public class PageCommonModuleInstance
    {
        public int Id { get; set; }

        public int PageId { get; set; }

        public int ModuleInstanceId { get; set; }
    }
}
