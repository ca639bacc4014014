using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Entities.Parameters
{
    /// <summary>
    /// A parameter of a vendor (table vendor_parameter): its value under a parameter type.
    /// </summary>
    [Serializable]
    public class VendorParameter
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public ParameterType ParameterType { get; set; }

        public string ParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
