namespace VerticalPlatform.Core.Services
{
    public class LocationService
    {
    }
}
