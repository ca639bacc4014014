using System;

namespace VP.Rapid.Domain.Common
{
    /// <summary>
    /// Why a staged row of an upload can't be saved (rapid_product.exceptions).
    /// </summary>
    [Serializable]
    public class ExecutionException
    {
        public string Exception { get; set; }
    }
}
