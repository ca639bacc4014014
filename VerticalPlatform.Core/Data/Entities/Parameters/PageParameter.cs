using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Entities.Parameters
{
    /// <summary>
    /// A parameter of a page (table page_parameter): a value of a ParameterType.
    /// </summary>
    public class PageParameter
    {
        public int Id { get; set; }

        public int PageId { get; set; }

        public ParameterType ParameterType { get; set; }

        public string ParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
