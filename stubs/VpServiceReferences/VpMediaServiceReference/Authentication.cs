// Stand-in for the media server client's SOAP header (EvlaRix.VpMediaServiceReference): the token the admin site sends.
namespace EvlaRix.VpMediaServiceReference
{
    public class Authentication
    {
        public string Token { get; set; }
    }
}
