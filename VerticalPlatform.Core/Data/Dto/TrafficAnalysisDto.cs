namespace VerticalPlatform.Core.Data.Dto
{
    /// <summary>
    /// The spiders' traffic: the requests of each IP address.
    /// </summary>
    public class TrafficAnalysisDto
    {
        public RequestInformationDto[] Requests { get; set; }
    }
}
