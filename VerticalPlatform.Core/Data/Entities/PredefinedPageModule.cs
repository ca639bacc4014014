namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A module that a page made from a predefined page gets (table predefined_page_module).
    /// </summary>
    public class PredefinedPageModule
    {
        public int Id { get; set; }

        public int PredefinedPageId { get; set; }

        public int ModuleId { get; set; }

        public bool Enabled { get; set; }
    }
}
