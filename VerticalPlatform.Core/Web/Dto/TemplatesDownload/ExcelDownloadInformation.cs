using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Web.Dto.TemplatesDownload
{
    /// <summary>
    /// What an Excel download of a content's products (a category's product template or report, a search group's options) is made of.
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
