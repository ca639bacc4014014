using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A specification value of a staged product or model (a "Spec:" column of the sheet; table rapid_specification). ItemType
    /// is a RapidSchemaItemType value; ContentId the staged row's id.
    /// </summary>
    [Serializable]
    public class Specification
    {
        public int Id { get; set; }

        public int ContentId { get; set; }

        public int ItemType { get; set; }

        public int SpecificationTypeId { get; set; }

        public string SpecificationValue { get; set; }
    }
}
