using System.Linq;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The profile of a public user (table public_user_profile).
    /// </summary>
    public class PublicUserProfile
    {
        public int Id { get; set; }

        public int PublicUserId { get; set; }

        public bool Enabled { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string PhoneNumber { get; set; }

        public string GetName()
        {
            return ((this.FirstName ?? string.Empty) + " " + (this.LastName ?? string.Empty)).Trim();
        }

        /// <summary>
        /// The address and city, separated by a comma.
        /// </summary>
        public string GetAddress()
        {
            return string.Join(", ", new[] { this.Address, this.City }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }
}
