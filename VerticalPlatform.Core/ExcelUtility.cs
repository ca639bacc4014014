using System;
using System.Globalization;
using Syncfusion.XlsIO;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// The shared parts of the platform's Excel reports.
    /// </summary>
    public class ExcelUtility
    {
        /// <summary>
        /// Writes a report's summary header on the sheet: the report's name, the site, when and by whom it was made.
        /// </summary>
        public void RenderSummaryHeader(IWorksheet sheet, string siteName, DateTime created, string userName, string reportName)
        {
            string[,] rows =
            {
                { "Report", reportName },
                { "Site", siteName },
                { "Created", created.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) },
                { "Created By", userName }
            };
            sheet.Range[2, 3].ColumnWidth = 30;
            sheet.Range[2, 4].ColumnWidth = 50;
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                sheet.Range[i + 2, 3].Value = rows[i, 0];
                sheet.Range[i + 2, 3].CellStyle.Font.Bold = true;
                sheet.Range[i + 2, 4].Value = rows[i, 1];
                sheet.Range[i + 2, 4].HorizontalAlignment = ExcelHAlign.HAlignLeft;
            }
        }
    }
}
