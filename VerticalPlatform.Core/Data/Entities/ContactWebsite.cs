using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A website of a contact (table contact_website).
    /// </summary>
    [Serializable]
    public class ContactWebsite
    {
        public int Id { get; set; }

        public int ContactId { get; set; }

        public int WebsiteId { get; set; }

        public bool IsPrimary { get; set; }

        public bool Enabled { get; set; }
    }
}
