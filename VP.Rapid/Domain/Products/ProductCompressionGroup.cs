using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A compression group of a staged product (the Compression Group column of the sheet).
    /// </summary>
    [Serializable]
    public class ProductCompressionGroup
    {
        public int CompressionGroupId { get; set; }
    }
}
