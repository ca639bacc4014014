using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Dto
{
    /// <summary>
    /// The DB-IP look-up service's answer for an IP address (JSON): the organisation and place of the address.
    /// </summary>
    public class IPLookupDto
    {
        public List<IPLookupDataDto> Data { get; set; }
    }
}
