using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A website of a contact (table website): its kind (ContactType) and its URL.
    /// </summary>
    [Serializable]
    public class Website
    {
        public int Id { get; set; }

        public ContactType ContactType { get; set; }

        public int? UrlId { get; set; }

        public bool Enabled { get; set; }
    }
}
