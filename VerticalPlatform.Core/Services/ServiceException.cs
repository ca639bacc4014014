using System;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Thrown when a service refuses work that breaks one of its rules (e.g. a page name in use in the site).
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message)
            : base(message)
        {
        }
    }
}
