namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How often a schedule runs (schedule.schedule_type_id).
    /// </summary>
    public enum ScheduleType
    {
        Onetime = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4
    }
}
