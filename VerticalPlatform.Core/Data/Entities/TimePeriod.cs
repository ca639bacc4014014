namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The periods that lists filter by, back from now.
    /// </summary>
    public enum TimePeriod
    {
        LastHour = 1,
        Last12Hours = 2,
        Last24Hours = 3,
        Last7Days = 4,
        Last21Days = 5,
        LastMonth = 6,
        Last3Months = 7
    }
}
