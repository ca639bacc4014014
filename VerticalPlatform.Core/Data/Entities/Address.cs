/*
 * Holds one address row as settable properties with no behaviour; strings start null and Enabled
 * starts false until set.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A postal address (table address); Country is a country id.
    /// </summary>
    public class Address
    {
        public int Id { get; set; }

        public ContactType ContactType { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string Company { get; set; }

        /// <summary>
        /// An int that cannot be null: it is 0 when no country has been set.
        /// </summary>
        public int Country { get; set; }

        public string Attention { get; set; }

        public bool Enabled { get; set; }
    }
}
