using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A URL of a staged product: its name and address.
    /// </summary>
    [Serializable]
    public class Url
    {
        public string UrlName { get; set; }

        public string ProductUrl { get; set; }
    }
}
