// Stand-in for the media server client's media content types (EvlaRix.VpMediaServiceReference.MediaContentTypes): the
// content type ids of the platform's VerticalPlatform.Core.Data.Entities.ContentType that the image manager names.
namespace EvlaRix.VpMediaServiceReference
{
    public enum MediaContentTypes
    {
        Article = 16
    }
}
