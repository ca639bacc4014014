// Stand-in for the media server client's content types (EvlaRix.VpMediaServiceReference): the values of the platform's
// VerticalPlatform.Core.Data.Entities.ContentType, and the name of the folder that holds their media.
namespace EvlaRix.VpMediaServiceReference
{
    public enum ContentTypes
    {
        Article = 16
    }
}
