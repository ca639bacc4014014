namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When a trigger runs its task (task_trigger.trigger_type_id). Daily, Hourly, Minutely, Onetime and Weekly have a settings dialog;
    /// Add Trigger names Daily, Weekly and Onetime RunDaily, RunWeekly and RunOnce: each pair is one value.
    /// </summary>
    public enum TriggerType
    {
        FixedInterval = 1,
        RunOnce = 2,
        RunEvery2Weeks = 3,
        RunDaily = 4,
        RunWeekly = 5,
        Daily = RunDaily,
        Hourly = 7,
        Minutely = 8,
        Onetime = RunOnce,
        Weekly = RunWeekly
    }
}
