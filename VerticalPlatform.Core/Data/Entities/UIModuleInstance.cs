namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A module instance as the page designer's script shows and moves it.
    /// </summary>
    public class UIModuleInstance
    {
        public int ModuleInstanceId { get; set; }

        public int ModuleId { get; set; }

        public string ModuleText { get; set; }

        public string Title { get; set; }

        public string Pane { get; set; }

        public int SortOrder { get; set; }

        public bool IsContainer { get; set; }

        public bool Enabled { get; set; }

        public int? ParentModuleInstanceId { get; set; }
    }
}
