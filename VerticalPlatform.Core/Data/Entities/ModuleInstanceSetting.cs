namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named setting of a module instance (table module_instance_setting).
    /// </summary>
    public class ModuleInstanceSetting
    {
        public int Id { get; set; }

        public int ModuleInstanceId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }
    }
}
