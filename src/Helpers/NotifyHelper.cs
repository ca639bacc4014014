using VerticalPlatform.Admin.Web.Helpers;

namespace EvlaRix.Helpers
{
    /// <summary>
    /// The message that the next page shows (MasterPage registers GetMessageScript, which Js/Notify.js runs). Kept in Session,
    /// the same one that DialogBase fills when a dialog closes with a message.
    /// </summary>
    public static class NotifyHelper
    {
        public enum MessageType
        {
            ok,
            error,
            warning,
            info
        }

        /// <summary>
        /// Keeps the message; messageType is one of "ok", "error", "warning", "info".
        /// </summary>
        public static void SetMessage(string message, string messageType)
        {
            SessionMessage.Set(message, messageType);
        }

        public static void SetMessage(string message, MessageType messageType)
        {
            SessionMessage.Set(message, messageType.ToString());
        }

        public static bool HasMessage()
        {
            return SessionMessage.HasMessage;
        }

        /// <summary>
        /// Gets the script that shows the kept message: VP.Notify.show(message, type).
        /// </summary>
        public static string GetMessageScript()
        {
            return SessionMessage.GetScript();
        }

        public static void ClearMessage()
        {
            SessionMessage.Clear();
        }
    }
}
