using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A set of locations as bit flags: each country one bit of four 64-bit words, each state one bit of one word.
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

        /// <summary>
        /// Adds the other set's locations to this one.
        /// </summary>
        public void Or(GeoLocation location)
        {
            CountryFlag1 |= location.CountryFlag1;
            CountryFlag2 |= location.CountryFlag2;
            CountryFlag3 |= location.CountryFlag3;
            CountryFlag4 |= location.CountryFlag4;
            StateFlag1 |= location.StateFlag1;
        }
    }
}
