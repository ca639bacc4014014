namespace VerticalPlatform.Core
{
    /// <summary>
    /// The file format of an Excel download: Excel2003 is .xls, Excel2007 and Xlsx are .xlsx.
    /// </summary>
    public enum ExcelFormat
    {
        Excel2003 = 1,
        Excel2007 = 2,
        Xlsx = Excel2007,
        Xls = Excel2003,
        Excel97To2003 = Excel2003,
        XlsFormat = Excel2003,
        XlsxFormat = Excel2007
    }
}
