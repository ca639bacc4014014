namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The status of an admin user; each value is a status_type_id of admin_user.
    /// </summary>
    public enum UserStatusType
    {
        Enabled = 1
    }
}
