using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A lead with its product (or null), and the profile and sign-in (e-mail) of the public user who sent it (or null).
    /// </summary>
    public class LeadDeployInformation
    {
        public Lead Lead { get; set; }

        public Product Product { get; set; }

        public PublicUserProfile Profile { get; set; }

        public PublicUserLogin User { get; set; }
    }
}
