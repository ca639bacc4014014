namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A user field that a public user filled in (table public_user_field); an option field keeps its options in public_user_field_option.
    /// </summary>
    public class PublicUserField
    {
        public int Id { get; set; }

        public int PublicUserId { get; set; }

        public int FieldId { get; set; }

        public bool IsFieldOption { get; set; }

        public string FieldValue { get; set; }
    }
}
