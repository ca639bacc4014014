namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The predefined fields that a form must hold; each value is a predefined_field_id (db/seed.sql).
    /// </summary>
    public enum PredefinedFieldType
    {
        EmailAddress = 1,
        Password = 2,
        ConfirmPassword = 3,
        Username = 4,
        RegisterSubmit = 5,
        LeadSubmit = 6
    }
}
