/*
 * Holds one country row as settable properties.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A country (table country).
    /// </summary>
    public class Country
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string CultureName { get; set; }

        /// <summary>
        /// Four long flag fields, the same shape as Flag1 to Flag4 of ContentLeadActionLocation.
        /// </summary>
        public long Flag1 { get; set; }

        public long Flag2 { get; set; }

        public long Flag3 { get; set; }

        public long Flag4 { get; set; }
    }
}
