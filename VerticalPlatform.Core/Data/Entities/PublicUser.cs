using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A public user of a site (table public_user): the e-mail that bulk e-mail sends to, and whether the user opted out of it.
    /// </summary>
    public class PublicUser
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Email { get; set; }

        public bool EmailOptOut { get; set; }

        public DateTime Created { get; set; }
    }
}
