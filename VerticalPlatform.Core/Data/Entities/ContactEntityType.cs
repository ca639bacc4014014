namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kind of entity that a contact belongs to (contact.contact_entity_type_id); a user's profile is the user's contact.
    /// </summary>
    public enum ContactEntityType
    {
        User = 1,
        UserProfile = User,
        AdminUser = User,
        Vendor = 2
    }
}
