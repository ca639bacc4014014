namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Thrown by a service when its work is refused, e.g. a name that already exists.
    /// </summary>
    public class ServiceException : VerticalPlatformException
    {
        public ServiceException(string message)
            : base(message)
        {
        }
    }
}
