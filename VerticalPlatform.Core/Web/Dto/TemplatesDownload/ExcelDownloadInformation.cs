namespace VerticalPlatform.Core.Web.Dto.TemplatesDownload
{
    /// <summary>
    /// What an Excel download is made of: its format, and the site and user it is made for.
    /// </summary>
    public class ExcelDownloadInformation
    {
        public ExcelFormat ExcelFormat { get; set; }

        public int SiteId { get; set; }

        public int ContentId { get; set; }

        public int UserId { get; set; }

        public bool IsProductTemplate { get; set; }

        public bool IsSimplified { get; set; }
    }
}
