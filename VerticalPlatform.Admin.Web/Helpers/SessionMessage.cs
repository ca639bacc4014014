using System.Web;

namespace VerticalPlatform.Admin.Web.Helpers
{
    /// <summary>
    /// The message that the next page shows to the user (kept in Session), and the script that shows a message.
    /// </summary>
    public static class SessionMessage
    {
        private const string MessageKey = "NotifyMessage";
        private const string MessageTypeKey = "NotifyMessageType";

        public static bool HasMessage
        {
            get { return !string.IsNullOrEmpty(HttpContext.Current.Session[MessageKey] as string); }
        }

        public static string Message
        {
            get { return HttpContext.Current.Session[MessageKey] as string; }
        }

        public static string MessageType
        {
            get { return HttpContext.Current.Session[MessageTypeKey] as string; }
        }

        public static void Set(string message, string messageType)
        {
            HttpContext.Current.Session[MessageKey] = message;
            HttpContext.Current.Session[MessageTypeKey] = messageType;
        }

        public static void Clear()
        {
            HttpContext.Current.Session.Remove(MessageKey);
            HttpContext.Current.Session.Remove(MessageTypeKey);
        }

        /// <summary>
        /// Gets the script that shows the kept message.
        /// </summary>
        public static string GetScript()
        {
            return GetShowScript(HttpContext.Current.Session[MessageKey] as string, HttpContext.Current.Session[MessageTypeKey] as string);
        }

        /// <summary>
        /// Gets the call of Js/Notify.js that shows a message: VP.Notify.show(message, type).
        /// </summary>
        public static string GetShowScript(string message, string messageType)
        {
            return "VP.Notify.show(" + HttpUtility.JavaScriptStringEncode(message, true) + ", " + HttpUtility.JavaScriptStringEncode(messageType, true) + ");";
        }
    }
}
