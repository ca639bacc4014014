namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The fields that the application defines for every site; each value is a predefined_field_id (db/seed.sql).
    /// </summary>
    public enum PredefinedFields
    {
        Country = 1,
        Salutation = 2,
        ButtonSubmit = 3,
        ButtonPageSubmit = 4,
        ButtonPageStartSubmit = 5,
        ButtonPageContinue = 6,
        ButtonPageStartContinue = 7,
        ButtonPageBack = 8
    }
}
