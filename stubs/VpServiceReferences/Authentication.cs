// Stand-in for EvlaRix.VpMediaServiceReference.Authentication, the media server's authentication header.
namespace EvlaRix.VpMediaServiceReference
{
    public class Authentication
    {
        public string Token { get; set; }
    }
}
