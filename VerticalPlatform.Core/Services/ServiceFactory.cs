namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Makes the platform's services.
    /// </summary>
    public static class ServiceFactory
    {
        public static T CreateService<T>() where T : new()
        {
            return new T();
        }
    }
}
