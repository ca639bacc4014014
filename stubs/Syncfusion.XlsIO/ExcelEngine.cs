// Stand-in for Syncfusion.XlsIO (paid, not to use): the engine, workbooks, worksheets and ranges that the site calls,
// handing on to NPOI. A workbook is .xlsx (XSSF) unless its Version is Excel97to2003 (.xls, HSSF).
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Excel97to2003,
        Excel2007
    }

    public enum ExcelOpenType
    {
        Automatic,
        SpreadsheetML2010
    }

    public enum ExcelHAlign
    {
        HAlignLeft,
        HAlignRight
    }

    public enum ExcelKnownColors
    {
        Grey_40_percent
    }

    public class ExcelWorkbookNotSavedException : Exception
    {
        public ExcelWorkbookNotSavedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(string fileName);

        IWorkbook Open(string fileName, ExcelOpenType openType);

        IWorkbook Create(int sheetsQuantity);
    }

    public class ExcelEngine : IDisposable, IApplication, IWorkbooks
    {
        public IApplication Excel
        {
            get { return this; }
        }

        public IWorkbooks Workbooks
        {
            get { return this; }
        }

        public IWorkbook Open(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return new Workbook(WorkbookFactory.Create(stream));
            }
        }

        public IWorkbook Open(string fileName, ExcelOpenType openType)
        {
            return this.Open(fileName);
        }

        public IWorkbook Create(int sheetsQuantity)
        {
            Workbook workbook = new Workbook(new XSSFWorkbook());
            for (int i = 0; i < sheetsQuantity; i++)
            {
                workbook.Book.CreateSheet("Sheet" + (i + 1));
            }

            return workbook;
        }

        public void Dispose()
        {
        }
    }
}
