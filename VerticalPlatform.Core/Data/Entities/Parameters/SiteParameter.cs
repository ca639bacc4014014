using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Entities.Parameters
{
    /// <summary>
    /// A parameter of a site (table site_parameter): a value of a ParameterType.
    /// </summary>
    public class SiteParameter
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ParameterType ParameterType { get; set; }

        public string ParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
