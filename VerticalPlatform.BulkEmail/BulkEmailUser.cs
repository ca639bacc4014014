using System.Collections.Generic;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// A subscriber sent to a provider's mailing list: the e-mail, name, the interests (the campaigns it gets) and the public
    /// user's keys for the subscription preferences.
    /// </summary>
    public class BulkEmailUser
    {
        public BulkEmailUser()
        {
            this.Interests = new List<InterestGroup>();
        }

        public string Email { get; set; }

        public string Name { get; set; }

        public List<InterestGroup> Interests { get; private set; }

        public int PublicUserId { get; set; }

        public string HMACKey { get; set; }
    }
}
