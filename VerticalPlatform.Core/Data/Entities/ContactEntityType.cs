namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Whose contact information: an admin user (User, or UserProfile: the user's own profile).
    /// </summary>
    public enum ContactEntityType
    {
        User = 1,
        UserProfile = 2
    }
}
