namespace VerticalPlatform.Admin.Web
{
    /// <summary>
    /// The kinds of the messages that a page shows (the message type of NotifyHelper.SetMessage).
    /// </summary>
    public static class NotificationIconClassName
    {
        public const string Ok = "ok";

        public const string Error = "error";

        public const string Info = "info";
    }
}
