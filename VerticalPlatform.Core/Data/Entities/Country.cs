using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A country (table country).
    /// </summary>
    [Serializable]
    public class Country
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string IsoCode { get; set; }

        public bool Enabled { get; set; }
    }
}
