using System;

namespace VerticalPlatform.Messaging
{
    /// <summary>
    /// Thrown when a message can't be queued for the background programs; InnerException says why.
    /// </summary>
    public class MessagingException : Exception
    {
        public MessagingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
