namespace VerticalPlatform.Core.Services
{
    public class SearchService
    {
    }
}
