namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A user field of a bulk e-mail type (table bulk_email_type_field): its users subscribe through it; a campaign type related field (a check box list) offers the type's campaign types as options.
    /// </summary>
    public class BulkEmailTypeField
    {
        public int Id { get; set; }

        public int BulkEmailTypeId { get; set; }

        public int FieldId { get; set; }

        public bool Enabled { get; set; }

        public bool CampaignTypeRelated { get; set; }
    }
}
