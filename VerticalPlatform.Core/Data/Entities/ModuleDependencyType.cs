namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When a module shows, by its provider module on the page (setting ProviderCondition keeps the value).
    /// </summary>
    public enum ModuleDependencyType
    {
        Always = 0,
        ProviderHasResults = 1,
        ProviderHasNoResults = 2
    }
}
