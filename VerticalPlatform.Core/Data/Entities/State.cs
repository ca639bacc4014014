using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A state of a country (table state), with its bit among all states' (GeoLocation).
    /// </summary>
    [Serializable]
    public class State
    {
        public int Id { get; set; }

        public int CountryId { get; set; }

        public string Name { get; set; }

        public long Flag1 { get; set; }

        public bool Enabled { get; set; }
    }
}
