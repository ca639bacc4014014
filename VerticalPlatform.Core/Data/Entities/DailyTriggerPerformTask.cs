namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a daily trigger has its task do (the trigger setting DailyTriggerPerformTask).
    /// </summary>
    public enum DailyTriggerPerformTask
    {
        ImportProduct = 1,
        ImportTaxonomy = 2
    }
}
