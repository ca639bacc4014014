using System;

namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// Thrown when a service's work breaks a constraint of the database: a unique value in use, a row that others refer to.
    /// </summary>
    public class ConstraintException : DataException
    {
        public ConstraintException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
