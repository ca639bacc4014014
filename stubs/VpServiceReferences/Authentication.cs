// Stand-in for the media server client's Authentication header (EvlaRix.VpMediaServiceReference): the token it sends.
namespace EvlaRix.VpMediaServiceReference
{
    public class Authentication
    {
        public string Token { get; set; }
    }
}
