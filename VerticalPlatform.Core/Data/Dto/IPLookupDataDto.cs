/*
 * Carries one result entry of the IP look-up answer as string properties only, with no conversion.
 * Coordinates, confidence and the ISP and Wi-Fi flags all stay text, so a reader has to parse them
 * and handle null or empty values itself.
 */
namespace VerticalPlatform.Core.Data.Dto
{
    /// <summary>
    /// One answer of the DB-IP look-up service (IPLookupDto.Data).
    /// </summary>
    public class IPLookupDataDto
    {
        public string Name { get; set; }

        public string Website { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string RegionShort { get; set; }

        public string Region { get; set; }

        public string Postal { get; set; }

        public string CountryShort { get; set; }

        public string Country { get; set; }

        public string Phone { get; set; }

        public string Employees { get; set; }

        public string Revenue { get; set; }

        public string SicGroup { get; set; }

        public string Category { get; set; }

        public string NaicsGroup { get; set; }

        public string Category2 { get; set; }

        public string NaicsCode { get; set; }

        /// <summary>
        /// These are text, not numbers: parsing them under a culture whose decimal separator is a
        /// comma would misread a value such as 51.5.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Confidence { get; set; }

        public string IsISP { get; set; }

        public string IsWifi { get; set; }
    }
}
