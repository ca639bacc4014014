using System;

namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// Thrown when the database refuses a change that other rows depend on or that repeats a unique value.
    /// </summary>
    public class ConstraintException : DataException
    {
        public ConstraintException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
