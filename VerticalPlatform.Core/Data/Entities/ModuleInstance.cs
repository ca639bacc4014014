namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A module placed on a page, or on every page of the site when PageId is null (table module_instance).
    /// </summary>
    public class ModuleInstance
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int? PageId { get; set; }

        public int ModuleId { get; set; }

        public int? ParentModuleInstanceId { get; set; }

        public string Title { get; set; }

        public string TitleLinkUrl { get; set; }

        public string Pane { get; set; }

        public string CustomCssClass { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
