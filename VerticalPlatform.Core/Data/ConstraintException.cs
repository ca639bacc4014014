namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// Thrown when the database refuses a row that breaks a unique constraint (a name or an association that already exists).
    /// </summary>
    public class ConstraintException : DataException
    {
        public ConstraintException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
