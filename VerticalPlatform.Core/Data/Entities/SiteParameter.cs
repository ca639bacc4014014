namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A parameter of a site (table site_parameter): its value under a parameter type.
    /// </summary>
    public class SiteParameter
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ParameterType ParameterType { get; set; }

        public string ParameterValue { get; set; }
    }
}
