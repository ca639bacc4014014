namespace VerticalPlatform.Core
{
    /// <summary>
    /// The platform's error for a request that it can't carry out.
    /// </summary>
    public class VerticalPlatformException : System.Exception
    {
        public VerticalPlatformException(string message)
            : base(message)
        {
        }
    }
}
