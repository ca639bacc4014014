namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An option of a field that a public user chose (table public_user_field_option); disabled while the user opted out of e-mail.
    /// </summary>
    public class PublicUserFieldOption
    {
        public int Id { get; set; }

        public int PublicUserFieldId { get; set; }

        public int FieldOptionId { get; set; }

        public bool Enabled { get; set; }
    }
}
