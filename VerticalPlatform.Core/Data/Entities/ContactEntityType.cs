namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kind of entity that a contact belongs to (contact.contact_entity_type_id).
    /// </summary>
    public enum ContactEntityType
    {
        User = 1
    }
}
