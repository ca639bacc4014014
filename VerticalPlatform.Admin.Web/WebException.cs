using System;

namespace VerticalPlatform.Admin.Web
{
    /// <summary>
    /// Thrown by the admin site's helpers when a request's work fails; the message says why.
    /// </summary>
    public class WebException : Exception
    {
        public WebException(string message)
            : base(message)
        {
        }
    }
}
