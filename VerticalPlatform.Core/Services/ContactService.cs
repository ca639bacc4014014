using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The contact information of users and other entities.
    /// </summary>
    public class ContactService
    {
        /// <summary>
        /// An admin user's contact information (ContactEntityType.User or UserProfile): the e-mail address of the user's membership.
        /// </summary>
        public ContactInformation GetContactInformation(ContactEntityType entityType, int entityId)
        {
            ContactInformation information = new ContactInformation();
            string email = DataAccess.ExecuteScalar(
                "SELECT m.email FROM admin_user u JOIN membership_user m ON m.user_id = u.aspnet_user_id WHERE u.user_id = @entityId",
                new { entityId }) as string;
            if (!string.IsNullOrEmpty(email))
            {
                information.Emails.Add(new ContactEmailInformation { Email = new Email { EmailAddress = email } });
            }

            return information;
        }
    }
}
