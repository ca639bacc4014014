using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a content item is shown: bit flags of countries (four 64-bit words) and of states.
    /// </summary>
    [Serializable]
    public class GeoLocation
    {
        public GeoLocation()
        {
        }

        public GeoLocation(long countryFlag1, long countryFlag2, long countryFlag3, long countryFlag4, long stateFlag1)
        {
            CountryFlag1 = countryFlag1;
            CountryFlag2 = countryFlag2;
            CountryFlag3 = countryFlag3;
            CountryFlag4 = countryFlag4;
            StateFlag1 = stateFlag1;
        }

        public long CountryFlag1 { get; set; }

        public long CountryFlag2 { get; set; }

        public long CountryFlag3 { get; set; }

        public long CountryFlag4 { get; set; }

        public long StateFlag1 { get; set; }
    }
}
