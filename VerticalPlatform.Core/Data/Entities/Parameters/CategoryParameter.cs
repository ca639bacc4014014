using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Entities.Parameters
{
    /// <summary>
    /// A parameter of a category (table category_parameter): its value under a parameter type.
    /// </summary>
    public class CategoryParameter
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public ParameterType ParameterType { get; set; }

        public string ParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
