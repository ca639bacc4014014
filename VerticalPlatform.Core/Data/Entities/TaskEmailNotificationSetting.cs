namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When the scheduler mails a task's notification e-mail addresses about its runs.
    /// </summary>
    public enum TaskEmailNotificationSetting
    {
        Always = 1,
        OnlyOnError = 2,
        Never = 3,
        WhenStoppedDuetoError = 4,
        OnSuccess = 5,
        SuccessAndFailures = 6,
        WhenNotificationGenerated = 7
    }
}
