using System;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// ServiceException
    /// </summary>
    [Serializable]
    public class ServiceException : Exception
    {
        public ServiceException()
        {
        }

        public ServiceException(string message)
            : base(message)
        {
        }

        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
