namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The predefined fields that a form must hold; each value is a predefined_field_id (db/seed.sql). A lead form's submit button
    /// is PredefinedFields.ButtonSubmit.
    /// </summary>
    public enum PredefinedFieldType
    {
        /// <summary>
        /// LeadSubmit takes PredefinedFields.ButtonSubmit's value by cast, so the two enums stay in
        /// step.
        /// </summary>
        LeadSubmit = (int)PredefinedFields.ButtonSubmit,
        EmailAddress = 9,
        Password = 10,
        ConfirmPassword = 11,
        Username = 12,
        RegisterSubmit = 13
    }
}
