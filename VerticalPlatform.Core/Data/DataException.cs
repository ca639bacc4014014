using System;

namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// Thrown when the database refuses or fails a service's work.
    /// </summary>
    public class DataException : System.Data.DataException
    {
        public DataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
