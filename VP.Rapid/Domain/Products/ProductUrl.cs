using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// The URL of a staged product (the Url column of the sheet).
    /// </summary>
    [Serializable]
    public class ProductUrl
    {
        public Url Url { get; set; }
    }
}
