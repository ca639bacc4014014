using System;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// Thrown when an e-mail provider can't be had or refuses a request.
    /// </summary>
    public class BulkEmailException : Exception
    {
        public BulkEmailException(string message)
            : base(message)
        {
        }

        public BulkEmailException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
