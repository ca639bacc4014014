using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Web.Dto.TemplatesDownload
{
    /// <summary>
    /// What an Excel download is made of: its format, the site and user it is made for, and the content whose products or
    /// options it holds.
    /// </summary>
    public class ExcelDownloadInformation
    {
        public ExcelFormat ExcelFormat { get; set; }

        public int SiteId { get; set; }

        public int ContentId { get; set; }

        public ContentType ContentType { get; set; }

        public int UserId { get; set; }

        public bool IsProductTemplate { get; set; }

        public ProductStatus ProductStatus { get; set; }

        public bool IsSimplified { get; set; }

        public string RequestedReport { get; set; }
    }
}
